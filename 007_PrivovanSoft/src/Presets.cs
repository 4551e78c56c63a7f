/// <summary>
/// Static preset values taken from StringTable and PropertyDefaults: a title, one alias, a
/// three-way match resolver, no handler, a fixed display mode and three tags.
/// </summary>
internal static class Presets
{
    public static string Title = StringTable.CA;

    public static string[] Aliases = new[] { StringTable.xA };

    public static IResolver Options = RuleSets.ThreeWayMatch(PropertyDefaults.PropertyDefault034, PropertyDefaults.PropertyDefault038, PropertyDefaults.PropertyDefault042);

    public static INode Handler = null;

    public static DisplayMode2 Mode = (DisplayMode2)24;

    public static string[] Tags = new string[3]
    {
        StringTable.pA,
        StringTable.MA,
        StringTable.UA
    };
}
