/// <summary>
/// Mutable static defaults: a StringTable name, a choice resolver, a default node and mode 0.
/// </summary>
internal static class FallbackOptions2
{
    public static string Name = StringTable.Y9;
    public static IResolver Resolver = RuleSets.ChoiceRule;
    public static INode DefaultValue = PropertyDefaults.PropertyDefault135;
    public static DisplayMode2 Mode = 0;
}
