/// <summary>
/// Four public, assignable static defaults, each taken from another type's default member or
/// default(ElementKind3).
/// </summary>
internal static class FontDefaults2
{
    public static string FontName = ResourceKeys.DefaultFontName;
    public static Binding Style = ColorDefaults.DefaultBinding;
    public static INode Format = Catalog.Default;
    public static ElementKind3 Alignment = default(ElementKind3);
}
