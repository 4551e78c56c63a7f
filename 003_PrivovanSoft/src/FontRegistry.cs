/*
 * Keeps a case-insensitive registry of font families, each an ItemChain with four style slots read
 * through GetDefaultItem, GetItemA, GetItemB and GetItemAB, and resolves a family name plus bold
 * and italic flags to a FontFile. Register files fonts under their lowercased family name, and
 * Find and Contains do exact lookups. Search tries an exact match with style fallbacks, then, if
 * asked, a word-prefix fuzzy match and a plain prefix match, and records names that nothing
 * matched in FontSettings.MissingFonts. Lookup wraps Search with retries and a caller-supplied
 * default family, which also answers when a search throws.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

internal partial class FontRegistry : IEnumerable<ItemChain> {
    /// <summary>
    /// Keys are lowercased family names, so every lookup ignores case; the concurrent dictionary
    /// allows reading and enumerating while entries are added.
    /// </summary>
    public FontRegistry() {
        fonts = new ConcurrentDictionary<string, ItemChain>();
    }

    /// <summary>
    /// The slot comes from the font's own IsBold and IsItalic: bold goes to A, italic to B, both to
    /// AB, neither to the regular slot. The first font stored in a slot stays, and later fonts for
    /// the same family and slot are ignored. A family's chain is created the first time it is seen
    /// and keeps the name's original casing, while the key is lowercased.
    /// </summary>
    public ItemChain Register(FontFile i_font, bool i_isBold, bool i_isItalic) {
        var nameLower = i_font.GetFamilyName().ToLowerInvariant();
        if (fonts.TryGetValue(nameLower, out var fontMetadata) == false) {
            fontMetadata = new ItemChain(i_font.GetFamilyName());
            fonts[nameLower] = fontMetadata;
        }

        if (i_font.IsBold() && i_font.IsItalic()) {
            if (fontMetadata.GetItemAB() == null) {
                fontMetadata.SetItemAB(i_font);
            }
        }
        else if (i_font.IsBold()) {
            if (fontMetadata.GetItemA() == null) {
                fontMetadata.SetItemA(i_font);
            }
        }
        else if (i_font.IsItalic()) {
            if (fontMetadata.GetItemB() == null) {
                fontMetadata.SetItemB(i_font);
            }
        }
        else {
            if (fontMetadata.GetDefaultItem() == null) {
                fontMetadata.SetDefaultItem(i_font);
            }
        }

        return fontMetadata;
    }

    public ItemChain Register(FontFile i_font) {
        return this.Register(i_font, i_font.IsBold(), i_font.IsItalic());
    }

    /// <summary>
    /// Exact, case-insensitive family lookup; null, empty or whitespace names and unknown families
    /// give null.
    /// </summary>
    public ItemChain Find(string i_name) {
        if (string.IsNullOrWhiteSpace(i_name)) {
            return null;
        }

        var nameLower = i_name.ToLowerInvariant();
        if (fonts.TryGetValue(nameLower, out var result) == true) {
            return result;
        }

        return null;
    }

    public bool Contains(string i_name) {
        return this.Find(i_name) != null;
    }

    /// <summary>
    /// Unlike Register, this replaces any chain already stored under the lowercased name.
    /// </summary>
    protected void Store(string i_name, ItemChain i_font) {
        fonts[i_name.ToLowerInvariant()] = i_font;
    }

    /// <summary>
    /// Enumeration yields the family chains, not their keys, in no set order.
    /// </summary>
    IEnumerator<ItemChain> IEnumerable<ItemChain>.GetEnumerator() {
        return fonts.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return fonts.Values.GetEnumerator();
    }

    /// <summary>
    /// Counts matching leading characters, case-sensitively, and stops at the end of the shorter
    /// string; for "arial" and "arimo" it returns 3.
    /// </summary>
    private static int CommonPrefixLength(string s0, string s1) {
        var i = 0;
        for (; i < s0.Length && i < s1.Length && s0[i] == s1[i]; ++i) {
        }

        return i;
    }

    /// <summary>
    /// A blank name gives null. An exact family hit answers a styled request directly, with
    /// fallback toward the regular slot, and can return null there without any fuzzy step. Only a
    /// miss, or a regular request whose family has no regular font, goes on to the fuzzy steps.
    /// i_filter, when given, limits which families those steps may pick.
    /// </summary>
    private FontFile Search(string i_name, bool i_isBold, bool i_isItalic, bool i_fuzzySearch, Func<ItemChain, bool> i_filter) {
        if (string.IsNullOrWhiteSpace(i_name)) {
            return null;
        }

        var name = i_name.ToLowerInvariant();
        ItemChain result = null;
        if (fonts.TryGetValue(name, out result) == true) {
            // Bold-italic falls back to A, then to regular; B is never tried here.
            if (i_isBold && i_isItalic) {
                return result.GetItemAB() ?? (result.GetItemA() ?? result.GetDefaultItem());
            }

            if (i_isBold && !i_isItalic) {
                return result.GetItemA() ?? result.GetDefaultItem();
            }

            if (i_isItalic && !i_isBold) {
                return result.GetItemB() ?? result.GetDefaultItem();
            }

            if (!i_isItalic && !i_isBold && result.GetDefaultItem() != null) {
                return result.GetDefaultItem();
            }

            /* Critical workaround */
            if (name == Messages.GetString(-835512154) && result.GetItemA() != null) {
                return result.GetItemA();
            }
        }

        // Reached on an exact miss or on a regular request with no regular font; with fuzzy search
        // off, both give null.
        if (!i_fuzzySearch) {
            return null;
        }

        /* Don't find any exact match, so let's search by words */
        var words = name.Split(new [] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        var maxMatch = 0;
        // Families are scored in GetSortOrder order. For each query word, only candidate words
        // after the last matched one are scanned, and the longest shared prefix over 2 characters
        // counts, so word order must agree. A family wins if at least 30% of its words matched,
        // the total exceeds 4 and it beats every earlier family, so ties keep the earlier one.
        // Example: "arial narrow" against the words arial, narrow, bold scores 5 + 6 = 11 with 2
        // of 3 words matched, so it qualifies.
        foreach (var candidate in fonts.OrderBy(x => x.Value.GetSortOrder()).Select(x => new { Candidate = x.Value, Words = x.Value.GetWords() })) {
            if (i_filter == null || i_filter(candidate.Candidate)) {
                var currentMatch = 0;
                var lastIndex = -1;
                var matchedWords = 0;
                for (var i = 0; i < words.Length; ++i) {
                    var max = 0;
                    for (var j = lastIndex + 1; j < candidate.Words.Length; ++j) {
                        var prefixLength = CommonPrefixLength(words[i], candidate.Words[j]);
                        if (prefixLength > 2 && max < prefixLength) {
                            max = prefixLength;
                            lastIndex = j;
                        }
                    }

                    if (max > 0) {
                        ++matchedWords;
                    }
                    currentMatch += max;
                }

                if ((double)matchedWords / candidate.Words.Length >= 0.3 && currentMatch > 4 && maxMatch < currentMatch) {
                    maxMatch = currentMatch;
                    result = candidate.Candidate;
                }
            }
        }

        // result may still hold the exact family from the regular case above; this step is then
        // skipped, and the null regular slot of that family is returned unless the word match
        // replaced it.
        if (result == null) {
            {
                // Strips one fixed substring from both names and lowercases them, then picks the
                // family with the longest common prefix. The prefix must be at least 6 characters,
                // or the whole stripped query if that is shorter, so a 4-character query must
                // match fully.
                var simpleName = i_name.Replace(Messages.GetString(-835709058), String.Empty).ToLower();
                var maxPrefix = 0;
                foreach (var candidate in fonts.OrderBy(x => x.Value.GetSortOrder())) {
                    if (i_filter == null || i_filter(candidate.Value)) {
                        var currentPrefix = CommonPrefixLength(candidate.Key.Replace(Messages.GetString(-835709058), String.Empty).ToLower(), simpleName);
                        if (currentPrefix >= ((simpleName.Length > 6) ? 6 : simpleName.Length) && currentPrefix > maxPrefix) {
                            maxPrefix = currentPrefix;
                            result = candidate.Value;
                        }
                    }
                }
                if (result == null) {
                    /* don't find any match, so let's log the missed font */
                    if (fonts.IsEmpty == false && name.Length > 3) {
                        var missed = char.ToUpper(name[0]) + name.Substring(1);

                        if (PrivovanSoft.Document.FontSettings.MissingFonts.Contains(missed) == false) {
                            PrivovanSoft.Document.FontSettings.MissingFonts.Add(missed);
                        }
                    }
                    return null;
                }
            }
        }

        // A fuzzy or prefix match returns exactly the requested slot, with no fallback to the
        // regular font, so this can be null.
        if (i_isBold && i_isItalic) {
            return result.GetItemAB();
        }

        if (i_isBold) {
            return result.GetItemA();
        }

        if (i_isItalic) {
            return result.GetItemB();
        }

        return result.GetDefaultItem();
    }

    /// <summary>
    /// The order is: the requested style; the regular style if i_useDefault is set; the requested
    /// style again with fuzzy matching if it was off; then the slots of i_default. Each search with
    /// fuzzy matching on may add to the missing-fonts list.
    /// </summary>
    public FontFile Lookup(string i_name, bool i_isBold, bool i_isItalic, bool i_fuzzySearch, bool i_useDefault, ItemChain i_default, Func<ItemChain, bool> i_filter) {
        try {
            var result = this.Search(i_name, i_isBold, i_isItalic, i_fuzzySearch, i_filter);
            if (result == null) {
                if (i_useDefault == true) {
                    result = this.Search(i_name, false, false, i_fuzzySearch, i_filter);
                }

                if (result == null && !i_fuzzySearch) {
                    result = this.Search(i_name, i_isBold, i_isItalic, true, i_filter);
                }

                // Picks AB for bold-italic, else A for bold, else B for italic, else regular, so a
                // bold-italic request without AB can land on A or B.
                if (result == null && i_default != null) {
                    if (i_isBold && i_isItalic && i_default.GetItemAB() != null) {
                        return i_default.GetItemAB();
                    }

                    if (i_isBold && i_default.GetItemA() != null) {
                        return i_default.GetItemA();
                    }

                    if (i_isItalic && i_default.GetItemB() != null) {
                        return i_default.GetItemB();
                    }

                    return i_default.GetDefaultItem();
                }
            }

            return result;
        }
        catch {
            if (i_default == null) {
                return null;
            }
            if (i_isBold && i_isItalic && i_default.GetItemAB() != null) {
                return i_default.GetItemAB();
            }

            if (i_isBold && i_default.GetItemA() != null) {
                return i_default.GetItemA();
            }

            if (i_isItalic && i_default.GetItemB() != null) {
                return i_default.GetItemB();
            }

            return i_default.GetDefaultItem();
        }
    }
}
