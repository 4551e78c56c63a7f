/// <summary>
/// Static defaults: name y9, one alias D9, resolver NodeRuleBK, formatter PropertyDefault086, and a
/// display mode that is both unitless and animatable.
/// </summary>
internal static class DefaultOptions5
{
    public static string DefaultName = StringTable.y9;
    public static string[] DefaultAliases = new[] { StringTable.D9 };
    public static IResolver DefaultHandler = RuleSets.NodeRuleBK;
    public static INode DefaultFormatter = PropertyDefaults.PropertyDefault086;
    public static DisplayMode2 DefaultMode = DisplayMode2.Unitless | DisplayMode2.Animatable;
}
