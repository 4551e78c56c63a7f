/// <summary>
/// Mutable static defaults: a title, a one-element tag list, a resolver, a style node and display
/// mode 12.
/// </summary>
internal static class DefaultSettings24
{
    public static string DefaultTitle = StringTable.U9;

    public static string[] DefaultTags = new string[1] { StringTable.D9 };

    public static IResolver DefaultResolver = RuleSets.NodeRuleBK;

    public static INode DefaultStyle = PropertyDefaults.PropertyDefault089;

    public static DisplayMode2 DefaultSize = (DisplayMode2)12;
}
