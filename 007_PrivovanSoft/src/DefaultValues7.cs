/*
 * Holds default values as public static fields: a name, a one-entry name array, a resolver, a
 * style node and an alignment. The fields are not readonly, so any code can reassign them.
 */
using System.IO.Compression;

internal static class DefaultValues7
{
	public static string Name = StringTable.Dh;

	public static string[] Names = new string[1] { StringTable.Ch };

	public static IResolver Category = RuleSets.HeightRuleA;

	public static INode Style = PropertyDefaults.PropertyDefault062;

	public static DisplayMode2 Alignment = DisplayMode2.b;
}
