/// <summary>
/// Holds a label, a filter binding, a null provider, Collection mode and three names as static
/// fields that are not readonly.
/// </summary>
internal static class ParserDefaults2
{
	public static string DefaultLabel = ResourceKeys.DefaultLabel;

	/// <summary>
	/// Combine runs twice, first over the three rules and then over that single result.
	/// </summary>
	public static Binding DefaultFilters = ColorDefaults.Combine(ColorDefaults.Combine(new Binding[]
	{
		RuleBuilder.Create(ColorDefaults.FirstDefault, Catalog.FirstEntry),
		RuleBuilder.Create(ColorDefaults.SecondDefault, Catalog.SecondEntry),
		RuleBuilder.Create(ColorDefaults.ThirdDefault, Catalog.ThirdEntry)
	}));

	public static INode DefaultProvider = null;

	public static ElementKind3 DefaultMode = ElementKind3.Collection;

	public static string[] DefaultNames = new string[]
	{
		ResourceKeys.DefaultNameFirst,
		ResourceKeys.DefaultNameSecond,
		ResourceKeys.DefaultNameThird
	};
}
