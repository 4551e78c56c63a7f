/// <summary>
/// Holds a default name, two aliases, a rule set, a null fallback node and the NoError display mode
/// as shared read-only values.
/// </summary>
internal static class DefaultKeys {
    public static readonly string DefaultName = StringTable.wh;

    public static readonly string[] Aliases = new string[2]{
    StringTable.Vh,
    StringTable.Fh
  };

    public static readonly IResolver DefaultStyle = RuleSets.NodeRuleDA;

    public static readonly INode Fallback = null;

    public static readonly DisplayMode2 Mode = DisplayMode2.NoError;
}
