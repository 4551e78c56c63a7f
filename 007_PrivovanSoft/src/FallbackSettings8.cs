/// <summary>
/// Holds four reassignable static fallbacks: a name, a layout resolver, a filter node and a display
/// mode.
/// </summary>
internal static class FallbackSettings8
{

	
	public static string FallbackName = StringTable.f9;

	
	public static IResolver FallbackLayout = RuleSets.NodeRuleAM;

	
	public static INode FallbackFilter = PropertyDefaults.PropertyDefault149;

	
	public static DisplayMode2 FallbackDepth = (DisplayMode2)1;
}
