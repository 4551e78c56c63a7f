/// <summary>
/// Mutable static defaults of a label, a binding, a node and flags, reassignable by any caller.
/// </summary>
internal static class SharedDefaults
{
    public static string DefaultLabel = ResourceKeys.Yg;

    public static Binding DefaultMode = ColorDefaults.Zh;

    public static INode DefaultNode = Catalog.K9;

    public static ElementKind3 DefaultFlags = ElementKind3.lmk;
}
