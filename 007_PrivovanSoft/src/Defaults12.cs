/// <summary>
/// Holds four public static defaults: a name, a rule, a result node and a display mode. None of
/// them is readonly.
/// </summary>
internal static class Defaults12
{
    public static string DefaultName = StringTable.Zg;

    public static IResolver DefaultRule = RuleSets.TimeRule;

    public static INode DefaultResult = PropertyDefaults.PropertyDefault186;

    public static DisplayMode2 DefaultMode = (DisplayMode2)1;
}
