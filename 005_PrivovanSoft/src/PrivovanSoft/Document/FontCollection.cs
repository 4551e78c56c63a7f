/*
 * Exposes the fonts held in four caches split by bold and italic style, either from one style's
 * cache or from all four in turn.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal partial class FontCollection
    {
        public IEnumerable<DocumentFont> GetFonts()
        {
            // Order is regular, bold, italic, then bold italic, since GetFonts(bold, italic) shows
            // the first GetCache argument is the bold flag; only values are yielded and the string
            // keys are dropped.
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(false, false))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(true, false))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(false, true))
                yield return keyValuePair.Value;
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(true, true))
                yield return keyValuePair.Value;
        }

        public IEnumerable<DocumentFont> GetFonts(bool bold, bool italic)
        {
            foreach (KeyValuePair<string, DocumentFont> keyValuePair in GetCache(bold, italic))
                yield return keyValuePair.Value;
        }
    }
}
