/// <summary>
/// Static, non-readonly fallback values: a label, three names, a filter binding, the catalog's
/// default provider and mode None.
/// </summary>
internal static class SecondaryDefaults2
{
	public static string PrimaryLabel = ResourceKeys.PrimaryLabel;

	public static string[] FallbackNames = new string[]
	{
		ResourceKeys.FallbackNameFirst,
		ResourceKeys.FallbackNameSecond,
		ResourceKeys.FallbackNameThird
	};

	public static Binding FallbackFilters = ColorDefaults.FallbackBinding;

	public static INode FallbackProvider = Catalog.DefaultEntry;

	public static ElementKind3 FallbackMode = ElementKind3.None;
}
