using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Process-wide font settings: a folder of extra fonts, the metric-compatible fonts that stand
    /// in for common ones that are not installed, and the names of fonts asked for but not found.
    /// </summary>
    internal static class FontSettings
    {
        /// <summary>
        /// Folder whose fonts InstalledFonts loads besides the system fonts; none by default.
        /// </summary>
        public static string UserFontsDirectory { get; set; }

        /// <summary>
        /// Substitutes by lower-case family name: when "arial" is not installed, the first of
        /// Arimo, Liberation Sans and DejaVu Sans that is takes its place. DejaVu comes last: it is
        /// not metric-compatible, but it is a TrueType (glyf) font, which the PDF writer embeds.
        /// </summary>
        public static readonly Dictionary<string, string[]> FontSubstitutes = new Dictionary<string, string[]>
        {
            { "arial", new[] { "Arimo", "Liberation Sans", "DejaVu Sans" } },
            { "times new roman", new[] { "Tinos", "Liberation Serif", "DejaVu Serif" } },
            { "courier new", new[] { "Cousine", "Liberation Mono", "DejaVu Sans Mono" } }
        };

        /// <summary>
        /// Font names that were asked for and not found, each once.
        /// </summary>
        public static readonly List<string> MissingFonts = new List<string>();
    }
}
