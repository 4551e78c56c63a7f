/// <summary>
/// Static defaults for the secondary entry: its name, a resolver rule, a format node and display
/// mode None.
/// </summary>
internal static class SecondaryDefaults2
{
    public static string SecondaryName = StringTable.y;

    public static IResolver SecondaryProvider = RuleSets.NodeRuleAX;

    public static INode SecondaryFormat = PropertyDefaults.PropertyDefault169;

    public static DisplayMode2 SecondaryMode = DisplayMode2.None;
}
