/// <summary>
/// Holds read-only default title, brush, color and mode values taken from shared tables; none can
/// be reassigned.
/// </summary>
internal static class DefaultSettings25
{
	public static readonly string DefaultTitle = StringTable.rh;

	public static readonly IResolver DefaultBrush = RuleSets.NodeRuleCZ;

	public static readonly INode DefaultColor = PropertyDefaults.PropertyDefault127;

	public static readonly DisplayMode2 DefaultMode = default(DisplayMode2);
}
