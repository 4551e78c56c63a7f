/*
 * Public static, non-readonly defaults: a title, a one-element tag array, a resolver, a node and
 * DisplayMode2 value 8.
 */
using System;


static class Defaults10
{
    public static String Title = hL.NA;
    public static String[] Tags = new String[]
    {
        hL.vA
    };
    public static IResolver Style = RuleSets.NodeRuleBE;
    public static INode Theme = PropertyDefaults.PropertyDefault044;
    public static DisplayMode2 Alignment = (DisplayMode2)8;
}
