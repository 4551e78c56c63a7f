/// <summary>
/// Default settings the converter starts with; fields are mutable statics, so assignments affect
/// every later use.
/// </summary>
internal static class PrimarySettings
{
    public static string Name = StringResources.PrimaryName;

    public static Option Options = OptionCombiner.Default;
    public static INamed Provider = ProviderFactory.Primary;

    public static ModeKind Mode = ModeKind.Primary;
}
