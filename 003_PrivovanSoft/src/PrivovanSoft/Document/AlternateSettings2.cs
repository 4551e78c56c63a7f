/*
 * Holds four reassignable static values tied to ElementKind3.Alternate: a resource-key name, a
 * Binding, an INode and the kind.
 */
#nullable disable
namespace PrivovanSoft.Document;

internal static class AlternateSettings2
{
  public static string AlternateName = ResourceKeys.a9;
  public static Binding AlternateResolver = ColorDefaults.T;
  public static INode AlternateFactory = Catalog.j9;
  public static ElementKind3 AlternateKind = ElementKind3.Alternate;
}
