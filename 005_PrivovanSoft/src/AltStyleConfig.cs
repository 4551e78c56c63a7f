/// <summary>
/// Holds an alternate label, a one-entry label list, a category, a source and mode 0 in writable
/// static fields that every caller shares.
/// </summary>
internal static class AltStyleConfig
{
	public static string AltLabel = StringResources.l;

	public static string[] AltLabels = new string[1] { StringResources.L };

	public static Option AltCategory = OptionCombiner.Dh;

	public static INamed AltSource = ProviderFactory.t9;

	public static ModeKind AltMode = (ModeKind)0;
}
