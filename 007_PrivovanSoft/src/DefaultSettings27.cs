/// <summary>
/// Groups a name, a one-item alias array, a parser rule, a default result node and a display mode
/// as mutable static fields taken from shared tables.
/// </summary>
internal static class DefaultSettings27
{
	public static string DefaultName = StringTable.SettingName27;

	public static string[] DefaultAliases = new string[]
	{
		StringTable.SettingAlias27
	};

	public static IResolver DefaultParser = RuleSets.ElementValueRule;

	public static INode DefaultResult = PropertyDefaults.PropertyDefault045;

	public static DisplayMode2 DefaultMode = DisplayMode2.Animatable;
}
