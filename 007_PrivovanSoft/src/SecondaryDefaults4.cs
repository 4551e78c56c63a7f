/// <summary>
/// Holds alternate defaults: a key, three fixed names, a resolver, a source node and display mode
/// 12, all as writable statics.
/// </summary>
internal static class SecondaryDefaults4
{
	public static string AltKey = StringTable.pA;

	public static string[] AltNames = new string[3] { StringTable.xA, StringTable.CA, StringTable.dA };

	public static IResolver AltValue = RuleSets.ElementValueRule;

	public static INode AltSource = PropertyDefaults.PropertyDefault034;

	public static DisplayMode2 AltMode = (DisplayMode2)12;
}
