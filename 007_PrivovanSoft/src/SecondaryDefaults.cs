/// <summary>
/// Static defaults: a name, resolver, style node and display level 0.
/// </summary>
internal static class SecondaryDefaults
{
    public static string Name = StringTable.DB;
    public static IResolver Mode = RuleSets.IntRuleD;
    public static INode Style = PropertyDefaults.PropertyDefault016;
    public static DisplayMode2 Level = (DisplayMode2)0;
}
