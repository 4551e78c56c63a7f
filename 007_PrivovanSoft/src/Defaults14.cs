/// <summary>
/// Writable static defaults pairing a StringTable label, a RuleSets resolver, a PropertyDefaults
/// node and display mode 1.
/// </summary>
internal static class Defaults14
{
	public static string Label = StringTable.zA;

	public static IResolver Grammar = RuleSets.NodeRuleCJ;

	public static INode Token = PropertyDefaults.PropertyDefault061;

	public static DisplayMode2 Precedence = (DisplayMode2)1;
}
