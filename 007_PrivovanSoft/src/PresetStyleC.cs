/// <summary>
/// Static preset that pairs a name, resolver rule, default node and display mode AG.
/// </summary>
internal static class PresetStyleC
{
  public static string Name = StringTable.Ng;
  public static IResolver Rule = RuleSets.NodeRuleZ;
  public static INode DefaultValue = PropertyDefaults.PropertyDefault111;
  public static DisplayMode2 Mode = DisplayMode2.AG;
}
