/// <summary>
/// Four read-only static defaults, fixed at type initialization: a name key, a binding, a catalog
/// entry and empty flags.
/// </summary>
internal static class DefaultValues4
{
    public static readonly string DefaultName = ResourceKeys.DefaultNameKey;

    public static readonly Binding DefaultFormat = ColorDefaults.DefaultBinding;

    public static readonly INode DefaultStyle = Catalog.DefaultEntry;

    public static readonly ElementKind3 DefaultFlags = ElementKind3.None;
}
