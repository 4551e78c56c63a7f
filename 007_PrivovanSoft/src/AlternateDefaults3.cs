/// <summary>
/// Writable static defaults pairing a StringTable label, a RuleSets resolver, a PropertyDefaults
/// node and display mode 8.
/// </summary>
internal static class AlternateDefaults3
{
	public static string Label = StringTable.Ug;

	public static IResolver Grammar = RuleSets.NodeRuleAP;

	public static INode Token = PropertyDefaults.PropertyDefault143;

	public static DisplayMode2 Precedence = (DisplayMode2)8;
}
