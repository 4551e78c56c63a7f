/*
 * Two static holders of settings, each with a name, a style binding, a format node and a level.
 * The fallback set adds a one-element array of alternate names and builds its style through
 * RuleBuilder. All fields are public static and not readonly, so any code can reassign them.
 */
using PrivovanSoft.Document.Tables;
internal static class DefaultOptions4
{
    public static string DefaultName = ResourceKeys.Primary;
    public static Binding DefaultStyle = ColorDefaults.Standard;
    public static INode DefaultFormat = Catalog.Standard;
    public static ElementKind3 DefaultLevel = ElementKind3.Extended;
}
internal static class FallbackOptions3
{
    public static string FallbackName = ResourceKeys.Secondary;
    public static string[] FallbackNames = new string[1]{ ResourceKeys.Alternate };
    public static Binding FallbackStyle = RuleBuilder.Create(ColorDefaults.Fallback);
    public static INode FallbackFormat = Catalog.Fallback;
    public static ElementKind3 FallbackLevel = ElementKind3.Standard;
}
