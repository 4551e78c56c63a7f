/// <summary>
/// Two static holders of default values: a label or title, a resolver, a font node and a display
/// mode, with DefaultConfig3 adding one alias and wrapping its resolver through AsGroup. All fields
/// are public and writable.
/// </summary>
internal static class DefaultSettings6
{
	public static string Label = StringTable.Entry126;
	public static IResolver Icon = RuleSets.NodeRuleBK;
	public static INode Font = PropertyDefaults.PropertyDefault185;
	public static DisplayMode2 Alignment = DisplayMode2.Block;
}

internal static class DefaultConfig3
{
	public static string Title = StringTable.Entry026;
	public static string[] Aliases = new string[] { StringTable.Entry024 };
	public static IResolver Image = QueryExtensions.AsGroup(RuleSets.NodeRuleD);
	public static INode Font = PropertyDefaults.PropertyDefault005;
	public static DisplayMode2 Alignment = DisplayMode2.None;
}
