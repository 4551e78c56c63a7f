/// <summary>
/// Static provider settings: a default name, two alternative names, a resolver implementation, a
/// null default node and display mode 16. The nested ProviderImpl parses input with one composed
/// rule. It also converts between array definitions and two-item node arrays.
/// </summary>
internal static class ProviderRegistry
{
    public static readonly string DefaultName = StringTable.Fh;

    public static readonly string[] Names = new string[] { StringTable.Yh, StringTable.wh };

    public static readonly IResolver Provider = new ProviderImpl();

    public static readonly INode NoValue = null;

    public static readonly DisplayMode2 Mode = (DisplayMode2)16;

    private sealed class ProviderImpl : IItemConverter, IResolver
    {
        private static readonly string QueryName = EmbeddedStrings.GetString(-1352013764);

        /// <summary>
        /// A path-separated sequence: a keyed value under Q, then the intersection of a keyed true
        /// flag under HA, the offset rule and a text rule. The whole sequence is passed to
        /// WithLimits with 1, 2 and QueryName.
        /// </summary>
        private static readonly IResolver Rule = QueryExtensions.WithLimits(
            RuleSets.PathSeparated(RuleSets.Sequence(new IResolver[]
            {
                RuleSets.KeyedValue<object>(EasingNames.Q, null),
                RuleSets.Intersection(new IResolver[]
                {
                    RuleSets.KeyedValue<bool>(EasingNames.HA, true),
                    RuleSets.OffsetRule,
                    RuleSets.TextRuleA
                })
            })),
            1, 2, QueryName);

        public ProviderImpl()
        {
        }

        public INode Resolve(TokenReader2 reader)
        {
            return Rule.Resolve(reader);
        }

        public INode ConvertFromArray(INode[] items)
        {
            return new ArrayDefinition(items, QueryName);
        }

        /// <summary>
        /// Returns the first item, plus a second item chosen by GetItemAt. A node that is not an
        /// ArrayDefinition gives null, and the array must hold at least one item.
        /// </summary>
        public INode[] ConvertToArray(INode node)
        {
            ArrayDefinition array = node as ArrayDefinition;
            if (array != null)
            {
                return new INode[] { array.Z()[0], GetItemAt(array, 1) };
            }
            return null;
        }

        /// <summary>
        /// Fallback chain. Use the item at index when it exists. Otherwise, if the first item is a
        /// three-item array whose first two items are null, use its third item. Otherwise return a
        /// keyed handler with a null value. For example, [[null, null, v]] yields v.
        /// </summary>
        private static INode GetItemAt(ArrayDefinition array, int index)
        {
            if (array.Z().Length > index)
            {
                return array.Z()[index];
            }
            ArrayDefinition inner = array.Z()[0] as ArrayDefinition;
            if (inner != null && inner.Z().Length == 3 && inner.Z()[0] == null && inner.Z()[1] == null)
            {
                return inner.Z()[2];
            }
            return (INode)new KeyedHandler<object>(EasingNames.Q, null);
        }
    }
}
