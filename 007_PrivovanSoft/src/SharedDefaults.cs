/// <summary>
/// Default key, parser, initial value and precedence (layout plus paint) for one property, taken
/// from shared tables.
/// </summary>
internal static class SharedDefaults
{
	public static string DefaultKey = StringTable.Cg;

	public static IResolver DefaultParser = RuleSets.NodeRuleBX;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault146;

	public static DisplayMode2 DefaultPrecedence = DisplayMode2.Layout | DisplayMode2.Paint;
}
