/*
 * Holds fixed settings: a name, a resolver with limits 1 and 2, a node and display mode 1.
 */
using System;

internal static class AlternateConfig
{
	public static string Name = hL.g;

	public static IResolver Entry = QueryExtensions.WithLimits(RuleSets.WidthRuleA, 1, 2, null);

	public static INode Flags = PropertyDefaults.PropertyDefault068;

	public static DisplayMode2 Kind = (DisplayMode2)1;
}
