/// <summary>
/// Holds a static name, one alias, a binding, a root node and a category value.
/// </summary>
internal static class DefaultSettings2
{
	public static string Name = ResourceKeys.C9;

	public static string[] Aliases = new string[1] { ResourceKeys.D9 };

	public static Binding Provider = ColorDefaults.Zh;

	public static INode Root = Catalog.jA;

	public static ElementKind3 Category = ElementKind3.t;
}
