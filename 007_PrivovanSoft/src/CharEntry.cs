/// <summary>
/// Immutable value that pairs a character code with a position and a GlyphFormat; ToString renders
/// it for display, with separate handling for line separators.
/// </summary>
internal readonly struct CharEntry
{
    private readonly int position;
    private readonly int charCode;
    private readonly GlyphFormat info;

    public CharEntry(int code, GlyphFormat format)
    {
        // Without an explicit position, the position is set equal to the code.
        position = charCode = code;
        this.info = format;
    }

    public CharEntry(int code, int position, GlyphFormat format)
    {
        charCode = code;
        this.position = position;
        this.info = format;
    }

    public int Position()
    {
        return position;
    }

    public int CharCode()
    {
        return charCode;
    }

    public GlyphFormat Info()
    {
        return info;
    }

    public override string ToString()
    {
        if (TextIterators.IsLineSeparator(Position()))
        {
            return EmbeddedStrings.GetString(-1351746546);
        }
        else
        {
            // Code points outside the single-char range are turned into a surrogate-pair string;
            // all others are cast to one char.
            return EmbeddedStrings.GetString(-1351881717) + (TextIterators.IsSupplementary(CharCode()) ? new string(TextIterators.ToSurrogatePair(CharCode())) : (object)(char)CharCode()) + EmbeddedStrings.GetString(-1351881717) + Info();
        }
    }

}
