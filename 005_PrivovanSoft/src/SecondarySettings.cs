internal static class SecondarySettings
{
    public static string Name = StringResources.SecondaryName;
    /// <summary>
    /// Options merge First and Second through Combine rather than using the default set.
    /// </summary>
    public static Option Options = OptionCombiner.Combine(new Option[] { OptionCombiner.First, OptionCombiner.Second });
    public static INamed Provider = ProviderFactory.Secondary;
    public static ModeKind Mode = ModeKind.Default;
}
