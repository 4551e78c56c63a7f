/// <summary>
/// A static descriptor for a three-part property: a name, three aliases, a converter, a null
/// default and display flags. The converter parses input with the expression parser and maps
/// between a merged node and its three parts.
/// </summary>
internal static class TripleConverters
{
	public static readonly string Name = StringTable.Name137;

	public static readonly string[] Aliases = new string[]
	{
		StringTable.Name134,
		StringTable.Name135,
		StringTable.Name136
	};

	public static readonly IResolver Converter = new TripleConverters.PairConverter();

	public static readonly INode Empty = null;

	public static readonly DisplayMode2 Flags = (DisplayMode2)16;

	private sealed class PairConverter : IResolver, IItemConverter
	{
		public PairConverter()
		{
		}

		private static readonly IResolver defaultConverter = new TripleConverters.DefaultConverter();

		public INode Convert(TokenReader2 reader)
		{
			return PairConverter.defaultConverter.Convert(reader);
		}

		public INode ConvertFromArray(INode[] items)
		{
			INode first = items[0];
			INode second = items[1];
			INode third = items[2];
			// When all three items are the same reference, including when all three are null, that
			// single node is returned. Otherwise a MergedNode holds the three items.
			if ((object)second == (object)first && (object)second == (object)third)
			{
				return second;
			}
			if (second != null || first != null || third != null)
			{
				return new MergedNode(first, second, third);
			}
			return null;
		}

		public INode[] ConvertToArray(INode value)
		{
			MergedNode merged = value as MergedNode;
			INode[] result;
			if (merged != null)
			{
				// The parts come back in base, tail and insert order, matching the first, second
				// and third inputs above.
				result = new INode[]
				{
					merged.GetBase(),
					merged.GetTail(),
					merged.GetInsert()
				};
			}
			else if (value as StringKey != null)
			{
				// A StringKey stands for the same value in all three parts; any other value gives
				// null.
				result = new INode[]
				{
					value,
					value,
					value
				};
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	private sealed class DefaultConverter : IResolver
	{
		public DefaultConverter()
		{
		}

		public INode Convert(TokenReader2 reader)
		{
			return ExpressionParser2.ParseExpression(reader);
		}
	}
}
