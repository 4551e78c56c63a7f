/*
 * Holds four public, reassignable static defaults: a label, a resolver, a node and display flags.
 */
using System;

internal static class DefaultValues8
{
    public static string Label = StringTable.eg;
    public static IResolver Selector = RuleSets.NodeRuleCH;
    public static INode Node = PropertyDefaults.PropertyDefault139;
    public static DisplayMode2 Flags = DisplayMode2.A;
}
