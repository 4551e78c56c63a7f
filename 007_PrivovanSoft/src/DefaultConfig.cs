/*
 * Holds fixed default settings: a name, a resolver, a node and display mode 0.
 */
using System;

internal static class DefaultConfig
{
	public static string Name = hL.G9;

	public static IResolver Entry = RuleSets.NodeRuleAS;

	public static INode Flags = PropertyDefaults.PropertyDefault096;

	public static DisplayMode2 Kind = (DisplayMode2)0;
}
