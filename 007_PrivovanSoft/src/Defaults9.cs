/// <summary>
/// Static defaults for a name, a name list, a resolver, an expression node and a display kind, each
/// taken from shared tables.
/// </summary>
internal static class Defaults9
{
    public static string DefaultName = StringTable.th;
    public static string[] DefaultNames = new string[] { StringTable.Ch };
    public static IResolver DefaultMode = RuleSets.HeightRuleA;
    public static INode DefaultExpression = PropertyDefaults.PropertyDefault063;
    public static DisplayMode2 DefaultKind = DisplayMode2.None;
}
