/// <summary>
/// Mutable static fallback values: a name, a binding rule, a node and the Secondary mode.
/// </summary>
internal static class FallbackDefaults2
{
    public static string FallbackName = ResourceKeys.FallbackName;

    public static Binding FallbackRule = ColorDefaults.FallbackBinding;

    public static INode FallbackValue = Catalog.FallbackNode;

    public static ElementKind3 FallbackMode = ElementKind3.Secondary;
}
