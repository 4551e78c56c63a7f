/// <summary>
/// Static, writable defaults: one name, a one-item name list, ElementValueRule wrapped by
/// RuleSets.AllOfWrap, a null fallback node, Animatable plus Shorthand flags, and four fallback
/// names.
/// </summary>
internal static class DefaultSettings15
{
	public static string DefaultName = StringTable.dA;

	public static string[] DefaultNames = new string[] { StringTable.xA };

	public static IResolver DefaultFactory = RuleSets.AllOfWrap(RuleSets.ElementValueRule);

	public static INode FallbackHandler = null;

	public static DisplayMode2 DefaultFlags = DisplayMode2.Animatable | DisplayMode2.Shorthand;

	public static string[] FallbackNames = new string[] { StringTable.kA, StringTable.OA, StringTable.IA, StringTable.pA };
}
