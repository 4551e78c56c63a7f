/// <summary>
/// Static alternate style settings: a name, one alias, a resolver grouped from
/// RuleSets.PaddingRule, a policy node and the default display mode.
/// </summary>
internal static class AlternateStyles
{
	public static string AltName = StringTable.Contents;

	public static string[] Aliases = new string[]
	{
		StringTable.RasterQuality
	};

	public static IResolver AltStyle = QueryExtensions.AsGroup(RuleSets.PaddingRule);

	public static INode AltPolicy = PropertyDefaults.PropertyDefault051;

	public static DisplayMode2 AltMode = DisplayMode2.Default;
}
