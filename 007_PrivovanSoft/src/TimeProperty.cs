/// <summary>
/// An inherited property holding a time value.
/// </summary>
internal static class TimeProperty
{
	public static string Label = StringTable.Name187;

	public static IResolver Resolver = RuleSets.TimeRule;

	public static INode Fallback = PropertyDefaults.PropertyDefault188;

	public static DisplayMode2 Flags = DisplayMode2.Inherited;
}
