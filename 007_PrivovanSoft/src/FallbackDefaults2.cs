/// <summary>
/// Read-only static fallbacks: a name, a provider rule, a codec node and the Default display mode,
/// each fixed once when the class initializes.
/// </summary>
internal static class FallbackDefaults2
{
    public static readonly string DefaultName = StringTable.hh;
    public static readonly IResolver DefaultProvider = RuleSets.NodeRuleCZ;
    public static readonly INode DefaultCodec = PropertyDefaults.PropertyDefault126;
    public static readonly DisplayMode2 DefaultMode = DisplayMode2.Default;
}
