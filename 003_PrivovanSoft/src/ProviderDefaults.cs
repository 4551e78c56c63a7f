/*
 * Static values for a name, a provider binding, an encoding node and the Extended mode, taken from
 * shared tables.
 */
using System.Text;

internal static class ProviderDefaults
{
    public static string Name = ResourceKeys.qh;

    public static Binding Provider = ColorDefaults.Zh;

    public static INode Encoding = Catalog.T9;

    public static ElementKind3 Mode = ElementKind3.Extended;
}
