/*
 * Static defaults for a single property: name, one alternate name, resolver, default value
 * provider and an inherited display level.
 */
using SkiaSharp;

internal static class DefaultProperty
{
	public static string DefaultName = StringTable.mh;

	public static string[] DefaultNames = new string[1] { StringTable.vh };

	public static IResolver DefaultMode = RuleSets.NodeRuleCC;

	public static INode DefaultProvider = PropertyDefaults.PropertyDefault026;

	public static DisplayMode2 DefaultLevel = DisplayMode2.Inherited;
}
