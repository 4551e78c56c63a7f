/// <summary>
/// Four mutable static defaults taken from resource, color and catalog tables.
/// </summary>
internal static class DefaultValues3
{
	public static string DefaultFontName = ResourceKeys.d9;
	public static Binding DefaultBorders = ColorDefaults.G;
	public static INode DefaultColorScheme = Catalog.gA;
	public static ElementKind3 DefaultAlignment = (ElementKind3)8;
}
