/*
 * Shared starting values for a font element: a resource name, a style binding, a format node and
 * default ElementKind3 options.
 */
namespace PrivovanSoft.Document;

internal static class FontDefaults
{
    public static string Name = ResourceKeys.DefaultFont;

    public static Binding Style = ColorDefaults.FontBinding;

    public static INode Format = Catalog.FontFormat;

    public static ElementKind3 Options = default(ElementKind3);
}
