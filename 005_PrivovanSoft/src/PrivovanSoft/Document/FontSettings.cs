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
        /// Arimo and Liberation Sans that is takes its place.
        /// </summary>
        public static readonly Dictionary<string, string[]> FontSubstitutes = new Dictionary<string, string[]>
        {
            { "arial", new[] { "Arimo", "Liberation Sans" } },
            { "times new roman", new[] { "Tinos", "Liberation Serif" } },
            { "courier new", new[] { "Cousine", "Liberation Mono" } }
        };

        /// <summary>
        /// Font names that were asked for and not found, each once.
        /// </summary>
        public static readonly List<string> MissingFonts = new List<string>();
    }
}
