/*
 * Static defaults: a title key, one keyword, a Binding built from ColorDefaults.X, a fallback node
 * and a zero mode. The fields are not readonly and can be reassigned.
 */
namespace PrivovanSoft.Document;

internal static class ResourceDefaults2 {
    public static string Title = ResourceKeys.Jg;

    public static string[] Keywords = new[] {
        ResourceKeys.Kg
    };

    public static Binding Descriptor = RuleBuilder.Z(ColorDefaults.X);

    public static INode Fallback = Catalog.UA;

    public static ElementKind3 Mode = 0;
}
