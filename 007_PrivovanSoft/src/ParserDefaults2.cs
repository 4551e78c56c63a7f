/*
 * Default label, parser, value and precedence for one property. The private parser reads a list of
 * source items, each optionally followed by two numbers, until an order keyword ends the list.
 */
using System.Collections.Generic;

internal static class ParserDefaults2
{
	public static string FallbackLabel = StringTable.fA;

	public static IResolver FallbackParser = new ParserDefaults2.RangeListParser();

	public static INode FallbackValue = PropertyDefaults.PropertyDefault095;

	public static DisplayMode2 FallbackPrecedence = DisplayMode2.Inherited;

	private sealed class RangeListParser : IResolver
	{
		public RangeListParser()
		{
		}

		public INode Parse(TokenReader2 reader)
		{
			List<INode> list = new List<INode>();
			while (!reader.njy())
			{
				BaseSource source = F2.jrm(reader);
				char c = CharReader.u(reader);
				if (source != null)
				{
					double? first = NumberExtensions.ParseDouble(reader);
					c = CharReader.u(reader);
					double? second = NumberExtensions.ParseDouble(reader);
					c = CharReader.u(reader);
					// Both numbers must be present or both absent, and a comma must follow.
					// Otherwise the loop breaks and Parse returns null, discarding the items read
					// so far.
					if (first == null != (second == null) || c != ',')
					{
						break;
					}
					CharReader.C(reader);
					ColorPair? pair = null;
					if (first != null)
					{
						// Each number becomes a Length2 with the default unit; for example, 10 and
						// 20 give the pair (10, 20).
						pair = new ColorPair?(new ColorPair(new Length2(first.Value, default(Length2.MeasureUnit)), new Length2(second.Value, default(Length2.MeasureUnit))));
					}
					list.Add(new gy(source, pair));
				}
				else
				{
					OrderToken order = CssValueParser.ReadKeywordValue<OrderToken>(reader, ColorTable.j);
					if (order == null)
					{
						break;
					}
					// The keyword completes the result with every item gathered so far, so a
					// keyword read first produces an empty list.
					return new CompositeIdentifier(list.ToArray(), order);
				}
			}
			return null;
		}
	}
}
