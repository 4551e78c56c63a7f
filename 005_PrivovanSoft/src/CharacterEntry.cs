internal readonly partial struct CharacterEntry
{
  /// <summary>
  /// The single-code form stores the same value as both the first and the second code.
  /// </summary>
  public CharacterEntry(int code, FI font)
  {
    firstCode = (secondCode = code);
    this.font = font;
  }

  public CharacterEntry(int second, int first, FI font)
  {
    secondCode = second;
    firstCode = first;
    this.font = font;
  }

  public int FirstCode()
  {
    return firstCode;
  }

  public int SecondCode()
  {
    return secondCode;
  }

  public FI GetFont()
  {
    return font;
  }

  public override string ToString()
  {
    // When T1.u accepts the first code, a fixed text is returned. Otherwise the second code is
    // shown through T1.ldl if T1.Z accepts it, or else as one char, followed by the font.
    if (T1.u(FirstCode()))
    {
      return StringDecoder.Z(-1320944677);
    }

    return string.Format(StringDecoder.Z(-1320944687), T1.Z((long)SecondCode()) ? new string(T1.ldl((long)SecondCode())) : (object)(char)SecondCode(), GetFont());
  }
}
