/*
 * Static defaults: a name, a resolver, a null item, display level 16 and four fallback names. The
 * nested resolver parses input through four rules. It also converts between one sequence of
 * four-entry rows and four separate column sequences.
 */
using System.Linq;

internal static class DefaultSources
{
    public static string DefaultName = StringTable.Kg;

    public static IResolver Resolver = new ChainedResolver();

    public static INode DefaultItem = null;

    public static DisplayMode2 DefaultLevel = (DisplayMode2)16;

    public static string[] FallbackNames = new string[4]
    {
        StringTable.ng,
        StringTable.Jg,
        StringTable.gg,
        StringTable.Tg
    };

    private sealed class ChainedResolver : IItemConverter, IResolver
    {
        public ChainedResolver()
        {
        }

        /// <summary>
        /// Built once and shared by all instances. It intersects four rules, each paired with a
        /// property default through WithFallback, and groups them as one resolver.
        /// </summary>
        private static readonly IResolver rule = QueryExtensions.AsGroup(RuleSets.Intersection(new IResolver[]
        {
            QueryExtensions.WithFallback(RuleSets.TextRuleB, PropertyDefaults.PropertyDefault058),
            QueryExtensions.WithFallback(RuleSets.PaddingRule, PropertyDefaults.PropertyDefault057),
            QueryExtensions.WithFallback(RuleSets.NodeRuleBR, PropertyDefaults.PropertyDefault059),
            QueryExtensions.WithFallback(RuleSets.PaddingRule, PropertyDefaults.PropertyDefault056)
        }));

        public INode Resolve(TokenReader2 reader)
        {
            return rule.Resolve(reader);
        }

        /// <summary>
        /// Expects at least four values. Entries that are not SequenceCollection count as absent,
        /// and if all four are absent the result is null.
        /// </summary>
        public INode ConvertFromArray(INode[] values)
        {
            SequenceCollection first = values[0] as SequenceCollection;
            SequenceCollection second = values[1] as SequenceCollection;
            SequenceCollection third = values[2] as SequenceCollection;
            SequenceCollection fourth = values[3] as SequenceCollection;
            return (first != null || second != null || third != null || fourth != null) ? Combine(first, second, third, fourth) : null;
        }

        public INode[] ConvertToArray(INode value)
        {
            // Splits a sequence of rows into four column sequences, which is the inverse of
            // Combine. Input that is not a SequenceCollection gives null.
            return (value is SequenceCollection sequence) ? new INode[4]
            {
                Column(sequence, 0),
                Column(sequence, 1),
                Column(sequence, 2),
                Column(sequence, 3)
            } : null;
        }

        private static INode Column(SequenceCollection sequence, int index)
        {
            // Items that are not ArrayDefinition rows are skipped. Each row must hold at least
            // index plus one entries, and a sequence with no rows gives a null column.
            var source = from o in sequence.Z().OfType<ArrayDefinition>()
                         select o.Z()[index];
            return source.Any() ? new SequenceCollection(source.ToArray()) : null;
        }

        private static INode Combine(SequenceCollection first, SequenceCollection second, SequenceCollection third, SequenceCollection fourth)
        {
            // The row count comes from the first non-null column, and shorter or absent columns
            // fill with null. For example, columns of 3 and 2 items give 3 rows, and the third
            // row's second slot is null.
            INode[] array = (first ?? second ?? third ?? fourth).Z();
            INode[] combined = new INode[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                combined[i] = new ArrayDefinition(new INode[4]
                {
                    ItemAt(first, i),
                    ItemAt(second, i),
                    ItemAt(third, i),
                    ItemAt(fourth, i)
                }, null);
            }
            return new SequenceCollection(combined);
        }

        private static INode ItemAt(SequenceCollection sequence, int index)
        {
            return (sequence != null && index < sequence.Z().Length) ? sequence.Z()[index] : null;
        }
    }
}
