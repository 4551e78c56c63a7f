/// <summary>
/// Holds mutable shared defaults: a label, one tag, a rule set wrapped as a group, an options node
/// and the NoError display mode.
/// </summary>
internal static class FallbackDefaults6 {
    public static string DefaultLabel = StringTable.O;

    public static string[] Tags = new string[1] {
    StringTable.b
  };

    public static IResolver DefaultTheme = QueryExtensions.AsGroup(RuleSets.NodeRuleBR);

    public static INode Options = PropertyDefaults.PropertyDefault050;

    public static DisplayMode2 Level = DisplayMode2.NoError;
}
