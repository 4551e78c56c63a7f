/*
 * Four public static defaults (a title, a resolver, a node and zero flags) set once in the static
 * constructor but left writable.
 */
#nullable disable

#nullable enable
internal static class DefaultSettings14
{
  public static string DefaultTitle;
  public static IResolver DefaultSource;
  public static INode DefaultMode;
  public static DisplayMode2 DefaultFlags;

  static DefaultSettings14()
  {
    DefaultSettings14.DefaultTitle = StringTable.zg;
    DefaultSettings14.DefaultSource = RuleSets.NodeRuleAA;
    DefaultSettings14.DefaultMode = PropertyDefaults.PropertyDefault180;
    DefaultSettings14.DefaultFlags = 0;
  }
}
