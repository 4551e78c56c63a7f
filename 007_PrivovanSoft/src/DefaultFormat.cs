/// <summary>
/// Static holder for one format's settings: a name, a single alias, a parser, a handler and display
/// mode u.
/// </summary>
internal static class DefaultFormat {
    public static string Name = StringTable.oh;
    public static string[] Aliases = new string[] { StringTable.u9 };
    public static IResolver Parser = RuleSets.NodeRuleI;
    public static INode Handler = PropertyDefaults.PropertyDefault120;
    public static DisplayMode2 Mode = DisplayMode2.u;
}
