/// <summary>
/// Four public static, reassignable values; Items is built by StyleSource.Z from an array of two
/// providers.
/// </summary>
internal static class DefaultSettings
{
	public static string Name = StyleStrings.QA;
	public static StyleProvider Items = StyleSource.Z(new StyleProvider[] { StyleSource.r, StyleSource.eog });
	public static IKey Value = StyleFactory.ih;
	public static StyleKind Kind = (StyleKind)8;
}
