/*
 * Assignable static defaults: a name, a one-item name list, a resolver, a source node and the
 * default display mode.
 */
using System;

internal static class AlternateOptions
{
    public static string AlternateName = StringTable.N;
    public static string[] AlternateNames = new String[] { StringTable.G };
    public static IResolver AlternateFormat = RuleSets.NodeRuleCA;
    public static INode AlternateSource = PropertyDefaults.PropertyDefault003;
    public static DisplayMode2 AlternateMode = default(DisplayMode2);
}
