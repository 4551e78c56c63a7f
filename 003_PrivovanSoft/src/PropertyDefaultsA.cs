/// <summary>
/// Static defaults: resource key, colour binding, catalog node, and mode 9.
/// </summary>
internal static class PropertyDefaultsA
{
	public static string Key = ResourceKeys.dh;

	public static Binding Category = ColorDefaults.HA;

	public static INode Kind = Catalog.A;

	public static ElementKind3 Mode = (ElementKind3)9;
}
