/// <summary>
/// Holds the default key, its single alias, resolver, default node and inline display mode as
/// mutable static fields.
/// </summary>
internal static class Defaults5
{
    public static string DefaultName = StringTable.DefaultKey;

    public static string[] DefaultNames = { StringTable.DefaultAlias };

    public static IResolver DefaultHandler = RuleSets.NodeRuleB;

    public static INode DefaultValue = PropertyDefaults.PropertyDefault046;

    public static DisplayMode2 DefaultMode = DisplayMode2.Inline;
}
