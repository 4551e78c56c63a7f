/// <summary>
/// Parsing helpers on TokenReader2 that read short value sequences and call
/// CharReader.PeekSignificantChar after each item they consume.
/// </summary>
static class ReaderExtensions
{
	public static ArrayDefinition ReadPairs(this TokenReader2 reader)
	{
		System.Collections.Generic.List<INode> list = new System.Collections.Generic.List<INode>();
		while (!reader.IsEnd())
		{
			string text = StringLiteralReader.Z(reader);
			CharReader.PeekSignificantChar(reader);
			string text2 = StringLiteralReader.Z(reader);
			CharReader.PeekSignificantChar(reader);
			// If either string of any pair is missing, the whole result is null, and pairs already
			// read are discarded.
			if (text == null || text2 == null)
			{
				return null;
			}
			list.Add(new QualifiedName(text, text2));
		}
		return new ArrayDefinition(list.ToArray(), null);
	}

	public static BoxShorthand ReadSlots(this TokenReader2 reader)
	{
		Length2[] array = new Length2[4];
		bool flag = false;
		int i = 0;
		int start;
		// Up to four lengths and the EasingNames.uB keyword may appear in any order. The loop
		// repeats until a pass leaves the reader position unchanged.
		do
		{
			start = reader.GetPosition();
			if (i < 4)
			{
				Length2? length = ValueParser2.ReadNumberWithUnit(reader);
				if (length.HasValue)
				{
					array[i++] = length.Value;
					CharReader.PeekSignificantChar(reader);
				}
			}
			if (!flag)
			{
				flag = CssValueParser.ReadKeywordMatch(reader, EasingNames.uB);
				CharReader.PeekSignificantChar(reader);
			}
		}
		while (reader.GetPosition() != start);
		// Unfilled slots become Length2.Auto, so one length plus the keyword yields (length, Auto,
		// Auto, Auto, true). If nothing was read, the result is null.
		if (i > 0 || flag)
		{
			while (i < 4)
			{
				array[i++] = Length2.Auto;
			}
			return new BoxShorthand(array[0], array[1], array[2], array[3], flag);
		}
		return null;
	}

	public static PairDefinition ReadRange(this TokenReader2 reader)
	{
		// The two shortcut keywords give fixed pairs: Start then End, or End then Start. Otherwise
		// a single value is used for both sides, and two values are kept in the order read.
		if (CssValueParser.ReadKeywordMatch(reader, EasingNames.EA))
		{
			KeyedHandler<un> key = new KeyedHandler<un>(EasingNames.xA, un.Start);
			return new PairDefinition(key, new KeyedHandler<un>(EasingNames.dA, un.End));
		}
		if (CssValueParser.ReadKeywordMatch(reader, EasingNames.vA))
		{
			KeyedHandler<un> key2 = new KeyedHandler<un>(EasingNames.dA, un.End);
			return new PairDefinition(key2, new KeyedHandler<un>(EasingNames.xA, un.Start));
		}
		INode first = CssValueParser.ReadKeywordValue<un>(reader, ColorTable.F);
		CharReader.PeekSignificantChar(reader);
		INode second = CssValueParser.ReadKeywordValue<un>(reader, ColorTable.F);
		if (second != null)
		{
			return new PairDefinition(first, second);
		}
		if (first != null)
		{
			return new PairDefinition(first, first);
		}
		return null;
	}

	public static BaseSource ReadEntry(this TokenReader2 reader)
	{
		StringValueNode node = TokenParser.ParseToken(reader);
		if (node == null)
		{
			return FunctionParser.ParseFunction(reader);
		}
		return node;
	}

	public static BoundedList<T> ReadList<T>(this TokenReader2 reader, System.Func<TokenReader2, T> read) where T : INode
	{
		System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>(4);
		// At most four items are read, stopping at the first null. An empty list returns null
		// rather than an empty BoundedList.
		while (list.Count < 4)
		{
			T val = read(reader);
			if (val == null)
			{
				break;
			}
			list.Add(val);
			CharReader.PeekSignificantChar(reader);
		}
		if (list.Count <= 0)
		{
			return null;
		}
		return new BoundedList<T>(list.ToArray());
	}
}
