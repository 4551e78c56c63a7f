/// <summary>
/// Static settings: a name, one alias, a resolver grouped from a rule set through AsGroup, a
/// default node and the Animatable kind.
/// </summary>
internal static class FallbackSet
{
	public static string Name = StringTable.PropertyName4;
	public static string[] Aliases = new string[] { StringTable.PropertyName5 };
	public static IResolver Source = QueryExtensions.AsGroup(RuleSets.ValueRuleB);
	public static INode Default = PropertyDefaults.PropertyDefault008;
	public static DisplayMode2 Kind = DisplayMode2.Animatable;
}
