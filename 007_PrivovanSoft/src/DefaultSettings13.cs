/// <summary>
/// Groups the settings for one property: its name, three aliases, the RuleSets.ElementValueRule
/// resolver, a default INode value and the Animatable kind.
/// </summary>
internal static class DefaultSettings13
{
    public static string DefaultName = StringTable.DefaultPropertyName;
    public static string[] DefaultNames = new string[] { StringTable.DefaultAlias1, StringTable.DefaultAlias2, StringTable.DefaultAlias3 };
    public static IResolver DefaultMode = RuleSets.ElementValueRule;
    public static INode DefaultStyle = PropertyDefaults.PropertyDefault031;
    public static DisplayMode2 DefaultKind = DisplayMode2.Animatable;
}
