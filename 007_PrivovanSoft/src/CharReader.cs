internal static class CharReader
{
	/// <summary>
	/// Returns the whole source when start is 0 and the reader is finished. Returns empty when
	/// start is not before the position.
	/// </summary>
	public static string ReadSlice(this TokenReader2 reader, int start)
	{
		if (start == 0 && reader.IsEnd())
		{
			return reader.GetSource();
		}
		if (start < reader.GetPosition())
		{
			return reader.GetSource().Substring(start, reader.GetPosition() - start);
		}
		return string.Empty;
	}
	/// <summary>
	/// Expects the opening paren already consumed, so depth starts at 1. Parens inside comments,
	/// quotes or escapes don't count. The result stops before the closing paren and drops trailing
	/// whitespace: "a  )" gives "a". The reader is left where scanning stopped.
	/// </summary>
	public static string ReadUntilClosingParen(this TokenReader2 reader)
	{
		int start = reader.GetPosition();
		int depth = 1;
		char value = reader.GetCurrent();
		int end = start;
		while (!reader.IsEnd())
		{
			if (value == '(')
			{
				depth++;
			}
			else
			{
				if (value == ')')
				{
					if (--depth == 0)
					{
						break;
					}
				}
				if (value == '/' && CharReaderExtensions.ReadAndSkip(reader) == '*')
				{
					reader.Advance();
					value = CssReaderExtensions.SkipComment(reader);
					continue;
				}
				else
				{
					if (CharClassifier.EqualsEither(value, '\'', '"'))
					{
						StringLiteralReader.ReadLiteral(reader);
						value = reader.GetCurrent();
						end = reader.GetPosition();
						continue;
					}
					else
					{
						if (value == '\\' && CssReaderExtensions.IsEscapeSequence(reader))
						{
							CssReaderExtensions.ReadUnicodeEscape(reader);
							value = reader.GetCurrent();
							end = reader.GetPosition();
							continue;
						}
						else
						{
							if (CharClassifier.IsAsciiWhitespace(value))
							{
								value = CharReader.PeekSignificantChar(reader);
								continue;
							}
						}
					}
				}
			}
			value = reader.Advance();
			end = reader.GetPosition();
		}
		int stop = reader.GetPosition();
		CharReader.RetreatTo(reader, end);
		string result = CharReader.ReadSlice(reader, start);
		CharReader.AdvanceTo(reader, stop);
		return result;
	}
	public static char ConsumeNextChar(this TokenReader2 reader)
	{
		char result = CharReader.PeekSignificantChar(reader);
		CharReader.AdvanceSignificantChar(reader);
		return result;
	}
	/// <summary>
	/// Repeats so that runs of comments, and the whitespace between them, are all skipped.
	/// </summary>
	public static char PeekSignificantChar(this TokenReader2 reader)
	{
		char c;
		do
		{
			c = CharReaderExtensions.SkipWhitespace(reader);
			if (c != '/' || CharReaderExtensions.ReadAndSkip(reader) != '*')
			{
				break;
			}
			reader.Advance();
			c = CssReaderExtensions.SkipComment(reader);
		}
		while (true);
		return c;
	}
	public static char AdvanceSignificantChar(this TokenReader2 reader)
	{
		reader.Advance();
		return CharReader.PeekSignificantChar(reader);
	}
	/// <summary>
	/// Steps one char at a time. Does nothing when already at or before the target, and returns
	/// '\0' then.
	/// </summary>
	public static char RetreatTo(this TokenReader2 reader, int position)
	{
		int steps = reader.GetPosition() - position;
		char result = '\0';
		for (; steps > 0; steps--)
		{
			result = reader.Retreat();
		}
		return result;
	}
	public static char AdvanceTo(this TokenReader2 reader, int position)
	{
		int steps = position - reader.GetPosition();
		char result = '\0';
		for (; steps > 0; steps--)
		{
			result = reader.Advance();
		}
		return result;
	}
}
