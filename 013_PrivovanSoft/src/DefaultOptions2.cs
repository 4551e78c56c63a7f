/// <summary>
/// Holds default values: a title, a style provider, a key and the Text kind.
/// </summary>
internal static class DefaultOptions2
{
	public static string Title = StyleStrings.ah;

	public static StyleProvider Sources = StyleSource.Zh;

	public static IKey Provider = StyleFactory.KA;

	public static StyleKind Kind = StyleKind.Text;
}
