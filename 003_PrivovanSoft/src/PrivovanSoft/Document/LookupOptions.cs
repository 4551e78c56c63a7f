namespace PrivovanSoft.Document
{
    internal static class LookupOptions
    {
        public static string Key = ResourceKeys.D;

        public static string[] Aliases = new string[]
        {
            ResourceKeys.b
        };

        /// <summary>
        /// The codec is built from the color default rather than used as it is.
        /// </summary>
        public static Binding Codec = RuleBuilder.Z(ColorDefaults.X);

        public static INode Resolver = Catalog.l;

        public static ElementKind3 Level = (ElementKind3)0;
    }
}
