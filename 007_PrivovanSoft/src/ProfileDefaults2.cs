/// <summary>
/// Static defaults: a name, one alias, a resolver built by RuleSets.Sequence from two rules, a
/// fallback node, and Inherited plus Animatable flags.
/// </summary>
internal static class ProfileDefaults2
{
    public static string DefaultName = StringTable.Eh;
    public static string[] Aliases = new string[] { StringTable.vh };
    public static IResolver Rules = RuleSets.Sequence(new IResolver[] { RuleSets.NodeRuleAI, RuleSets.IntRuleC });
    public static INode Fallback = PropertyDefaults.PropertyDefault023;
    public static DisplayMode2 Kind = DisplayMode2.Inherited | DisplayMode2.Animatable;
}
