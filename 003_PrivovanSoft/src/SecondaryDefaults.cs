/// <summary>
/// Holds a name, one alias, category, format and element kind 8 as reassignable static fields.
/// </summary>
internal static class SecondaryDefaults
{
	public static string Name = ResourceKeys.i;
	public static string[] Aliases = new string[1] { ResourceKeys.r };
	public static Binding Category = ColorDefaults.Nh;
	public static INode Format = Catalog.k9;
	public static ElementKind3 Kind = (ElementKind3)8;
}
