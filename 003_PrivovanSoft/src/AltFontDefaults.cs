/// <summary>
/// Holds four mutable static defaults: a family string, a binding, a node provider and element kind
/// 1.
/// </summary>
internal static class AltFontDefaults
{
    public static string AltFamily = ResourceKeys.f9;
    public static Binding AltLanguage = ColorDefaults.GA;
    public static INode AltProvider = Catalog.fh;
    public static ElementKind3 AltWeight = (ElementKind3)1;
}
