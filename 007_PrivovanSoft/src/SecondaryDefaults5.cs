/// <summary>
/// Holds four public, writable static defaults copied from other classes when this class
/// initializes; any code can later replace them.
/// </summary>
internal static class SecondaryDefaults5
{
    public static string SecondaryName = StringTable.kg;
    public static IResolver SecondaryFilter = RuleSets.NodeRuleX;
    public static INode SecondaryAlias = PropertyDefaults.PropertyDefault114;
    /// <summary>
    /// The type's default value: null for a reference type, zero-filled for a value type.
    /// </summary>
    public static DisplayMode2 SecondaryFlags = default(DisplayMode2);
}
