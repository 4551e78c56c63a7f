/*
 * Static defaults for a single property: its name, one alternate name, a resolver, a default value
 * provider and an inherited display level.
 */
using System.Net.Http;
using SkiaSharp;

internal static class FallbackProperty
{
	public static string FallbackName = StringTable.xg;

	public static string[] FallbackNames = new string[1] { StringTable.Ig };

	public static IResolver FallbackMode = RuleSets.SequenceRule;

	public static INode FallbackProvider = PropertyDefaults.PropertyDefault115;

	public static DisplayMode2 FallbackLevel = DisplayMode2.Inherited;
}
