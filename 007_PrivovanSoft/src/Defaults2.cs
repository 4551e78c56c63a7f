/// <summary>
/// Static defaults: a name, a cA resolver built with 0, a lookup node and the default display mode.
/// </summary>
internal static class Defaults2
{
    public static string DefaultName = StringTable.VA;
    public static IResolver DefaultResolver = new cA(0);
    public static INode DefaultLookup = PropertyDefaults.PropertyDefault157;
    public static DisplayMode2 DefaultMode = default;
}
