/*
 * Static fallback values for a name, a single alias, a provider binding, an encoding node and a
 * mode of None.
 */
using System.Text;

internal static class FallbackDefaults
{
    public static string Name = ResourceKeys.P;
    public static string[] Aliases = new string[] { ResourceKeys.A };
    public static Binding Provider = RuleBuilder.Z(ColorDefaults.R);
    public static INode Encoding = Catalog.U;
    public static ElementKind3 Mode = ElementKind3.None;
}
