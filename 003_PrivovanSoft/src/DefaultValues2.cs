/// <summary>
/// Shared static defaults, all public and writable, so reassigning one changes it for every reader.
/// </summary>
internal static class DefaultValues2
{
    public static string DefaultName = ResourceKeys.Zg;

    public static Binding DefaultPattern = ColorDefaults.T;

    public static INode DefaultResult = Catalog.J9;

    public static ElementKind3 DefaultKind = (ElementKind3)1;
}
