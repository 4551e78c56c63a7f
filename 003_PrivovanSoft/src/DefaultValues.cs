/// <summary>
/// Shared defaults for a title key, converter, value and Simple kind, held in mutable static
/// fields.
/// </summary>
internal static class DefaultValues {
    public static string DefaultTitle = ResourceKeys.L9;
    public static Binding DefaultConverter = ColorDefaults.T;
    public static INode DefaultValue = Catalog.i9;
    public static ElementKind3 DefaultKind = ElementKind3.Simple;
}
