/// <summary>
/// Fallback name, one alternative name, style, format and the kind NONE, held in assignable static
/// fields.
/// </summary>
internal static class FallbackOptions2
{
	public static string Name = ResourceKeys.I;

	public static string[] Names = new string[]
	{
		ResourceKeys.G
	};

	public static Binding Style = RuleBuilder.Z(ColorDefaults.w);

	public static INode Format = Catalog.p;

	public static ElementKind3 Kind = ElementKind3.NONE;
}
