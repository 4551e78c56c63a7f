/// <summary>
/// Static preset that pairs a name, resolver rule, default node and display mode AG.
/// </summary>
internal static class PresetStyleB
{
  public static string Name = StringTable.Z;
  public static IResolver Rule = RuleSets.NodeRuleAW;
  public static INode DefaultValue = PropertyDefaults.PropertyDefault171;
  public static DisplayMode2 Mode = DisplayMode2.AG;
}
