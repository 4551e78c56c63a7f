/*
 * Maps a fixed set of color names to SkiaSharp colors, filled once by the static constructor.
 * Lookups lowercase the given name before searching, return SKColor.Empty for an unknown name and
 * throw for a null name. Several names map to the same color.
 */
using System.Collections.Generic;
using SkiaSharp;

internal static class NamedColors {
    private static Dictionary<string, SKColor> colors;

    /// <summary>
    /// Register uses Dictionary.Add, so a repeated name would throw during type initialization.
    /// </summary>
    static NamedColors() {
        colors = new Dictionary<string, SKColor>();
        Register(EmbeddedStrings.GetString(-1352021390), SKColors.Black);
        Register(EmbeddedStrings.GetString(-1352021357), SKColors.Blue);
        Register(EmbeddedStrings.GetString(-1352026838), SKColors.Cyan);
        Register(EmbeddedStrings.GetString(-1352026295), SKColors.DarkGreen);
        Register(EmbeddedStrings.GetString(-1352027832), SKColors.Magenta);
        Register(EmbeddedStrings.GetString(-1352027201), SKColors.Red);
        Register(EmbeddedStrings.GetString(-1352024822), SKColors.Yellow);
        Register(EmbeddedStrings.GetString(-1352027415), SKColors.White);
        Register(EmbeddedStrings.GetString(-1352026847), SKColors.DarkBlue);
        Register(EmbeddedStrings.GetString(-1352026800), SKColors.DarkCyan);
        Register(EmbeddedStrings.GetString(-1352026722), SKColors.DarkGreen);
        Register(EmbeddedStrings.GetString(-1352026703), SKColors.DarkMagenta);
        Register(EmbeddedStrings.GetString(-1352026650), SKColors.DarkRed);
        Register(EmbeddedStrings.GetString(-1352018362), SKColors.DarkGray);
        Register(EmbeddedStrings.GetString(-1352026769), SKColors.DarkGray);
        Register(EmbeddedStrings.GetString(-1352026502), SKColors.LightGray);
        // These explicit values are 32-bit ARGB with alpha 0xFF, which makes them fully opaque.
        Register(EmbeddedStrings.GetString(-1352027592), new SKColor(0xFFC0C0C0u));
        Register(EmbeddedStrings.GetString(-1352027782), new SKColor(0xFF800000u));
        Register(EmbeddedStrings.GetString(-1352027234), new SKColor(0xFF800080u));
        Register(EmbeddedStrings.GetString(-1352026349), new SKColor(0xFFFF00FFu));
        Register(EmbeddedStrings.GetString(-1352027855), new SKColor(0xFF00FF00u));
        Register(EmbeddedStrings.GetString(-1352028027), new SKColor(0xFF808000u));
        Register(EmbeddedStrings.GetString(-1352028004), new SKColor(0xFF000080u));
        Register(EmbeddedStrings.GetString(-1352027466), new SKColor(0xFF008080u));
        Register(EmbeddedStrings.GetString(-1352021451), new SKColor(0xFF00FFFFu));
    }

    /// <summary>
    /// Returns SKColor.Empty instead of throwing when no name matches; HasColor runs the same
    /// lookup without returning the color.
    /// </summary>
    public static SKColor GetColor(string name) {
        SKColor item;
        return colors.TryGetValue(name.ToLower(), out item) ? item : SKColor.Empty;
    }

    public static bool HasColor(string name) {
        return colors.ContainsKey(name.ToLower());
    }

    private static void Register(string name, SKColor color) {
        colors.Add(name, color);
    }
}
