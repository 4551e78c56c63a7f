/*
 * Parses a comma-separated list of type sequences into SelectorGroup items, returning null on any
 * syntax failure.
 */
using System.Collections.Generic;

internal static class ListParser
{
	public static IEnumerable<SelectorGroup> ParseText(string text, ITypeResolver resolver)
	{
		TokenReader2 reader = new TokenReader2(text);
		IEnumerable<SelectorGroup> result = ParseItems(reader, resolver);
		// A parse that leaves the reader with njy() false counts as a failure.
		if (!reader.njy())
		{
			return null;
		}
		return result;
	}

	public static IEnumerable<SelectorGroup> ParseItems(this TokenReader2 reader, ITypeResolver resolver)
	{
		char current = CharReader.u(reader);
		List<SelectorGroup> items = new List<SelectorGroup>();
		while (!reader.njy())
		{
			// Every item after the first must follow a ',' or the whole list fails; if njy() is
			// already true, the result is an empty list.
			if (items.Count > 0)
			{
				if (current != ',')
				{
					return null;
				}
				CharReader.C(reader);
			}
			SelectorGroup item = TypeNameParser.ParseTypeSequence(reader, resolver);
			if (item == null)
			{
				return null;
			}
			items.Add(item);
			current = CharReader.u(reader);
		}
		return items;
	}
}
