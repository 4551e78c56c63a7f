/// <summary>
/// Static, writable text defaults: a label, one alias, a style provider wrapped by WA.Z, a key
/// source and StyleKind.Text.
/// </summary>
internal static class TextDefaults
{
	public static string Label = StyleStrings.c;

	public static string[] Aliases = new string[]
	{
		StyleStrings.H
	};

	public static StyleProvider Style = WA.Z(StyleSource.Q);

	public static IKey Source = StyleFactory.t;

	public static StyleKind Category = StyleKind.Text;
}
