/// <summary>
/// Mutable static font defaults (a name, a one-entry fallback list, a binding, a node and Start
/// alignment) taken from shared tables when the type initializes.
/// </summary>
internal static class DefaultFontSettings
{
	public static string DefaultFontName = ResourceKeys.FontName;

	public static string[] FallbackFonts = new string[1]
	{
		ResourceKeys.FallbackFontName
	};

	public static Binding DefaultRule = ColorDefaults.DefaultBinding;

	public static INode DefaultStyle = Catalog.DefaultEntry;

	public static ElementKind3 DefaultAlignment = ElementKind3.Start;
}
