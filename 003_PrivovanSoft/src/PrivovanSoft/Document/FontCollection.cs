/*
 * Stores fonts in four concurrent dictionaries keyed by lowercased family name, one per
 * combination of bold and italic, and resolves requested family names against them. Each lookup
 * goes through Find, which tries the exact key, then a word-by-word common-prefix score, then a
 * score on the name with spaces removed, and records names it cannot resolve in
 * FontSettings.MissingFonts. Contains and GetFonts run Find on the style caches in turn.
 * FindOrDefault adds a filter, a fallback to the regular cache and a style-indexed defaults array
 * on top. The constructor creates all four dictionaries, which Add and every lookup need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

namespace PrivovanSoft.Document
{
    internal partial class FontCollection
    {
        /// <summary>
        /// Indexed 0 regular, 1 italic, 2 bold, 3 bold italic; the defaults array in FindOrDefault
        /// uses the same layout.
        /// </summary>
        protected ConcurrentDictionary<string, DocumentFont>[] _cache;
        /// <summary>
        /// Bold adds 2 and italic adds 1, so bold italic maps to 3 and italic alone maps to 1.
        /// </summary>
        protected ConcurrentDictionary<string, DocumentFont> GetCache(bool bold, bool italic)
        {
            int kvpIndex = 0;
            if (bold) kvpIndex += 2;
            if (italic) kvpIndex += 1;
            return _cache[kvpIndex];
        }
        /// <summary>
        /// Returns the length of the common leading run, not an ordering, and stops at the shorter
        /// string: "arial" and "arimo" give 3, and "cal" and "calibri" give 3.
        /// </summary>
        private static int CompareStrings(string first, string second)
        {
            int idx = 0;
            for (; idx < first.Length && idx < second.Length; idx++)
            {
                if (first[idx] != second[idx]) break;
            }
            return idx;
        }

        /// <summary>
        /// The key is the lowercased family in the cache of the font's own style; with
        /// replaceIfExists false the first font added under a name is kept.
        /// </summary>
        public void Add(DocumentFont font, bool replaceIfExists)
        {
            var collection = GetCache(font.IsBold, font.IsItalic);
            var name = font.FontFamily.ToLowerInvariant();
            if (!replaceIfExists && collection.ContainsKey(name)) return;
            collection[name] = font;
        }

        /// <summary>
        /// Adds the font in the cache of the given style, which may differ from the font's own
        /// (a regular face standing in for bold italic).
        /// </summary>
        public void Add(DocumentFont font, bool bold, bool italic, bool replaceIfExists)
        {
            var collection = GetCache(bold, italic);
            // The key still comes from the font's own family, so lookups by that family in the
            // chosen style return this font.
            var name = font.FontFamily.ToLowerInvariant();
            if (!replaceIfExists && collection.ContainsKey(name)) return;
            collection[name] = font;
        }

        /// <summary>
        /// A name counts as present if any style cache resolves it, including the fuzzy matches
        /// Find makes, and each failed Find may record the name as missing.
        /// </summary>
        public bool Contains(string fontFamily)
        {
            if (string.IsNullOrWhiteSpace(fontFamily)) return false;

            return Find(fontFamily, false, false, false) != null ||
                Find(fontFamily, true, false, false) != null ||
                Find(fontFamily, false, true, false) != null ||
                Find(fontFamily, true, true, false) != null;
        }

        public bool Contains(string fontFamily, bool bold, bool italic)
        {
            if (string.IsNullOrWhiteSpace(fontFamily)) return false;

            return Find(fontFamily, bold, italic, false) != null;
        }

        /// <summary>
        /// Lazy: each Find runs only as the caller enumerates, yielding up to four fonts in the
        /// order regular, bold, italic, bold italic.
        /// </summary>
        public IEnumerable<DocumentFont> GetFonts(string fontFamily)
        {
            DocumentFont font;
            font = Find(fontFamily, false, false, false);
            if (font != null) yield return font;
            font = Find(fontFamily, true, false, false);
            if (font != null) yield return font;
            font = Find(fontFamily, false, true, false);
            if (font != null) yield return font;
            font = Find(fontFamily, true, true, false);
            if (font != null) yield return font;
        }

        /// <summary>
        /// Looks only in the cache for the requested style; a hit of any kind is fully loaded
        /// before it is returned, and null means no key scored high enough.
        /// </summary>
        private DocumentFont Find(string fontFamily, bool bold, bool italic, bool allowPartialSearch)
        {
            if (string.IsNullOrWhiteSpace(fontFamily)) return null;

            // Lowercasing matches the keys that Add stores, so the exact lookup is
            // case-insensitive.
            fontFamily = fontFamily.ToLowerInvariant();
            var collection = GetCache(bold, italic);
            DocumentFont dFont = null;
            //exact search
            if (collection.TryGetValue(fontFamily, out dFont))
            {
                dFont.EnsureFullLoad();
                return dFont;
            }

            int maxMatch = 0;
            // The name is split into words and a leading "microsoft" is dropped, so "microsoft
            // sans serif" is scored as ["sans", "serif"]; "microsoft" alone leaves no words and
            // skips this pass.
            List<string> requestedNames = new List<string>(fontFamily.Split(' '));
            if (requestedNames[0].ToLower() == "microsoft") requestedNames.RemoveAt(0);
            if (requestedNames.Count > 0)
            {
                // Shorter keys come first and only a strictly higher score replaces the best, so
                // ties go to the shortest key.
                foreach (var kv in collection.OrderBy(kv => kv.Key.Length))
                {
                    var dictionaryFontNames = new List<string>(kv.Key.Split(' '));
                    int curMatch = 0;
                    // First words score only when their lengths are equal; otherwise curMatch
                    // stays 0 and the key is rejected.
                    if (dictionaryFontNames[0].Length == requestedNames[0].Length)
                    {
                        curMatch = CompareStrings(dictionaryFontNames[0], requestedNames[0]);
                    }
                    // Accepts more than 3 shared leading characters, or 2 to 3 when that is the
                    // whole requested first word. "arial narrow x" scores 5 against "arial" and
                    // 5+6=11 against "arial narrow", so the latter wins; "ms gothic" against "ms
                    // mincho" scores 2.
                    if (curMatch > 3 || ((curMatch > 1 && curMatch < 4) && curMatch == requestedNames[0].Length))
                    {
                        // Every remaining requested word is compared with every remaining key
                        // word, summing their common prefixes.
                        for (int i = 1; i < requestedNames.Count; i++)
                        {
                            for (int j = 1; j < dictionaryFontNames.Count; j++)
                            {
                                curMatch += CompareStrings(requestedNames[i], dictionaryFontNames[j]);
                            }
                        }
                        if (curMatch > maxMatch)
                        {
                            maxMatch = curMatch;
                            dFont = kv.Value;
                        }
                    }
                }
            }
            if (dFont == null)
            {
                // Second pass, reached only when the word pass found nothing: with spaces removed,
                // "timesnew" shares 8 leading characters with "timesnewroman" and so matches
                // "times new roman", as more than 6 are needed.
                var input = fontFamily.Replace(" ", string.Empty).ToLower();
                int curMatch = 0;
                foreach (var keyValue in collection.OrderBy(kv => kv.Key.Length))
                {
                    curMatch = CompareStrings(keyValue.Key.Replace(" ", string.Empty).ToLower(), input);
                    if (curMatch > 6 && curMatch > maxMatch)
                    {
                        maxMatch = curMatch;
                        dFont = keyValue.Value;
                    }
                }

                // Only names longer than 3 characters that miss in a non-empty cache are recorded,
                // with the first letter capitalized, so "calibri" becomes "Calibri" and is added
                // once.
                if (dFont == null && collection != null && collection.Count > 0 && !string.IsNullOrEmpty(fontFamily) && fontFamily.Length > 3)
                {
                    string fontNameForSearch = Char.ToUpper(fontFamily[0]).ToString() + fontFamily.Substring(1);
                    if (!FontSettings.MissingFonts.Contains(fontNameForSearch))
                    {
                        FontSettings.MissingFonts.Add(fontNameForSearch);
                    }
                }
                if (dFont == null) return null;
            }
            dFont.EnsureFullLoad();
            return dFont;
        }

        /// <summary>
        /// Tries the requested style, then the regular cache if allowUseRegular, then defaults,
        /// which must hold four entries in the _cache layout; any exception also yields the style
        /// default, or null without defaults.
        /// </summary>
        public DocumentFont FindOrDefault(string fontFamily, bool bold, bool italic, bool allowPartialSearch, bool allowUseRegular, DocumentFont[] defaults, Func<DocumentFont, bool> filter = null)
        {
            try
            {
                DocumentFont font = Find(fontFamily, bold, italic, allowPartialSearch);
                // A font the filter rejects counts as not found.
                if (font != null && filter != null && !filter(font))
                    font = null;
                if (font == null)
                {
                    // The regular-cache result is returned without going through the filter.
                    if (allowUseRegular) font = Find(fontFamily, false, false, allowPartialSearch);
                    if (font == null && defaults != null)
                    {
                        int kvpIndex = 0;
                        if (bold) kvpIndex += 2;
                        if (italic) kvpIndex += 1;

                        return defaults[kvpIndex];
                    }
                }
                return font;
            }
            catch (Exception)
            {
                if (defaults == null) return null;
                int kvpIndex = 0;
                if (bold) kvpIndex += 2;
                if (italic) kvpIndex += 1;

                return defaults[kvpIndex];
            }
        }
        /// <summary>
        /// All four dictionaries must exist before GetCache can return a usable cache.
        /// </summary>
        public FontCollection()
        {
            _cache = new ConcurrentDictionary<string, DocumentFont>[4];
            for (int i = 0; i < 4; i++)
                _cache[i] = new ConcurrentDictionary<string, DocumentFont>();
        }
    }
}
