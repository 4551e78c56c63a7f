/// <summary>
/// Static defaults for a font name, a style binding, a format node and an alignment.
/// </summary>
internal static class Defaults3
{
	public static string DefaultFontName = ResourceKeys.Ah;

	public static Binding DefaultStyle = ColorDefaults.WA;

	public static INode DefaultFormat = Catalog.d9;

	public static ElementKind3 DefaultAlignment = default(ElementKind3);
}
