/// <summary>
/// These fields are not readonly, so an assignment changes the default for every later reader.
/// </summary>
internal static class Defaults4
{
    public static string DefaultName = StringTable.BoxShadow;
    public static IResolver DefaultMode = RuleSets.OffsetRule;
    public static INode DefaultValue = PropertyDefaults.PropertyDefault177;
    public static DisplayMode2 DefaultLevel = DisplayMode2.Inherited;
}
