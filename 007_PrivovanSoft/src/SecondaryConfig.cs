/// <summary>
/// Settings shaped like PrimaryConfig's, except that the resolver combines two rules through
/// RuleSets.Sequence and the display mode is None.
/// </summary>
internal static class SecondaryConfig
{
    public static string Label = StringTable.SecondaryLabel;
    public static IResolver Handler = RuleSets.Sequence(new IResolver[] { RuleSets.NodeRuleCF, RuleSets.AnyValueMatcher });
    public static INode Source = PropertyDefaults.PropertyDefault015;
    public static DisplayMode2 Priority = DisplayMode2.None;
}
