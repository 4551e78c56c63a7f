/// <summary>
/// Holds static defaults: a title and one alias from StringTable, a resolver from RuleSets, a
/// handler node and display mode 0, all reassignable because none is readonly.
/// </summary>
internal static class CommandDefaults
{
    public static string Title = StringTable.H9;

    public static string[] Aliases = new string[1] { StringTable.c9 };

    public static IResolver Scope = RuleSets.NodeRuleB;

    public static INode Handler = PropertyDefaults.PropertyDefault104;

    public static DisplayMode2 Mode = (DisplayMode2)0;
}
