/// <summary>
/// Reads an optional inset keyword, up to four non-auto values and an optional color, in passes
/// that retry each missing part in turn. It returns a CompoundSpec only when both offsets were
/// found. Otherwise it rewinds the reader to the starting position and returns null. The loop ends
/// when a full pass leaves the position unchanged, so a color given before the lengths is still
/// picked up on a later pass. If no color is found, it defaults to black; blur and spread may stay
/// null.
/// </summary>
internal static class RecordReaderExtensions
{
	public static CompoundSpec ReadGroup(this TokenReader2 reader)
	{
		int num = reader.GetPosition();
		bool flag = false;
		INode offsetX = null;
		INode offsetY = null;
		INode blurRadius = null;
		INode spreadRadius = null;
		Color2? color = default(Color2?);
		int num2;
		do
		{
			num2 = reader.GetPosition();
			if (!flag)
			{
				flag = CssValueParser.ReadKeywordMatch(reader, EasingNames.Inset);
				CharReader.SkipWhitespace(reader);
			}
			if (offsetX == null)
			{
				offsetX = ValueParser2.ReadNonAutoValue(reader);
				CharReader.SkipWhitespace(reader);
			}
			if (offsetY == null)
			{
				offsetY = ValueParser2.ReadNonAutoValue(reader);
				CharReader.SkipWhitespace(reader);
			}
			if (blurRadius == null)
			{
				blurRadius = ValueParser2.ReadNonAutoValue(reader);
				CharReader.SkipWhitespace(reader);
			}
			if (spreadRadius == null)
			{
				spreadRadius = ValueParser2.ReadNonAutoValue(reader);
				CharReader.SkipWhitespace(reader);
			}
			if (!color.HasValue)
			{
				color = ValueReader.ReadColor(reader);
				CharReader.SkipWhitespace(reader);
			}
		}
		while (num2 != reader.GetPosition());
		if (offsetX != null && offsetY != null)
		{
			return new CompoundSpec(flag, offsetX, offsetY, blurRadius, spreadRadius, color ?? Color2.Black);
		}
		CharReader.Reset(reader, num);
		return null;
	}
}
