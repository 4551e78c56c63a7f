/// <summary>
/// Static settings with a name, one alias, a binding built by ColorDefaults.u, no root node, a
/// category and four tag keys.
/// </summary>
internal static class FallbackSettings
{
	public static string Name = ResourceKeys.J;

	public static string[] Aliases = new string[1] { ResourceKeys.xA };

	public static Binding Provider = ColorDefaults.u(ColorDefaults.mh);

	public static INode Root = null;

	public static ElementKind3 Category = ElementKind3.bd;

	public static string[] Tags = new string[4]
	{
		ResourceKeys.yA,
		ResourceKeys.bA,
		ResourceKeys.DA,
		ResourceKeys.UA
	};
}
