/// <summary>
/// Static defaults: a title, a resolver, a default node, and Unitless plus Animatable display
/// flags.
/// </summary>
internal static class ModeDefaults
{
    public static string Title = StringTable.Qg;
    public static IResolver Rules = RuleSets.NodeRuleBK;
    public static INode Default = PropertyDefaults.PropertyDefault079;
    public static DisplayMode2 Kind = DisplayMode2.Unitless | DisplayMode2.Animatable;
}
