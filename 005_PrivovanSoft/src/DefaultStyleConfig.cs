/// <summary>
/// Holds the default label, category, source and mode 8 in writable static fields that all callers
/// share.
/// </summary>
internal static class DefaultStyleConfig
{
	public static string DefaultLabel = StringResources.Bg;

	public static Option DefaultCategory = OptionCombiner.J;

	public static INamed DefaultSource = ProviderFactory.X9;

	public static ModeKind DefaultMode = (ModeKind)8;
}
