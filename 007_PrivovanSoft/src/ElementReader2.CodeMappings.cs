/*
 * Lazily rereads the token stream from its start and yields (code, jlg, value) tuples from four
 * kinds of sections: Y3…s3 and F3…V3 give one code per entry, and w3…R3 and f3…L3 give code
 * ranges. Reading stops when the g3/n3 nesting returns to zero after the first g3, or when tokens
 * run out.
 */
using System.Collections.Generic;

internal sealed partial class ElementReader2 : TokenReader
{
	internal IEnumerable<(int, int, long)> ReadCodeMappings()
	{
		Seek2(0L);
		// Scanning continues until the first g3 is seen, and after that while the depth stays
		// above zero; tokens before the first g3 are skipped.
		bool awaitingBlock = true;
		int depth = 0;
		VisitableNode token;
		while ((awaitingBlock || depth > 0) && (token = ReadObject(Size2.Empty)) != null)
		{
			Symbol keyword = token as Symbol;
			// Only root keywords steer parsing; other tokens between sections are ignored.
			if (keyword == null || !keyword.IsRoot())
			{
				continue;
			}
			if (Symbol.g3.Equals(keyword))
			{
				awaitingBlock = false;
				depth++;
			}
			else if (Symbol.n3.Equals(keyword))
			{
				depth--;
			}
			else if (Symbol.Y3.Equals(keyword))
			{
				while (true)
				{
					VisitableNode item = ReadObject(Size2.Empty);
					Symbol end = item as Symbol;
					if (end != null && end.IsRoot() && Symbol.s3.Equals(end))
					{
						break;
					}
					StringValue code = (StringValue)item;
					// The code number comes from SumBytes on the code string; the value comes from
					// the token that follows it.
					yield return ((int)SumBytes(code), code.jlg(), ExtractValue(ReadObject(Size2.Empty)));
				}
			}
			else if (Symbol.w3.Equals(keyword))
			{
				while (true)
				{
					VisitableNode item = ReadObject(Size2.Empty);
					Symbol end = item as Symbol;
					if (end != null && end.IsRoot() && Symbol.R3.Equals(end))
					{
						break;
					}
					StringValue low = (StringValue)item;
					int code = (int)SumBytes(low);
					int last = (int)SumBytes((StringValue)ReadObject(Size2.Empty));
					VisitableNode target = ReadObject(Size2.Empty);
					NodeList2 targets = target as NodeList2;
					// With an array target, one tuple is yielded per element starting at the low
					// code, whatever the high code is.
					if (targets != null)
					{
						for (int i = 0; i < targets.Count; i++)
						{
							yield return (code, low.jlg(), ExtractValue(targets[i]));
							code++;
						}
					}
					else
					{
						long value = ExtractValue(target);
						// With a single start value, codes and values rise together: low <00>,
						// high <02>, value 10 give (0,10), (1,11), (2,12). If high is below low,
						// nothing is yielded.
						while (code <= last)
						{
							yield return (code, low.jlg(), value);
							code++;
							value++;
						}
					}
				}
			}
			else if (Symbol.F3.Equals(keyword))
			{
				while (true)
				{
					VisitableNode item = ReadObject(Size2.Empty);
					Symbol end = item as Symbol;
					if (end != null && end.IsRoot() && Symbol.V3.Equals(end))
					{
						break;
					}
					StringValue code = (StringValue)item;
					// Same as the Y3 section, but the value must be an integer token.
					yield return ((int)SumBytes(code), code.jlg(), (long)((IntegerValue)ReadObject(Size2.Empty)).GetEmpty());
				}
			}
			else if (Symbol.f3.Equals(keyword))
			{
				while (true)
				{
					VisitableNode item = ReadObject(Size2.Empty);
					Symbol end = item as Symbol;
					if (end != null && end.IsRoot() && Symbol.L3.Equals(end))
					{
						break;
					}
					StringValue low = (StringValue)item;
					int code = (int)SumBytes(low);
					int last = (int)SumBytes((StringValue)ReadObject(Size2.Empty));
					long value = ((IntegerValue)ReadObject(Size2.Empty)).GetEmpty();
					while (code <= last)
					{
						yield return (code, low.jlg(), value);
						code++;
						value++;
					}
				}
			}
		}
	}
}
