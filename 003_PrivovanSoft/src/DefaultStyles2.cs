/// <summary>
/// Static defaults for the list style: its name, binding, node and List element kind.
/// </summary>
internal static class DefaultStyles2
{
    public static string DefaultName = ResourceKeys.DefaultListName;

    public static Binding DefaultFormat = ColorDefaults.ListBinding;

    public static INode DefaultSpacing = Catalog.ListNode;

    public static ElementKind3 DefaultAlignment = ElementKind3.List;
}
