/*
 * Public static fallback values (a title, a name list, a resolver, a node and zero flags) assigned
 * in the static constructor.
 */
#nullable disable

#nullable enable
internal static class FallbackSettings5
{
  public static string FallbackTitle;
  public static string[] FallbackNames;
  public static IResolver FallbackSource;
  public static INode FallbackMode;
  public static DisplayMode2 FallbackFlags;

  static FallbackSettings5()
  {
    FallbackSettings5.FallbackTitle = StringTable.z;
    // A fresh one-element array, but the public field lets callers replace it or change its item.
    FallbackSettings5.FallbackNames = new string[1]{ StringTable.L };
    FallbackSettings5.FallbackSource = RuleSets.NodeRuleBZ;
    FallbackSettings5.FallbackMode = PropertyDefaults.PropertyDefault162;
    FallbackSettings5.FallbackFlags = 0;
  }
}
