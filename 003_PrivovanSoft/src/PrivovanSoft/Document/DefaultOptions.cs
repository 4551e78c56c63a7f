/*
 * Static defaults: a resource name key, a color binding, a catalog fallback node and mode value 8.
 */
namespace PrivovanSoft.Document
{
    internal static class DefaultOptions
    {
        public static string DefaultName = ResourceKeys.Pg;

        public static Binding DefaultStyle = ColorDefaults.g;

        public static INode DefaultFallback = Catalog.rh;

        public static ElementKind3 DefaultMode = (ElementKind3)8;
    }
}
