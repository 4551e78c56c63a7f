/// <summary>
/// Provides fourteen read-only strings. Each is fetched from StringTable.Z with its own integer
/// argument once, when the class is first used, and all callers then share that value. Because the
/// fields are static readonly, a wrong argument can only be corrected here in code, never changed
/// at run time.
/// </summary>
internal static class ConfigKeys
{
    public static readonly string ConfigKey01 = StringTable.Z(-1806755253);
    public static readonly string ConfigKey02 = StringTable.Z(-1806755261);
    public static readonly string ConfigKey03 = StringTable.Z(-1806754374);
    public static readonly string ConfigKey04 = StringTable.Z(-1806754383);
    public static readonly string ConfigKey05 = StringTable.Z(-1806754392);
    public static readonly string ConfigKey06 = StringTable.Z(-1806754401);
    public static readonly string ConfigKey07 = StringTable.Z(-1806754410);
    public static readonly string ConfigKey08 = StringTable.Z(-1806754419);
    public static readonly string ConfigKey09 = StringTable.Z(-1806754428);
    public static readonly string ConfigKey10 = StringTable.Z(-1806754308);
    public static readonly string ConfigKey11 = StringTable.Z(-1806754316);
    public static readonly string ConfigKey12 = StringTable.Z(-1806754324);
    public static readonly string ConfigKey13 = StringTable.Z(-1806754334);
    public static readonly string ConfigKey14 = StringTable.Z(-1806754342);
}
