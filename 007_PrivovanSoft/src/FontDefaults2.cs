/// <summary>
/// Public mutable static defaults: a name, a style resolver, a font node and charset value 8.
/// </summary>
internal static class FontDefaults2 {
	public static string Name = StringTable.Bg;

	public static IResolver Style = RuleSets.TransformRule;

	public static INode Font = PropertyDefaults.PropertyDefault181;

	public static DisplayMode2 Charset = (DisplayMode2)8;
}
