/*
 * Holds reassignable static defaults tied to ElementKind3.Default: a name, a one-element name
 * array, a Binding, an INode and the kind.
 */
#nullable disable
namespace PrivovanSoft.Document;

internal static class DefaultSettings6
{
  public static string DefaultName = ResourceKeys.AA;
  public static string[] DefaultNames = new string[1]
  {
    ResourceKeys.qA
  };
  public static Binding DefaultResolver = ColorDefaults.s;
  public static INode DefaultFactory = Catalog.L;
  public static ElementKind3 DefaultKind = ElementKind3.Default;
}
