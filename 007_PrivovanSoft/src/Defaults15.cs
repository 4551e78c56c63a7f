/*
 * Shared default values copied from other static tables at type initialization. The fields are not
 * readonly, so any assignment changes them for every reader.
 */
#pragma warning disable 1591

internal static class Defaults15
{
    public static string DefaultName = StringTable.Jg;

    public static string[] DefaultNames = new string[] { StringTable.Kg };

    public static IResolver DefaultFilter = QueryExtensions.AsGroup(RuleSets.PaddingRule);

    public static INode DefaultValue = PropertyDefaults.PropertyDefault057;

    public static DisplayMode2 DefaultMode = default(DisplayMode2);
}
