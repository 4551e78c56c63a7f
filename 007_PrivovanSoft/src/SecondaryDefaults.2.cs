/// <summary>
/// Mutable, process-wide secondary defaults: a name, a resolver, a node and the Inline display
/// level.
/// </summary>
internal static class SecondaryDefaults
{
  public static string SecondaryName = StringTable.MB;
  public static IResolver SecondaryKind = RuleSets.NodeRuleBB;
  public static INode SecondaryMode = PropertyDefaults.PropertyDefault014;
  public static DisplayMode2 SecondaryLevel = DisplayMode2.Inline;
}
