/// <summary>
/// Read-only defaults: one name, two alternative names, a style, a null format and the kind NONE.
/// </summary>
internal static class DefaultOptions2
{
	public static readonly string DefaultName = ResourceKeys.Yh;

	public static readonly string[] DefaultNames = new string[]
	{
		ResourceKeys.Vh,
		ResourceKeys.Fh
	};

	public static readonly Binding DefaultStyle = ColorDefaults.fh;

	public static readonly INode DefaultFormat = null;

	public static readonly ElementKind3 DefaultKind = ElementKind3.NONE;
}
