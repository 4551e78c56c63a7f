/// <summary>
/// Static defaults shared across the program; each field starts from another type's Default value,
/// or ElementKind3.None for the mode.
/// </summary>
internal static class Defaults
{
	public static string DefaultName = ResourceKeys.Default;
	public static Binding DefaultFont = ColorDefaults.Default;
	public static INode DefaultSource = Catalog.Default;
	public static ElementKind3 DefaultMode = ElementKind3.None;
}
