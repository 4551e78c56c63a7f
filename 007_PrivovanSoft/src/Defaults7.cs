/// <summary>
/// Static defaults: one label, a single name, RuleSets.NodeRuleCB as resolver, a default value and
/// longhand display.
/// </summary>
internal static class Defaults7
{
	public static string DefaultLabel = StringTable.h;

	public static string[] DefaultNames = new string[1]
	{
		StringTable.r
	};

	public static IResolver DefaultResolver = RuleSets.NodeRuleCB;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault168;

	public static DisplayMode2 DefaultMode = DisplayMode2.Longhand;
}
