/// <summary>
/// Static holder for one format's settings: a name, a single alias, a parser, a handler and display
/// mode M. Every field is public and can be reassigned.
/// </summary>
internal static class AlternateFormat {
    public static string Name = StringTable.i;
    public static string[] Aliases = new string[] { StringTable.r };
    public static IResolver Parser = RuleSets.NodeRuleCB;
    public static INode Handler = PropertyDefaults.PropertyDefault168;
    public static DisplayMode2 Mode = DisplayMode2.M;
}
