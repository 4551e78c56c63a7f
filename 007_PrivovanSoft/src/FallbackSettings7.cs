/*
 * Static fallback settings: a name from the string table, a text rule resolver, a property default
 * handler and normal display mode.
 */
using System.Security;

using Color = SkiaSharp.SKColor;

internal static class FallbackSettings7
{
	public static string Name = StringTable.FallbackName;
	public static IResolver Source = RuleSets.TextRuleA;
	public static INode Handler = PropertyDefaults.PropertyDefault019;
	public static DisplayMode2 Mode = DisplayMode2.Normal;
}
