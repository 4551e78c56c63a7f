/// <summary>
/// Static name, resolver, source node and Inherited display level, all assigned at type
/// initialization.
/// </summary>
internal static class AltDefaultTable {
    public static string Name = StringTable.i9;
    public static IResolver Provider = RuleSets.TransformRule;
    public static INode Source = PropertyDefaults.PropertyDefault134;
    public static DisplayMode2 Level = DisplayMode2.Inherited;
}
