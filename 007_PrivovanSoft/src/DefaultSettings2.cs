/*
 * Holds mutable static defaults: a title string, a one-element tag array, a grouped padding rule,
 * a default node and display level None.
 */
using System.Runtime.CompilerServices;

internal static class DefaultSettings2
{
    public static string DefaultTitle = StringTable.M;

    public static string[] DefaultTags = new string[1] { StringTable.b };

    public static IResolver DefaultRule = QueryExtensions.AsGroup(RuleSets.PaddingRule);

    public static INode DefaultValue = PropertyDefaults.PropertyDefault049;

    public static DisplayMode2 DefaultLevel = DisplayMode2.None;
}
