/// <summary>
/// Static defaults: a font string, a converter, a null options value, alignment kind 16 and four
/// names. The nested converter parses text through a provider from WA.u(StyleSource.Zh) and maps
/// between a CR value and an array of its four parts.
/// </summary>
internal static class DefaultStyles
{
    public static string DefaultFont = StyleStrings.D9;
    public static StyleProvider DefaultConverter = new DefaultStyles.StyleConverter();
    public static IKey DefaultOptions = null;
    public static StyleKind DefaultAlignment = (StyleKind)16;
    public static string[] DefaultNames = new string[]
    {
        StyleStrings.U9,
        StyleStrings.C9,
        StyleStrings.b9,
        StyleStrings.y9
    };
    sealed class StyleConverter : IArrayConverter, StyleProvider
    {
        public StyleConverter()
        {
        }
        static readonly StyleProvider inner = WA.u(StyleSource.Zh);
        public IKey Parse(CharReader reader)
        {
            return DefaultStyles.StyleConverter.inner.Parse(reader);
        }
        /// <summary>
        /// This reads indexes 0 to 3, so the array needs at least four entries and any extra
        /// entries are ignored. A null among the first four yields null instead of a CR.
        /// </summary>
        public IKey FromArray(IKey[] values)
        {
            IKey k = values[0];
            IKey k2 = values[1];
            IKey k3 = values[2];
            IKey k4 = values[3];
            if (k != null && k2 != null && k3 != null && k4 != null)
                return new CR(new IKey[]
                {
                    k,
                    k2,
                    k3,
                    k4
                });
            return null;
        }
        /// <summary>
        /// Inverse of FromArray: it returns the four parts in the order FromArray takes them, or
        /// null when the value is not a CR.
        /// </summary>
        public IKey[] ToArray(IKey value)
        {
            CR cr = value as CR;
            if (cr != null)
                return new IKey[]
                {
                    cr.Z(),
                    cr.u(),
                    cr.C(),
                    cr.y()
                };
            return null;
        }
    }
}
