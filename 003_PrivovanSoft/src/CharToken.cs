/// <summary>
/// Immutable value holding a character code, a separate key and a Tag, whose ToString returns a
/// fixed string when CodePoints.u accepts the key.
/// </summary>
internal readonly struct CharToken
{
	private readonly int key;

	private readonly int charCode;

	private readonly Tag tag;

	public CharToken(int code, Tag tag)
	{
		// The key defaults to the character code itself.
		this.key = (this.charCode = code);
		this.tag = tag;
	}

	public CharToken(int charCode, int key, Tag tag)
	{
		this.charCode = charCode;
		this.key = key;
		this.tag = tag;
	}

	public int Key()
	{
		return this.key;
	}

	public int CharCode()
	{
		return this.charCode;
	}

	public Tag Tag()
	{
		return this.tag;
	}

	public override string ToString()
	{
		if (CodePoints.u(this.Key()))
		{
			return Strings.Z(-1714785182);
		}
		// Codes accepted by CodePoints.Z are shown as the string built by CodePoints.hgr, and all
		// others as one char cast.
		return string.Format(Strings.Z(-1714785164), CodePoints.Z((long)this.CharCode()) ? new string(CodePoints.hgr((long)this.CharCode())) : ((object)((char)this.CharCode())), this.Tag());
	}
}
