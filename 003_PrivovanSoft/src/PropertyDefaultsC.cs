/// <summary>
/// Static defaults: resource key, colour binding, catalog node, and mode 0.
/// </summary>
internal static class PropertyDefaultsC
{
	public static string Key = ResourceKeys.Ng;

	public static Binding Category = ColorDefaults.pA;

	public static INode Kind = Catalog.Dh;

	public static ElementKind3 Mode = (ElementKind3)0;
}
