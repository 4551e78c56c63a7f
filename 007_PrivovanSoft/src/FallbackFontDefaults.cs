/// <summary>
/// Static default values kept in public mutable fields: a name, one alias, a style resolver, a font
/// node and charset 0.
/// </summary>
internal static class FallbackFontDefaults {
	public static string Name = StringTable.l;

	public static string[] Aliases = new string[1] { StringTable.L };

	public static IResolver Style = RuleSets.NodeRuleBQ;

	public static INode Font = PropertyDefaults.PropertyDefault164;

	public static DisplayMode2 Charset = (DisplayMode2)0;
}
