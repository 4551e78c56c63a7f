/*
 * Shared defaults for text, style, label and display mode, taken from other static tables. Display
 * mode defaults to inline.
 */
using SkiaSharp;

/// <summary>
/// Default values.
/// </summary>
internal static class Defaults16 {		
	
	public static string DefaultText = StringTable.DefaultValue;
	
	public static IResolver DefaultStyle = RuleSets.ZRule;
	
	public static INode DefaultLabel = PropertyDefaults.PropertyDefault138;

	public static DisplayMode2 DefaultMode = DisplayMode2.Inline;
}
