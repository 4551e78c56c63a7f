/*
 * Public static, reassignable defaults: a title string, a resolver, a style node and an alignment.
 */
using System.IO.Compression;

internal static class LabelDefaults
{
	public static string Title = StringTable.mg;

	public static IResolver Kind = RuleSets.NodeRuleT;

	public static INode Style = PropertyDefaults.PropertyDefault113;

	public static DisplayMode2 Alignment = DisplayMode2.C;
}
