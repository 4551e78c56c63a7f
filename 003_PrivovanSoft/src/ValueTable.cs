/// <summary>
/// Mutable static settings: a label key, a one-element name array, a binding that combines a built
/// primary with a secondary, a style entry and empty flags.
/// </summary>
internal static class ValueTable
{
    public static string Label = ResourceKeys.LabelKey;

    public static string[] Names = new string[1]
    {
        ResourceKeys.NameKey
    };

    public static Binding Formats = ColorDefaults.Combine(new Binding[] { RuleBuilder.Build(ColorDefaults.Primary), ColorDefaults.Secondary });

    public static INode Style = Catalog.StyleEntry;

    public static ElementKind3 Flags = ElementKind3.None;
}
