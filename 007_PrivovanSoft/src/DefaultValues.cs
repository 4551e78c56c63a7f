/// <summary>
/// Static defaults pairing a label string, a resolver, a handler node and the Animatable display
/// mode.
/// </summary>
internal static class DefaultValues
{
	public static string Label = StringTable.PropertyName1;
	public static IResolver Identifier = RuleSets.NodeRuleBE;
	public static INode Handler = PropertyDefaults.PropertyDefault183;
	public static DisplayMode2 Mode = DisplayMode2.Animatable;
}
