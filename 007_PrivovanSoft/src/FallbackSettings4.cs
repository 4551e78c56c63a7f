/// <summary>
/// Holds shared, writable fallback values: a label, a resolver, a handler node and a block display
/// level.
/// </summary>
internal static class FallbackSettings4 {
    public static string FallbackLabel = StringTable.FallbackLabelText;
    public static IResolver FallbackSource = RuleSets.ScaleRule;
    public static INode FallbackHandler = PropertyDefaults.PropertyDefault112;
    public static DisplayMode2 FallbackLevel = DisplayMode2.Block;
}
