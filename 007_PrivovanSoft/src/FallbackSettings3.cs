/*
 * Four public, reassignable static fallbacks set at type initialization: a text, a resolver, a
 * node, and the default DisplayMode2 value.
 */
using System.Collections.Concurrent;
internal static class FallbackSettings3
{
    public static string FallbackText = StringTable.w9;
    public static IResolver FallbackMode = RuleSets.NodeRuleAJ;
    public static INode FallbackKind = PropertyDefaults.PropertyDefault152;
    public static DisplayMode2 FallbackLevel = default(DisplayMode2);
}
