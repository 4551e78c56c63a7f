/// <summary>
/// Mutable static defaults: a marker string, a one-element tag-name array, a binding, a node and
/// flags, all reassignable by any caller.
/// </summary>
internal static class FallbackTagDefaults
{
    public static string TagMarker = ResourceKeys.N;

    public static string[] TagNames = new string[]
    {
        ResourceKeys.G
    };

    public static Binding ThemeMode = ColorDefaults.vh;

    public static INode ThemeNode = Catalog.C;

    public static ElementKind3 ThemeFlags = ElementKind3.Z;
}
