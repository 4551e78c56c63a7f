/// <summary>
/// Publicly reassignable static settings: a label, a resolver, a source node and Extended display
/// mode.
/// </summary>
internal static class PrimaryConfig
{
    public static string Label = StringTable.PrimaryLabel;
    public static IResolver Handler = RuleSets.NodeRuleBK;
    public static INode Source = PropertyDefaults.PropertyDefault080;
    public static DisplayMode2 Priority = DisplayMode2.Extended;
}
