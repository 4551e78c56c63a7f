/*
 * Static defaults set once when the type initialises: a name key, a Binding combining two
 * ColorDefaults.Z entries, a default node and a zero kind.
 */
namespace PrivovanSoft.Document;

internal static class ColumnDefaults {
    public static readonly string Name = ResourceKeys.jh;

    public static readonly Binding Rules = ColorDefaults.C(new Binding[] {
        ColorDefaults.Z(FlagOptions.uA, FlagOptions.yA),
        ColorDefaults.Z(FlagOptions.ZA, true)
    });

    public static readonly INode Default = Catalog.Ah;

    public static readonly ElementKind3 Kind = 0;
}
