/*
 * Reads items with the supplied parser until the input ends, expecting a comma after each item
 * except the last. Returns them as a ValueSequence; a failed item, a wrong separator or empty
 * input returns null.
 */
using System.Collections.Generic;

internal sealed class ListParser : Binding
{
	private readonly Binding itemParser;

	public ListParser(Binding itemParser)
	{
		this.itemParser = itemParser;
	}

	public INode Parse(CharCursor cursor)
	{
		List<INode> list = new List<INode>();
		while (!cursor.IsAtEnd())
		{
			cursor.GetPosition();
			INode item = itemParser.Parse(cursor);
			char separator = CharReader.u(cursor);
			if (item == null || (!cursor.IsAtEnd() && separator != ','))
			{
				return null;
			}
			CharReader.C(cursor);
			list.Add(item);
		}
		if (list.Count > 0)
		{
			return new ValueSequence(list.ToArray());
		}
		return null;
	}
}
