/// <summary>
/// Static fallback values, all reassignable: a name, a resolver, a node and display level 0.
/// </summary>
internal static class FallbackSettings2
{
    public static string FallbackName = StringTable.f;

    public static IResolver FallbackStyle = RuleSets.NodeRuleCL;

    public static INode FallbackMode = PropertyDefaults.PropertyDefault161;

    public static DisplayMode2 FallbackLevel = (DisplayMode2)0;
}
