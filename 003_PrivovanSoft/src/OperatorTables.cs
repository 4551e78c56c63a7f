/*
 * Static table describing one grammar entry: a label, two keywords, a resolver, no fallback node
 * and a precedence of 16. The nested resolver parses input through a grammar built once, combines
 * parts into a separator-joined pair, and splits such a pair back into exactly two parts.
 */
using PrivovanSoft.Document;

internal static class OperatorTables
{
    public static readonly string label = ResourceKeys.Rh;

    public static readonly string[] keywords = new string[] { ResourceKeys.Wh, ResourceKeys.sh };

    public static readonly Binding resolver = new OperatorResolver();

    public static readonly INode fallback = null;

    public static readonly ElementKind3 precedence = (ElementKind3)16;

    private sealed class OperatorResolver : CombinerBase, Binding
    {
        private static readonly string separator = StringTable.Z(-1806760780);

        private static readonly Binding grammar = RuleBuilder.Z(ColorDefaults.Z(ColorDefaults.Z(new Binding[] { ColorDefaults.Z<object>(FlagOptions.Q, null), ColorDefaults.C(new Binding[] { ColorDefaults.Z<bool>(FlagOptions.HA, true), ColorDefaults.P, ColorDefaults.O }) })), 1, 2, separator);

        public OperatorResolver()
        {
        }

        public INode Resolve(CharCursor cursor)
        {
            return grammar.NAFgZ(cursor);
        }

        public INode Combine(INode[] parts)
        {
            return new ComponentPair(parts, separator);
        }

        public INode[] Split(INode node)
        {
            ComponentPair pair = node as ComponentPair;
            if (pair != null)
            {
                return new INode[] { pair.Z()[0], GetPart(pair, 1) };
            }
            return null;
        }

        /// <summary>
        /// Returns the part at index when it exists; otherwise, if the first part is a three-part
        /// pair whose first two parts are null, returns that pair's third part; otherwise returns a
        /// new wrapped node for FlagOptions.Q. For example, a pair holding one plain part yields
        /// that wrapped node for index 1.
        /// </summary>
        private static INode GetPart(ComponentPair pair, int index)
        {
            if (pair.Z().Length > index)
            {
                return pair.Z()[index];
            }
            ComponentPair inner = pair.Z()[0] as ComponentPair;
            if (inner != null && inner.Z().Length == 3 && inner.Z()[0] == null && inner.Z()[1] == null)
            {
                return inner.Z()[2];
            }
            return new WrappedNode2<object>(FlagOptions.Q, null);
        }
    }
}
