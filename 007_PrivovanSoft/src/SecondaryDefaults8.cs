/// <summary>
/// Static, writable defaults: a caption, a resolver sequencing NodeRuleBT (bounded by WithLimits to
/// 1 and 65535) with AnyValueMatcher, a key and display mode Animatable.
/// </summary>
internal static class SecondaryDefaults8
{
    // Fields
    public static string Caption = StringTable.SecondaryName;
    public static IResolver Spec = RuleSets.Sequence(new IResolver[] { QueryExtensions.WithLimits(RuleSets.NodeRuleBT, 1, 65535, (string)null), RuleSets.AnyValueMatcher });
    public static INode Key = PropertyDefaults.PropertyDefault136;
    public static DisplayMode2 Kind = DisplayMode2.Animatable;
}
