/// <summary>
/// Holds mutable static defaults: a family string, a single-entry fallback family array, a binding,
/// a provider and element kind 8.
/// </summary>
internal static class FontDefaults3
{
    public static string DefaultFamily = ResourceKeys.KA;
    public static readonly string[] FallbackFamilies = new string[] { ResourceKeys.JA };
    public static Binding DefaultLanguage = ColorDefaults.yh;
    public static INode DefaultProvider = Catalog.Gh;
    public static ElementKind3 DefaultWeight = (ElementKind3)8;
}
