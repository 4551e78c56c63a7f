/*
 * Shared starting values for a list element: a resource name, a single alias, a style binding, a
 * format node and default ElementKind3 flags.
 */
namespace PrivovanSoft.Document;

internal static class ListDefaults
{
    public static string Name = ResourceKeys.DefaultList;

    public static string[] Aliases = new string[1] { ResourceKeys.DefaultListAlias };

    public static Binding Style = ColorDefaults.ListBinding;

    public static INode Format = Catalog.ListFormat;

    public static ElementKind3 Flags = default(ElementKind3);
}
