/// <summary>
/// Read-only static defaults: a primary name, a two-entry name list, a resolver, a null source node
/// and the default display mode.
/// </summary>
internal static class StandardOptions
{
    public static readonly string PrimaryName = StringTable.sh;
    public static readonly string[] PrimaryNames = new string[] { StringTable.Vh, StringTable.Rh };
    public static readonly IResolver PrimaryFormat = RuleSets.NodeRuleDA;
    public static readonly INode PrimarySource = null;
    public static readonly DisplayMode2 PrimaryMode = default(DisplayMode2);
}
