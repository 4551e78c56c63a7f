/// <summary>
/// Public, assignable static defaults: a name, a single alias, a bound family, a null fallback, the
/// Special weight and four substitutes. Every reader shares the same array instances.
/// </summary>
internal static class ResourceDefaults4
{
    public static string Name = ResourceKeys.DefaultName;
    public static string[] Aliases = new string[] { ResourceKeys.DefaultAlias };
    public static Binding Family = ColorDefaults.Bind(ColorDefaults.Standard);
    public static INode? Fallback = null;
    public static ElementKind3 Weight = ElementKind3.Special;
    public static string[] Substitutes = new string[] { ResourceKeys.Substitute1, ResourceKeys.Substitute2, ResourceKeys.Substitute3, ResourceKeys.Substitute4 };
}
