/// <summary>
/// Static defaults: a name, a resolver that intersects a keyword-pair rule with a keyed flag rule
/// set to true, a style node, and zero flags.
/// </summary>
internal static class StandardDefaults
{
	public static readonly string DefaultName = StringTable.StandardName;

	public static readonly IResolver DefaultTable = RuleSets.Intersection(new IResolver[2]
	{
		RuleSets.BoolPair(EasingNames.PrimaryKeyword, EasingNames.SecondaryKeyword),
		RuleSets.KeyedValue(EasingNames.FlagKeyword, true)
	});

	public static readonly INode DefaultStyle = PropertyDefaults.PropertyDefault128;

	public static readonly DisplayMode2 DefaultFlags = default(DisplayMode2);
}
