/// <summary>
/// Static defaults for the numbered list style: its title, a single alias name, its binding, its
/// node and the None element kind.
/// </summary>
internal static class FallbackDefaults4
{
    public static string DefaultTitle = ResourceKeys.NumberedListName;

    public static string[] DefaultNames = new string[] { ResourceKeys.NumberedListAlias };

    public static Binding DefaultFormatting = ColorDefaults.NumberedBinding;

    public static INode DefaultSpacingValue = Catalog.NumberedNode;

    public static ElementKind3 DefaultAlignmentValue = ElementKind3.None;
}
