/*
 * Static defaults made of a title resource, three tag resources, a binding, a handler node and
 * kind value 0.
 */
#nullable disable

internal static class Presets
{
  public static string Title = ResourceKeys.DA;
  public static string[] Tags = new string[3]
  {
    ResourceKeys.xA,
    ResourceKeys.uA,
    ResourceKeys.J
  };
  public static Binding Bindings = ColorDefaults.mh;
  public static INode Handler = Catalog.w;
  public static ElementKind3 Kind = (ElementKind3) 0;
}
