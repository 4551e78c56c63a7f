/// <summary>
/// Static rule parameters: a name, a one-entry name list, a rule from WA.Z, a default value and
/// mode 0.
/// </summary>
internal static class FallbackRules
{
    public static string name = StringResources.M;

    public static string[] names = new string[]
        {
            StringResources.b
        };

    public static Option rules = WA.Z(OptionCombiner.X);

    public static INamed defaultValue = ProviderFactory.z;

    public static ModeKind policy = (ModeKind)0;
}
