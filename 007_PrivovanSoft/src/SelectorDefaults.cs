/// <summary>
/// Holds public static defaults, among them a combiner that selects through an intersection of two
/// rule sets and converts between a two-node array and an ArrayDefinition.
/// </summary>
internal static class SelectorDefaults
{
    public static string DefaultName = StringTable.bh;
    public static string[] DefaultNames = new string[2] { StringTable.Uh, StringTable.Mh };
    public static IResolver Combiner = new SelectorCombiner();
    public static INode DefaultNode = null;
    public static DisplayMode2 DefaultFlags = DisplayMode2.b;

    private sealed class SelectorCombiner : IItemConverter, IResolver
    {
        private static readonly IResolver resolver;

        public INode Select(TokenReader2 reader)
        {
            return SelectorDefaults.SelectorCombiner.resolver.Select(reader);
        }

        static SelectorCombiner()
        {
            // Built once, when the class is first used, and shared by every instance.
            SelectorCombiner.resolver = RuleSets.Intersection(new IResolver[2] { RuleSets.NodeRuleAZ, RuleSets.NodeRuleBA });
        }

        public INode ConvertFromArray(INode[] x)
        {
            INode left = x[0];
            INode right = x[1];
            // Returns null only when both nodes are null; a single null still yields an
            // ArrayDefinition with an empty slot, and only the first two array items are used.
            return left != null || right != null ? new ArrayDefinition(new INode[2]
            {
        left,
        right
            }, null) : (INode)null;
        }

        public INode[] ConvertToArray(INode node)
        {
            // Anything other than an ArrayDefinition gives null.
            ArrayDefinition array = node as ArrayDefinition;
            return array != null ? new INode[2]
            {
        array.Z()[0],
        array.Z()[1]
            } : (INode[])null;
        }
    }
}
