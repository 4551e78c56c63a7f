/// <summary>
/// Static preset that pairs a name, resolver rule, default node and display mode J2.
/// </summary>
internal static class PresetStyleA
{
  public static string Name = StringTable.dh;
  public static IResolver Rule = RuleSets.NodeRuleAG;
  public static INode DefaultValue = PropertyDefaults.PropertyDefault024;
  public static DisplayMode2 Mode = DisplayMode2.J2;
}
