/// <summary>
/// Provides four shared default values as mutable static fields, set when the class initializes and
/// replaceable by any caller.
/// </summary>
internal static class Defaults8
{
	public static string DefaultLabel = StringTable.Gg;

	public static IResolver DefaultOptions = RuleSets.BoolPair(EasingNames.jg, EasingNames.ig);

	public static INode DefaultItem = PropertyDefaults.PropertyDefault137;

	public static DisplayMode2 DefaultMode = default(DisplayMode2);
}
