/*
 * Static fallback values: a resource name key, a color binding, a catalog provider node and kind
 * 0.
 */
namespace PrivovanSoft.Document
{
    internal static class FallbackOptions
    {
        public static string FallbackName = ResourceKeys.bB;

        public static Binding FallbackStyle = ColorDefaults.LA;

        public static INode FallbackProvider = Catalog.x;

        public static ElementKind3 FallbackKind = (ElementKind3)0;
    }
}
