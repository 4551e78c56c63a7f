/// <summary>
/// Mutable static fallbacks: a language key, a one-element list of language keys, and three further
/// defaults.
/// </summary>
internal static class FallbackValues
{
	public static string DefaultLanguage = ResourceKeys.B;
	public static string[] SupportedLanguages = new string[]
	{
		ResourceKeys.L
	};
	public static Binding DefaultBorderStyle = ColorDefaults.Uh;
	public static INode DefaultDirection = Catalog.D9;
	public static ElementKind3 DefaultTextAlignment = (ElementKind3)0;
}
