/*
 * Static defaults for the secondary entry: a name, three aliases, a provider binding, a factory
 * node and the None level. Like the primary entry's defaults, they are mutable statics filled from
 * other tables when the type initializes.
 */
namespace PrivovanSoft.Document
{
    internal static class SecondarySettings
    {
        public static string Name = ResourceKeys.SecondaryName;
        public static string[] Aliases = new string[] { ResourceKeys.SecondaryAlias, ResourceKeys.SecondaryAlternateAlias, ResourceKeys.SecondaryShortAlias };
        public static Binding Provider = ColorDefaults.SecondaryBinding;
        public static INode Factory = Catalog.SecondaryNode;
        public static ElementKind3 Level = ElementKind3.None;
    }
}
