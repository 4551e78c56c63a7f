/// <summary>
/// Static settings for a four-part value: a base key, four component keys, shorthand display, a
/// null fallback and a resolver. The nested PairConverter hands parsing to a deferred
/// RuleSets.ScaleRule. It builds a ValueGroup from the first four entries of an array, which must
/// have at least four entries; if any of the four is null it returns null. The reverse conversion
/// returns null for any node that isn't a ValueGroup.
/// </summary>
internal static class Converters
{
	private sealed class PairConverter : IItemConverter, IResolver
	{
		private static readonly IResolver inner = QueryExtensions.AsDeferred(RuleSets.ScaleRule);

		public INode Resolve(TokenReader2 reader)
		{
			return inner.Resolve(reader);
		}

		public INode ConvertFromArray(INode[] parts)
		{
			INode first = parts[0];
			INode second = parts[1];
			INode third = parts[2];
			INode fourth = parts[3];
			if (first != null && second != null && third != null && fourth != null)
			{
				return new ValueGroup(new INode[4] { first, second, third, fourth });
			}
			return null;
		}

		public INode[] ConvertToArray(INode node)
		{
			if (node is ValueGroup group)
			{
				return new INode[4]
				{
					group.Z(),
					group.u(),
					group.C(),
					group.y()
				};
			}
			return null;
		}
	}

	public static string BaseKey = StringTable.n9;

	public static IResolver Resolver = new PairConverter();

	public static INode Fallback = null;

	public static DisplayMode2 Flags = DisplayMode2.Shorthand;

	public static string[] Keys = new string[4]
	{
		StringTable.K9,
		StringTable.T9,
		StringTable.g9,
		StringTable.J9
	};
}
