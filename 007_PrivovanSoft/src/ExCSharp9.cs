/// <summary>
/// Static defaults for two setting groups: a name or title, a brush resolver, a font node and an
/// alignment, with the second group adding three aliases. The fields are mutable, so an assignment
/// changes what later readers see.
/// </summary>
internal static class PrimaryDefaults6
{
	public static string Name = StringTable.A9;

	public static IResolver Brush = RuleSets.NodeRuleAB;

	public static INode Font = PropertyDefaults.PropertyDefault102;

	public static DisplayMode2 Alignment = DisplayMode2.kws;
}
internal static class SecondaryDefaults10
{
	public static string Title = StringTable.OA;

	public static string[] Aliases = new string[3]
	{
		StringTable.xA,
		StringTable.ZA,
		StringTable.dA
	};

	public static IResolver Brush = RuleSets.ElementValueRule;

	public static INode Font = PropertyDefaults.PropertyDefault032;

	public static DisplayMode2 Alignment = DisplayMode2.kwe;
}
