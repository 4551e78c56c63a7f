/// <summary>
/// Holds static settings: a title, one alias, a scope built by ThreeWayMatch from three property
/// defaults, a null handler, display mode 24 and three shortcut strings.
/// </summary>
internal static class CommandOverrides
{
    public static string Title = StringTable.ZA;

    public static string[] Aliases = new string[1] { StringTable.xA };

    public static IResolver Scope = RuleSets.ThreeWayMatch(PropertyDefaults.PropertyDefault032, PropertyDefaults.PropertyDefault036, PropertyDefaults.PropertyDefault040);

    public static INode Handler = null;

    public static DisplayMode2 Mode = (DisplayMode2)24;

    public static string[] Shortcuts = new string[3]
    {
        StringTable.OA,
        StringTable.eA,
        StringTable.bA
    };
}
