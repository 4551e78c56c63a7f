/// <summary>
/// Four public static values, a name, a style provider, a key and a kind, all of them reassignable.
/// </summary>
internal static class AlternateSettings
{
	public static string Name = StyleStrings.R9;
	public static StyleProvider Items = StyleSource.Zh;
	public static IKey Value = StyleFactory.TA;
	public static StyleKind Kind = (StyleKind)12;
}
