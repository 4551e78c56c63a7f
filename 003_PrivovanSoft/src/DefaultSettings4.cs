/// <summary>
/// Mutable static defaults: a name, a one-entry alias list, a binding rule, a default node and the
/// Primary mode.
/// </summary>
internal static class DefaultSettings4
{
    public static string DefaultName = ResourceKeys.DefaultName;

    public static string[] Aliases = new string[]
    {
        ResourceKeys.DefaultAlias
    };

    public static Binding DefaultRule = ColorDefaults.DefaultBinding;

    public static INode DefaultValue = Catalog.DefaultNode;

    public static ElementKind3 DefaultMode = ElementKind3.Primary;
}
