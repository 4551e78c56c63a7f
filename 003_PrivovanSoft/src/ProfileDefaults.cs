/// <summary>
/// Holds a name, one alias, category, format and element kind 1 as reassignable static fields.
/// </summary>
internal static class ProfileDefaults
{
	public static string Name = ResourceKeys.oh;
	public static string[] Aliases = new string[1] { ResourceKeys.u9 };
	public static Binding Category = ColorDefaults.a;
	public static INode Format = Catalog.dh;
	public static ElementKind3 Kind = (ElementKind3)1;
}
