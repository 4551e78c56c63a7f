/// <summary>
/// Static defaults: resource key, colour binding, catalog node, and mode 0.
/// </summary>
internal static class PropertyDefaultsB
{
	public static string Key = ResourceKeys.Z;

	public static Binding Category = ColorDefaults.YA;

	public static INode Kind = Catalog.I9;

	public static ElementKind3 Mode = (ElementKind3)0;
}
