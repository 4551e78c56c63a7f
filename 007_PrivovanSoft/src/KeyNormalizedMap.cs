/*
 * Concurrent map of FontGlyph values whose keys are normalised on store and on lookup. Separator
 * spaces and dashes are stripped and the rest is lowercased. With '-' counted as a dash,
 * "Arial-Bold" and "arialbold" reach the same entry. FindByPrefix also accepts keys where one
 * normalised form starts the other.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

internal sealed class KeyNormalizedMap : IEnumerable<FontGlyph> {
    private readonly ConcurrentDictionary<string, FontGlyph> items;

    public KeyNormalizedMap() {
        items = new ConcurrentDictionary<string, FontGlyph>();
    }

    public FontGlyph this[string key] {
        get {
            FontGlyph value;
            return (TryGetItem(key, out value) ? value : null);
        }
        set {
            // char.ToLower follows the current culture. A null key throws from the LINQ query, and
            // a key that normalises to empty is still stored.
            key = new string((from c in key
                              where !TextIterators.IsSeparatorSpace(c)
                              where !TextIterators.IsDash(c)
                              select char.ToLower(c)).ToArray());

            items[key] = value;
        }
    }

    public int Count() {
        return items.Count;
    }

    public IEnumerator<FontGlyph> GetEnumerator() {
        return items.Values.GetEnumerator();
    }

    System.Collections.IEnumerator
    System.Collections.IEnumerable.GetEnumerator() {
        return items.Values.GetEnumerator();
    }

    public bool TryGetItem(string key, out FontGlyph item) {
        item = null;
        // An empty map returns false before normalising, so even a null key gives false here;
        // otherwise a null key throws.
        if (Count() == 0) {
            return false;
        }

        key = new string((from c in key
                          where !TextIterators.IsSeparatorSpace(c)
                          where !TextIterators.IsDash(c)
                          select char.ToLower(c)).ToArray());

        // Normalised keys that are empty or whitespace are never looked up.
        if (string.IsNullOrWhiteSpace(key)) {
            return false;
        }

        return items.TryGetValue(key, out item);
    }

    public bool ContainsKey(string key) {
        // Goes through the indexer, so a key stored with a null value counts as absent.
        return this[key] != null;
    }

    public FontGlyph FindByPrefix(string key) {
        if (Count() == 0) {
            return null;
        }

        key = new string((from c in key
                          where !TextIterators.IsSeparatorSpace(c)
                          where !TextIterators.IsDash(c)
                          select char.ToLower(c)).ToArray());
        
        if (string.IsNullOrWhiteSpace(key)) {
            return null;
        }

        foreach (KeyValuePair<string, FontGlyph> kvp in items) {
            // Matches when either normalised key starts the other: "arial" finds "arialbold", and
            // so does "arialbolditalic". ConcurrentDictionary enumeration order is unspecified, so
            // with several matches any one may be returned.
            if (kvp.Key.StartsWith(key) || key.StartsWith(kvp.Key)) {
                return kvp.Value;
            }
        }

        return null;
    }
}
