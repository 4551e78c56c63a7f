/// <summary>
/// Static defaults: a title and one alias from the string table, a time rule resolver, a property
/// default handler and extended display mode.
/// </summary>
internal static class DefaultSettings26
{
    public static string Title = StringTable.InputData;
    public static string[] Aliases = new string[]	{ StringTable.InputDataAlias };
    public static IResolver Provider = RuleSets.TimeRule;
    public static INode Handler = PropertyDefaults.PropertyDefault047;
    public static DisplayMode2 Mode = DisplayMode2.Extended;
}
