using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal partial class FontCollection
    {
        /// <summary>
        /// Enumerates the four style caches in this order: regular, bold, italic, bold italic.
        /// </summary>
        public IEnumerable<DocumentFont> GetFonts()
        {
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(false, false))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(true, false))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(false, true))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(true, true))
                yield return keyValuePair.Value;
        }

        /// <summary>
        /// Returns only the fonts held in the cache for this style pair.
        /// </summary>
        public IEnumerable<DocumentFont> GetFonts(bool bold, bool italic)
        {
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(bold, italic))
                yield return keyValuePair.Value;
        }

        /// <summary>
        /// Yields up to four fonts with this name, one per style, in the same order as GetFonts().
        /// Styles that are not found are skipped.
        /// </summary>
        public IEnumerable<DocumentFont> GetFonts(string fontName)
        {
            DocumentFont font = FindFont(fontName, false, false, false, null);
            if (font != null)
                yield return font;
            font = FindFont(fontName, true, false, false, null);
            if (font != null)
                yield return font;
            font = FindFont(fontName, false, true, false, null);
            if (font != null)
                yield return font;
            font = FindFont(fontName, true, true, false, null);
            if (font != null)
                yield return font;
        }
    }
}
