/*
 * Static defaults: a name key, one alias, a Binding built from ColorDefaults.aA, a fallback node
 * and a zero mode.
 */
namespace PrivovanSoft.Document;

internal static class StyleDefaults {
    public static string Name = ResourceKeys.m;

    public static string[] Aliases = new[] {
        ResourceKeys.b
    };

    public static Binding Schema = RuleBuilder.Z(ColorDefaults.aA);

    public static INode Fallback = Catalog.o;

    public static ElementKind3 Mode = 0;
}
