/*
 * Static defaults made of a name, a combined binding, no handler, kind value 17 and three label
 * resources.
 */
#nullable disable

internal static class ResourceDefaults
{
  public static string DefaultName = ResourceKeys.u9;
  /// <summary>
  /// Three rules each pair a ColorDefaults value with a Catalog entry, and the array then passes
  /// through ColorDefaults.C twice.
  /// </summary>
  public static Binding DefaultBindings = ColorDefaults.C(ColorDefaults.C(new Binding[] { RuleBuilder.Z(ColorDefaults.z, Catalog.Ih), RuleBuilder.Z(ColorDefaults.a, Catalog.dh), RuleBuilder.Z(ColorDefaults.Eh, Catalog.xh) }));
  public static INode DefaultHandler = null;
  public static ElementKind3 DefaultKind = (ElementKind3) 17;
  public static string[] DefaultLabels = new string[3]
  {
    ResourceKeys.Z9,
    ResourceKeys.oh,
    ResourceKeys.lh
  };
}
