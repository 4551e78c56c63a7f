/// <summary>
/// Read-only static settings: a name, one alias, a resolver, a default node and the None display
/// kind.
/// </summary>
internal static class ResourceSet
{
	public static readonly string Name = StringTable.PropertyName2;
	public static readonly string[] Aliases = new string[] { StringTable.PropertyName3 };
	public static readonly IResolver Source = RuleSets.NodeRuleCY;
	public static readonly INode Default = PropertyDefaults.PropertyDefault124;
	public static readonly DisplayMode2 Kind = DisplayMode2.None;
}
