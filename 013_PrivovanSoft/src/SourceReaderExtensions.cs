/// <summary>
/// Extension helpers for CharReader that slice the read text and move the position back or forward.
/// ReadBalancedParens starts at depth 1, meaning it expects the opening '(' already consumed, and
/// scans forward counting nested parentheses until the matching ')'. On the way it steps over '/'
/// '*' sequences, quoted literals, backslash escapes and characters CharClassifier.p accepts,
/// recording where the last ordinary character ended. It then steps back to that end, slices from
/// the start with ReadFrom, and moves forward again, so the text leaves out the closing ')' and the
/// reader ends where the scan stopped. ReadFrom returns the whole text for start 0 once ksy()
/// holds, and an empty string when start is not before the position.
/// </summary>
internal static class SourceReaderExtensions
{
	public static string ReadFrom(this CharReader reader, int start)
	{
		if (start == 0 && reader.ksy())
		{
			return reader.kta();
		}
		if (start < reader.ksz())
		{
			return reader.kta().Substring(start, reader.ksz() - start);
		}
		return string.Empty;
	}

	public static string ReadBalancedParens(this CharReader reader)
	{
		int start = reader.ksz();
		int depth = 1;
		char c = reader.Z();
		int end = start;
		while (!reader.ksy())
		{
			if (c == '(')
			{
				depth++;
			}
			else
			{
				if (c == ')' && --depth == 0)
				{
					break;
				}
				if (c == '/' && nE.u(reader) == '*')
				{
					reader.u();
					c = EscapeDecoder.Z(reader);
					continue;
				}
				if (CharClassifier.Z(c, '\'', '"'))
				{
					StringLiteralParser.ReadLiteral(reader);
					c = reader.Z();
					end = reader.ksz();
					continue;
				}
				if (c == '\\' && EscapeDecoder.jra(reader))
				{
					EscapeDecoder.jqz(reader);
					c = reader.Z();
					end = reader.ksz();
					continue;
				}
				if (CharClassifier.p(c))
				{
					c = SourceReaderExtensions.NextSignificantChar(reader);
					continue;
				}
			}
			c = reader.u();
			end = reader.ksz();
		}
		int current = reader.ksz();
		SourceReaderExtensions.SkipToPosition(reader, end);
		string result = reader.ReadFrom(start);
		SourceReaderExtensions.AdvanceToPosition(reader, current);
		return result;
	}

	public static char ReadCharThenSkip(this CharReader reader)
	{
		char result = SourceReaderExtensions.NextSignificantChar(reader);
		SourceReaderExtensions.AdvanceAndPeek(reader);
		return result;
	}

	public static char NextSignificantChar(this CharReader reader)
	{
		char result;
		for (;;)
		{
			result = nE.Z(reader);
			if (result != '/' || nE.u(reader) != '*')
			{
				break;
			}
			reader.u();
			result = EscapeDecoder.Z(reader);
		}
		return result;
	}

	public static char AdvanceAndPeek(this CharReader reader)
	{
		reader.u();
		return SourceReaderExtensions.NextSignificantChar(reader);
	}

	public static char SkipToPosition(this CharReader reader, int position)
	{
		int count = reader.ksz() - position;
		char result = '\0';
		while (count > 0)
		{
			result = reader.C();
			count--;
		}
		return result;
	}

	public static char AdvanceToPosition(this CharReader reader, int position)
	{
		int count = position - reader.ksz();
		char result = '\0';
		while (count > 0)
		{
			result = reader.u();
			count--;
		}
		return result;
	}
}
