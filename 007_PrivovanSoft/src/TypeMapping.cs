/*
 * Describes a property in the Shorthand category: a label, eight member names, a null empty value
 * and a resolver. ResolverImpl parses input through eight rule-and-fallback pairs. It converts
 * between one combined sequence, whose rows are eight-slot ArrayDefinition nodes, and eight
 * separate per-position sequences: ConvertToArray splits the rows into columns, and
 * ConvertFromArray zips the columns back into rows.
 */
using System.Collections.Generic;
using System.Linq;

internal static class TypeMapping
{
    public static string Label = StringTable.b;
    public static IResolver Resolver = new ResolverImpl();
    public static INode Empty = null;
    public static DisplayMode2 Category = DisplayMode2.Shorthand;
    public static string[] Names = new string[] { StringTable.M, StringTable.O, StringTable.D, StringTable.m, StringTable.t, StringTable.e, StringTable.p, StringTable.k };

    private sealed class ResolverImpl : IItemConverter, IResolver
    {
        public ResolverImpl()
        {
        }

        /// <summary>
        /// Eight resolvers, each with its own fallback default, are combined by
        /// RuleSets.Intersection and then grouped; PaddingRule appears twice, with different
        /// fallbacks.
        /// </summary>
        private static readonly IResolver Converter = QueryExtensions.AsGroup(RuleSets.Intersection(new IResolver[]
        {
            QueryExtensions.WithFallback(RuleSets.PaddingRule, PropertyDefaults.PropertyDefault049),
            QueryExtensions.WithFallback(RuleSets.NodeRuleBR, PropertyDefaults.PropertyDefault050),
            QueryExtensions.WithFallback(RuleSets.PaddingRule, PropertyDefaults.PropertyDefault051),
            QueryExtensions.WithFallback(RuleSets.NodeRuleBF, PropertyDefaults.PropertyDefault052),
            QueryExtensions.WithFallback(RuleSets.NodeRuleF, PropertyDefaults.PropertyDefault053),
            QueryExtensions.WithFallback(RuleSets.NodeRuleG, PropertyDefaults.PropertyDefault054),
            QueryExtensions.WithFallback(RuleSets.NodeRuleQ, PropertyDefaults.PropertyDefault055),
            QueryExtensions.WithFallback(RuleSets.TextRuleA, PropertyDefaults.PropertyDefault048)
        }));

        public INode ResolveType(TokenReader2 reader)
        {
            return Converter.ResolveType(reader);
        }

        /// <summary>
        /// values must hold at least eight entries; anything that is not a SequenceCollection,
        /// including null, counts as absent.
        /// </summary>
        public INode ConvertFromArray(INode[] values)
        {
            SequenceCollection first = values[0] as SequenceCollection;
            SequenceCollection second = values[1] as SequenceCollection;
            SequenceCollection third = values[2] as SequenceCollection;
            SequenceCollection fourth = values[3] as SequenceCollection;
            SequenceCollection fifth = values[4] as SequenceCollection;
            SequenceCollection sixth = values[5] as SequenceCollection;
            SequenceCollection seventh = values[6] as SequenceCollection;
            SequenceCollection eighth = values[7] as SequenceCollection;

            if (first != null || second != null || third != null || fourth != null || fifth != null || sixth != null || seventh != null || eighth != null)
            {
                return Combine(first, second, third, fourth, fifth, sixth, seventh, eighth);
            }
            // With all eight absent there is nothing to combine, so the result is null rather than
            // an empty sequence.
            return null;
        }

        public INode[] ConvertToArray(INode value)
        {
            SequenceCollection sequence = value as SequenceCollection;
            if (sequence != null)
            {
                return new INode[]
                {
                    ExtractColumn(sequence, 0),
                    ExtractColumn(sequence, 1),
                    ExtractColumn(sequence, 2),
                    ExtractColumn(sequence, 3),
                    ExtractColumn(sequence, 4),
                    ExtractColumn(sequence, 5),
                    ExtractColumn(sequence, 6),
                    ExtractColumn(sequence, 7)
                };
            }
            // A value that is not a SequenceCollection cannot be split, so it yields null.
            return null;
        }

        private static INode ExtractColumn(SequenceCollection sequence, int index)
        {
            // Entries that are not ArrayDefinition are skipped, and each ArrayDefinition must have
            // more than index items. The query is deferred, so Any and ToArray each run it.
            IEnumerable<INode> column = sequence.Z().OfType<ArrayDefinition>().Select(item => item.Z()[index]);
            // Example: rows [a,b,...] and [c,d,...] give column 1 as the sequence [b,d]; with no
            // ArrayDefinition rows, the result is null.
            if (column.Any())
            {
                return new SequenceCollection(column.ToArray());
            }
            return null;
        }

        private static INode Combine(SequenceCollection first, SequenceCollection second, SequenceCollection third, SequenceCollection fourth,
            SequenceCollection fifth, SequenceCollection sixth, SequenceCollection seventh, SequenceCollection eighth)
        {
            // The row count comes from the first non-null sequence in argument order; shorter
            // sequences are filled with null through ItemAt, and longer ones are cut off. Example:
            // with the first sequence absent, the second holding 3 items and the fifth holding 1,
            // there are three rows, and rows 1 and 2 have null in slot 4.
            INode[] items = (first ?? second ?? third ?? fourth ?? fifth ?? sixth ?? seventh ?? eighth).Z();
            INode[] rows = new INode[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // Slot i of each row holds the i-th argument's item, which is the layout
                // ExtractColumn reads back with index i.
                rows[i] = new ArrayDefinition(new INode[]
                {
                    ItemAt(first, i),
                    ItemAt(second, i),
                    ItemAt(third, i),
                    ItemAt(fourth, i),
                    ItemAt(fifth, i),
                    ItemAt(sixth, i),
                    ItemAt(seventh, i),
                    ItemAt(eighth, i)
                }, null);
            }
            return new SequenceCollection(rows);
        }

        private static INode ItemAt(SequenceCollection sequence, int index)
        {
            if (sequence != null && index < sequence.Z().Length)
            {
                return sequence.Z()[index];
            }
            return null;
        }
    }
}
