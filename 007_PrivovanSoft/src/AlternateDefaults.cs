/// <summary>
/// Static default label, one-item label array, style resolver, setting node and zero flag set, read
/// from shared tables and rule sets.
/// </summary>
internal static class AlternateDefaults
{
	public static string DefaultLabel = StringTable.AlternateName;

	public static string[] DefaultLabels = new string[1] { StringTable.AlternateLabel };

	public static IResolver DefaultStyleSet = QueryExtensions.AsGroup(RuleSets.NodeRuleBF);

	public static INode DefaultSetting = PropertyDefaults.PropertyDefault052;

	public static DisplayMode2 DefaultFlagSet = default(DisplayMode2);
}
