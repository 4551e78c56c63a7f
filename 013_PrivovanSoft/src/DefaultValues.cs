/// <summary>
/// Shared defaults for text. The fields are static and not readonly, so an assignment affects every
/// user.
/// </summary>
internal static class DefaultValues
{
	public static string Text = StyleStrings.fg;


	public static StyleProvider Style = StyleSource.SA;

	public static IKey Source = StyleFactory.G9;

	public static StyleKind Category = StyleKind.Text;


}
