/// <summary>
/// Holds four mutable static defaults copied from shared tables when the type is initialised.
/// Assigning one changes it for every later reader.
/// </summary>
internal static class DefaultValues3
{
    public static string DefaultText = StringTable.Default;
    public static IResolver DefaultAlignment = RuleSets.NodeRuleBK;
    public static INode DefaultValue = PropertyDefaults.PropertyDefault184;
    public static DisplayMode2 DefaultKind = DisplayMode2.Normal;
}
