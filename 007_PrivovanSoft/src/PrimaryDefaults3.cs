/// <summary>
/// Holds the primary default name, alias array, resolver, source node and Inline display mode as
/// reassignable static fields.
/// </summary>
internal static class PrimaryDefaults3
{
    public static string DefaultName = StringTable.Z9;
    public static string[] DefaultAliases = new string[] { StringTable.u9 }; public static IResolver DefaultHandler = RuleSets.NodeRuleJ; public static INode DefaultSource = PropertyDefaults.PropertyDefault119; public static DisplayMode2 DefaultKind = DisplayMode2.Inline;
}
