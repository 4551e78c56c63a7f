/*
 * Maps name keys to declarations held in a dictionary reached through mfh. Entries live as a flat
 * array under ink, alternating name and dictionary. When that array is absent, an ikc array of
 * nested dictionaries is searched recursively. Reads are lazy and throw if ymt or the array length
 * changes mid-enumeration. Writing any entry rebuilds the whole set into one sorted ink array and
 * drops ikc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class NamedTagMap : TagMapBase<StringValue, PropertyDictionaryReader>, IList, ICollection, IEnumerable
{
    /// <summary>
    /// ink takes precedence: when it is present as an array, ikc is not consulted.
    /// </summary>
    private IEnumerable<KeyValuePair<StringValue, PropertyDictionaryReader>> EnumerateEntries(ChainedHashMap declaration)
    {
        if (declaration == null)
            yield break;
        // Captured once, so changes made while a caller is iterating are detected on the next
        // step.
        var version = ymt;
        var parameters = PropertyLookup.acds(declaration, PropertyKey.ink, true, ValueKind.Array) as TokenArray;
        if (parameters != null)
        {
            var count = parameters.Count;
            // count / 2 * 2 drops a trailing unpaired element: with 5 items the pairs are (0,1)
            // and (2,3), and item 4 is skipped.
            for (int i = 0, end = count / 2 * 2; i < end; i += 2)
            {
                if (version != ymt || count != parameters.Count)
                    throw ExceptionFactory.aksj();
                var name = TagHelpers.mht(parameters, i, true, ValueKind.String) as StringValue;
                // Pairs whose name is not a StringValue or whose value is not a dictionary are
                // skipped silently rather than reported.
                if (name == null)
                    continue;
                var value = TagHelpers.mht(parameters, i + 1, true, ValueKind.Dictionary) as ChainedHashMap;
                if (value == null)
                    continue;
                yield return new KeyValuePair<StringValue, PropertyDictionaryReader>(name, PropertyDictionaryReader.afti(value));
            }
        }
        else
        {
            var sets = PropertyLookup.acds(declaration, PropertyKey.ikc, true, ValueKind.Array) as TokenArray;
            if (sets != null)
            {
                var count = sets.Count;
                for (var i = 0; i < count; i++)
                {
                    if (version != ymt || count != sets.Count)
                        throw ExceptionFactory.aksj();
                    // Each set is cast directly, so a non-dictionary element in ikc throws; nested
                    // sets recurse with the same rules.
                    foreach (var pair in EnumerateEntries((ChainedHashMap)TagHelpers.mht(sets, i, ValueKind.Dictionary)))
                        yield return pair;
                }
            }
        }
    }

    private protected override IEnumerable<KeyValuePair<StringValue, PropertyDictionaryReader>> GetEntries()
    {
        return EnumerateEntries(PropertyAccess.mfh((ChartNode)this));
    }

    private bool RemoveEntry(ChainedHashMap declaration, StringValue key)
    {
        var parameters = PropertyLookup.acds(declaration, PropertyKey.ink, true, ValueKind.Array) as TokenArray;
        if (parameters != null)
        {
            for (int i = 0, count = parameters.Count / 2 * 2; i < count; i += 2)
            {
                if (key.Equals(TagHelpers.mht(parameters, i, true)))
                {
                    // Removing at i twice takes out the name and then the value that shifted into
                    // its place, keeping the alternating layout.
                    parameters.RemoveAt(i);
                    parameters.RemoveAt(i);
                    return true;
                }
            }
        }
        else
        {
            var sets = PropertyLookup.acds(declaration, PropertyKey.ikc, true, ValueKind.Array) as TokenArray;
            if (sets != null)
            {
                foreach (var set in sets.Select(ifr).OfType<ChainedHashMap>())
                {
                    // Stops at the first nested set that removes the key; later sets are not
                    // searched.
                    if (RemoveEntry(set, key))
                        return true;
                }
            }
        }
        return false;
    }

    private protected override bool ContainsKey(StringValue key)
    {
        // Without a parent there is no declaration to search, so the result is false.
        if (((ChartNode)this).GetParent() == null)
            return false;
        return RemoveEntry(PropertyAccess.mfh((ChartNode)this), key);
    }

    private protected override void WriteEntries(StringValue key, PropertyDictionaryReader value)
    {
        // Current entries plus the new pair are collected, then sorted by key text using the
        // current culture.
        var sorted = GetEntries().Concat(new[] { new KeyValuePair<StringValue, PropertyDictionaryReader>(key, value) }).Select(pair => (name: pair.Key.ToString(), pair.Key, pair.Value)).ToArray();
        Array.Sort(sorted, (a, b) => string.Compare(a.name, b.name, StringComparison.CurrentCulture));

        var mixin = ((ChartNode)this).GetParent() as ChainedHashMap;
        // Without a parent a new dictionary is created. With a parent, ikc is removed so the
        // rebuilt ink array becomes the only store, since reads prefer ink.
        if (mixin == null)
            mixin = (ChainedHashMap)__nab6a0bc27ea8e1040b1496c1();
        else
            mixin.Remove(PropertyKey.ikc);

        var parameters = (TokenArray)PropertyLookup.acds(mixin, PropertyKey.ink, true, ValueKind.Array);
        if (parameters == null)
        {
            parameters = TokenArray.CreateEmpty();
            mixin[PropertyKey.ink] = parameters;
        }
        else
        {
            // An existing array is cleared and refilled in place rather than replaced.
            parameters.Clear();
        }
        foreach (var pair in sorted)
        {
            parameters.Add(pair.Item2);
            // Name, then container, matching the pairs that EnumerateEntries reads.
            parameters.Add(PropertyAccess.mfh((ChartNode)pair.Item3).GetContainerOrWrap(true));
        }
    }

    public KeyValuePair<StringValue, PropertyDictionaryReader> CreateEntry(string reference)
    {
        // Null or empty text raises ArgumentNullException.
        if (string.IsNullOrEmpty(reference))
            throw new ArgumentNullException(nameof(reference));

        var declaration = PropertyDictionaryReader.amqu();
        declaration.amqz();
        declaration.aftj(reference);
        var key = StringValue.pjm(reference, EncodingProvider.kif(), NameFlags.ikk);
        acfb(key, declaration);
        return new KeyValuePair<StringValue, PropertyDictionaryReader>(key, declaration);
    }

    public KeyValuePair<StringValue, PropertyDictionaryReader> CreateEntryFromString(string cssText)
    {
        var declaration = PropertyDictionaryReader.amqx(cssText);
        // The key is built from amqy() of the parsed declaration rather than from cssText itself.
        var key = StringValue.pjm(declaration.amqy(), EncodingProvider.kif(), NameFlags.ikk);
        acfb(key, declaration);
        return new KeyValuePair<StringValue, PropertyDictionaryReader>(key, declaration);
    }
}
