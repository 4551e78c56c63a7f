/// <summary>
/// Static parsing defaults for a five-part shorthand: a prefix key, a parser, no fallback node,
/// Shorthand priority and five keyword keys. CompositeParser delegates parsing to a ColorDefaults.Z
/// combination of eqr and SequenceParser. BuildNode reorders its five parts into a CompositeNode
/// and returns null when all five are null. SplitNode returns a composite's five accessors, places
/// a wrapped node in slot 3, and otherwise returns null. SequenceParser makes repeated passes,
/// filling each still-empty slot, until a pass leaves the cursor where it started, so the parts may
/// appear in any order. A size may be followed by "/" and a secondary value, then "/" and a
/// tertiary value; a missing tertiary value after the second slash fails the whole parse with null.
/// Two keywords are joined into a ComponentPair.
/// </summary>
internal static class ParserDefaults3
{
	public static string Prefix = ResourceKeys.L;

	public static Binding Parser = new CompositeParser();

	public static INode Fallback = null;

	public static ElementKind3 Priority = ElementKind3.Shorthand;

	public static string[] Keywords = new string[5]
	{
		ResourceKeys.S,
		ResourceKeys.a,
		ResourceKeys.B,
		ResourceKeys.z,
		ResourceKeys.l
	};

	private sealed class CompositeParser : CombinerBase, Binding
	{
		public CompositeParser()
		{
		}

		private static readonly Binding innerParser = ColorDefaults.Z(new Binding[] { ColorDefaults.eqr, new SequenceParser() });

		public INode Parse(CharCursor cursor)
		{
			return innerParser.Parse(cursor);
		}

		/// <summary>
		/// Combines the parsed parts into one node.
		/// </summary>
		public INode BuildNode(INode[] parts)
		{
			INode first = parts[0];
			INode second = parts[1];
			INode third = parts[2];
			INode fourth = parts[3];
			INode fifth = parts[4];
			if (first == null && second == null && third == null && fourth == null && fifth == null)
			{
				return null;
			}
			return new CompositeNode(fourth, third, fifth, first, second);
		}

		/// <summary>
		/// Splits a node into its parts.
		/// </summary>
		public INode[] SplitNode(INode node)
		{
			if (node is CompositeNode composite)
			{
				return new INode[5]
				{
					composite.y(),
					composite.U(),
					composite.u(),
					composite.Z(),
					composite.C()
				};
			}
			if (node is WrappedNode2<object> wrapped)
			{
				return new INode[5] { null, null, null, wrapped, null };
			}
			return null;
		}
	}

	private sealed class SequenceParser : Binding
	{
		public SequenceParser()
		{
		}

		public INode Parse(CharCursor cursor)
		{
			INode leading = null;
			INode size = null;
			INode secondary = null;
			INode tertiary = null;
			INode keyword = null;
			INode keyword2 = null;
			int position;
			do
			{
				position = cursor.GetPosition();
				if (leading == null)
				{
					leading = ParseHelpers.icl(cursor);
					CharReader.u(cursor);
				}
				if (size == null)
				{
					size = ParseHelpers.icj(cursor);
					char next = CharReader.u(cursor);
					if (size != null && next == '/')
					{
						CharReader.C(cursor);
						secondary = ParseHelpers.Z<INode>(cursor, CharReaders.u);
						next = CharReader.u(cursor);
						if (secondary != null && next == '/')
						{
							CharReader.C(cursor);
							tertiary = ParseHelpers.Z<INode>(cursor, CharReaders.D);
							if (tertiary == null)
							{
								return null;
							}
							CharReader.u(cursor);
						}
					}
				}
				if (keyword == null)
				{
					keyword = ParseMatch.Z<ParseResult>(cursor, GrammarTable.c);
					CharReader.u(cursor);
				}
				if (keyword2 == null)
				{
					keyword2 = ParseMatch.Z<ParseResult>(cursor, GrammarTable.c);
					CharReader.u(cursor);
				}
			}
			while (position != cursor.GetPosition());
			return new CompositeNode(leading, size, secondary, tertiary, Combine(keyword, keyword2));
		}

		private static INode Combine(INode first, INode second)
		{
			if (first == null)
			{
				return null;
			}
			if (second == null)
			{
				return first;
			}
			return new ComponentPair(new INode[2] { first, second }, null);
		}
	}
}
