/// <summary>
/// Holds fixed defaults: a name, two aliases, a resolver, a null value and the first display mode.
/// </summary>
internal static class ResourceDefaults
{
	public static readonly string DefaultName = StringTable.Wh;

	public static readonly string[] DefaultAliases = new string[] { StringTable.Vh, StringTable.Rh };

	public static readonly IResolver DefaultResolver = RuleSets.NodeRuleDA;

	public static readonly INode DefaultValue = null;

	public static readonly DisplayMode2 DefaultKind = (DisplayMode2)0;
}
