/// <summary>
/// Defines a property holding a pair of values. Each item is read through the intersection of the
/// NodeRuleBI and NodeRuleBE rules. ConvertFromArray packs the first two items into an
/// ArrayDefinition and returns null when both are null. ConvertToArray unpacks them again and
/// returns null for any other node. There is no default, and changes affect both layout and
/// rendering.
/// </summary>
internal static class PairProperty
{
	private sealed class PairConverter : IItemConverter, IResolver
	{
		private static readonly IResolver itemResolver = (IResolver)new ItemResolver();

		public INode Resolve(TokenReader2 reader)
		{
			return itemResolver.Resolve(reader);
		}

		public INode ConvertFromArray(INode[] items)
		{
			INode first = items[0];
			INode second = items[1];
			if (first != null || second != null)
			{
				return (INode)new ArrayDefinition(new INode[2] { first, second }, null);
			}
			return null;
		}

		public INode[] ConvertToArray(INode value)
		{
			ArrayDefinition array = value as ArrayDefinition;
			if (array != null)
			{
				return new INode[2]
				{
					array.Items()[0],
					array.Items()[1]
				};
			}
			return null;
		}
	}

	private sealed class ItemResolver : IResolver
	{
		private static readonly IResolver inner = (IResolver)RuleSets.Intersection(new IResolver[2] { RuleSets.NodeRuleBI, RuleSets.NodeRuleBE });

		public INode Resolve(TokenReader2 reader)
		{
			return inner.Resolve(reader);
		}
	}

	public static string DefaultKey = StringTable.Name071;

	public static IResolver Resolver = (IResolver)new PairConverter();

	public static INode Default = null;

	public static DisplayMode2 Kind = DisplayMode2.AffectsLayout | DisplayMode2.AffectsRender;

	public static string[] Names = new string[2] { StringTable.Name079, StringTable.Name072 };
}
