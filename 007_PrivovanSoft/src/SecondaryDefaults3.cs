/// <summary>
/// Holds the alternate name, alias array, resolver, source node and Table display mode as
/// reassignable static fields.
/// </summary>
internal static class SecondaryDefaults3
{
    public static string AlternateName = StringTable.W;
    public static string[] AlternateAliases = new string[] { StringTable.r }; public static IResolver AlternateHandler = RuleSets.NodeRuleCB; public static INode AlternateSource = PropertyDefaults.PropertyDefault168; public static DisplayMode2 AlternateKind = DisplayMode2.Table;
}
