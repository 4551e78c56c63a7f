/// <summary>
/// Reads a function whose opening comes from CharSets.M, holding four non-auto values. Either every
/// one of the first three values is followed by a comma or none of them is, and the whole closes
/// with ')'. On success the ')' is consumed and a QuadValue is returned. A missing value, mixed
/// separators or a different closing character rewinds the reader to where it started and returns
/// null.
/// </summary>
internal static class QuadParser {
	public static QuadValue ReadQuad(this TokenReader2 reader) {
		int start = reader.njz();
		if (CssValueParser.ReadFunctionStart(reader, CharSets.M)) {
			Length2? first = ValueParser2.ReadValueNotAuto(reader);
			bool separated = QuadParser.TrySkipComma(reader);
			Length2? second = ValueParser2.ReadValueNotAuto(reader);
			if (QuadParser.TrySkipComma(reader) == separated) {
				Length2? third = ValueParser2.ReadValueNotAuto(reader);
				if (QuadParser.TrySkipComma(reader) == separated) {
					Length2? fourth = ValueParser2.ReadValueNotAuto(reader);
					char closing = CharReader.u(reader);
					if (first.HasValue && second.HasValue && third.HasValue && fourth.HasValue && closing == ')') {
						CharReader.C(reader);
						return new QuadValue(first.Value, second.Value, third.Value, fourth.Value);
					}
				}
			}
		}
		CharReader.mev(reader, start);
		return null;
	}
	private static bool TrySkipComma(TokenReader2 reader) {
		if (CharReader.u(reader) == ',') {
			CharReader.C(reader);
			return true;
		}
		return false;
	}
}
