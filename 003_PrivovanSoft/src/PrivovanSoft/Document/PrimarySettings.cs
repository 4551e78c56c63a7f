/*
 * Static defaults for the primary entry: a name, one alias, a provider binding, a factory node and
 * the Extended level, all taken from other tables when the type initializes.
 */
namespace PrivovanSoft.Document
{
    internal static class PrimarySettings
    {
        public static string Name = ResourceKeys.PrimaryName;
        public static string[] Aliases = new string[] { ResourceKeys.PrimaryAlias };
        public static Binding Provider = ColorDefaults.PrimaryBinding;
        public static INode Factory = Catalog.PrimaryNode;
        public static ElementKind3 Level = ElementKind3.Extended;
    }
}
