/*
 * Immutable pair of character codes plus an optional font; the one-code constructor stores the
 * same code in both slots.
 */
#nullable enable

internal readonly partial struct CharacterCodeInfo
{
	public CharacterCodeInfo(int code, bdv? font)
		: this(code, code, font)
	{ }

	public CharacterCodeInfo(int second, int first, bdv? font)
	{
		secondCode = second;
		firstCode = first;
		this.font = font;
	}

	public int GetFirstCode() => firstCode;

	public int GetSecondCode() => secondCode;

	public bdv? GetFont() => font;

	public override string? ToString()
	{
		// A code flagged by ezf gets a fixed message; otherwise the second code is rendered
		// through ajmw when eze accepts it, else as one char.
		if (CodePointHelpers.ezf(GetFirstCode()))
		{
			return Messages.qrh(-835468619);
		}

		return string.Format(Messages.qrh(-835468609), CodePointHelpers.eze((long)GetSecondCode()) ? new string(CodePointHelpers.ajmw((long)GetSecondCode())) : ((char)GetSecondCode()).ToString(), GetFont());
	}
}
