/// <summary>
/// Static rule parameters: a prefix, four suffixes, a rule set, a null default and mode 16.
/// SymbolRuleSet resolves values through one combined rule and wraps parts into a vR named
/// ruleName. It splits a vR back into four parts, filling missing positions from fallbacks.
/// </summary>
internal static class SymbolRules
{
    public static readonly string prefix = StringResources.Vh;

    public static readonly string[] suffixes = new string[]
        {
            StringResources.Wh,
            StringResources.Yh,
            StringResources.sh,
            StringResources.wh
        };

    public static readonly Option factory = new SymbolRules.SymbolRuleSet();

    public static readonly INamed empty = null;

    public static readonly ModeKind options = (ModeKind)16;

    private sealed class SymbolRuleSet : oA, Option
    {
        public SymbolRuleSet()
        {
        }

        public INamed Resolve(gE context)
        {
            return rule.Resolve(context);
        }

        public INamed Wrap(INamed[] parts)
        {
            return new vR(parts, ruleName);
        }

        public INamed[] Split(INamed value)
        {
            vR composite = (object)value as vR;
            if (composite != null)
            {
                // A vR always splits into four entries, with the first taken directly, so a vR
                // with no parts throws here. Any input that is not a vR gives null.
                return new INamed[]
                {
                    composite.Z()[0],
                    GetComponent(composite, 1),
                    GetComponent(composite, 2),
                    GetComponent(composite, 3)
                };
            }

            return null;
        }

        private static INamed GetComponent(vR composite, int index)
        {
            // Example: with 2 parts, index 1 is returned directly, while indexes 2 and 3 both fall
            // back to position 1 (2/2 and 3/2 are 1 in integer division).
            if (composite.Z().Length > index)
            {
                return composite.Z()[index];
            }

            return SymbolRules.SymbolRuleSet.GetFallback(composite, index / 2);
        }

        private static INamed GetFallback(vR composite, int index)
        {
            if (composite.Z().Length > index)
            {
                vR nested = (object)composite.Z()[index] as vR;
                // A nested vR is used only if it has exactly three parts with the first two null;
                // its third part is then returned.
                if (nested != null && nested.Z().Length == 3 && nested.Z()[0] == null && nested.Z()[1] == null)
                {
                    return nested.Z()[2];
                }
            }

            // In every other case a new Uy<object> built from wA.Q and null is returned.
            return (INamed)new Uy<object>(wA.Q, null);
        }

        private static readonly string ruleName = StringDecoder.Z(-1320687040);

        /// <summary>
        /// Built once when the class initializes and shared by every SymbolRuleSet; Resolve
        /// delegates to it.
        /// </summary>
        private static readonly Option rule = WA.Z(OptionCombiner.Z(OptionCombiner.Z(new Option[]
            {
                OptionCombiner.Z<object>(wA.Q, (object)null),
                OptionCombiner.C(new Option[]
                {
                    OptionCombiner.Z<bool>(wA.HA, true),
                    OptionCombiner.P,
                    OptionCombiner.O
                })
            })), 1, 4, ruleName);
    }
}
