/// <summary>
/// Static defaults: a caption, a one-item alias array, a style binding, a format node and an
/// alignment.
/// </summary>
internal static class AlternateDefaults
{
	public static string Caption = ResourceKeys.v;

	public static string[] Aliases = new string[1] { ResourceKeys.G };

	public static Binding Style = RuleBuilder.Z(ColorDefaults.qh);

	public static INode Format = Catalog.e;

	public static ElementKind3 Alignment = (ElementKind3)8;
}
