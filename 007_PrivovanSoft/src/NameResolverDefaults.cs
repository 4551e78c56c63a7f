/*
 * Static defaults for name resolution: a default name, three aliases, a limit of display mode 24,
 * a null fallback node and a composite resolver. The resolver passes Resolve to one shared rule
 * built by RuleSets.Intersection from three rules, each with its own fallback property default. It
 * also converts between node arrays and ArrayDefinition values, returning null for input it does
 * not accept.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static class NameResolverDefaults
{
    public static string DefaultName = StringTable.xA;

    public static IResolver Resolver = new CompositeResolver();

    public static INode Fallback = null;

    public static DisplayMode2 DefaultLimit = (DisplayMode2)24;

    public static string[] Aliases = new string[3]
    {
        StringTable.dA,
        StringTable.Q,
        StringTable.J
    };
    private sealed class CompositeResolver : IItemConverter, IResolver
    {
        public CompositeResolver() : base()
        {
        }

        /// <summary>
        /// Static and built once, so every CompositeResolver instance shares the same rule.
        /// </summary>
        private static readonly IResolver rules = RuleSets.Intersection(new IResolver[3]
        {
            QueryExtensions.WithFallback(RuleSets.ElementValueRule, PropertyDefaults.PropertyDefault027),
            QueryExtensions.WithFallback(RuleSets.NodeRuleB, PropertyDefaults.PropertyDefault028),
            QueryExtensions.WithFallback(RuleSets.NodeRuleBU, PropertyDefaults.PropertyDefault029)
        });

        public INode Resolve(TokenReader2 reader)
        {
            return rules.Resolve(reader);
        }

        public INode ConvertFromArray(INode[] items)
        {
            // Wraps the items only when none of them is a ValueGroup, so a single ValueGroup makes
            // the result null. OfType skips null items, so nulls do not block wrapping.
            if (!System.Linq.Enumerable.Any<ValueGroup>(System.Linq.Enumerable.OfType<ValueGroup>((IEnumerable)items)))
            {
                return new ArrayDefinition(items, null);
            }
            return null;
        }

        public INode[] ConvertToArray(INode item)
        {
            // A null item or any type other than ArrayDefinition gives null rather than an array.
            ArrayDefinition definition = item as ArrayDefinition;
            if (definition != null)
            {
                return System.Linq.Enumerable.ToArray<INode>((System.Collections.Generic.IEnumerable<INode>)definition);
            }
            return null;
        }
    }



}
