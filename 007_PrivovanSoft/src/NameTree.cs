using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>A name tree that maps names to file specifications.</summary>
internal sealed class NameTree : PairCollectionBase<PdfString, FileItem>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
{
    /// <summary>Enumerates the name value pairs that are stored below a given tree node.</summary>
    /// <returns>A list of name value pairs.</returns>
    private IEnumerable<KeyValuePair<PdfString, FileItem>> EnumeratePairs(ChainedDictionary node)
    {
        // A missing node yields nothing, so an empty or absent tree enumerates as empty.
        if (node == null)
            yield break;
        // The version stamp is captured once; any change to the collection during enumeration is
        // detected below and throws.
        int version = this.hlw;
        ElementList namesArray = PdfDictionaryHelper.C(node, PdfNames.g2, true, new PdfTypeKind[] { PdfTypeKind.Array }) as ElementList;
        if (namesArray != null)
        {
            int count = namesArray.Count;
            // An odd trailing element has no partner value and is skipped, so for a count of 7
            // only positions 0, 2 and 4 are read.
            int limit = (count / 2) * 2;
            for (int position = 0; position < limit; position += 2)
            {
                // Both the collection version and the array length are checked, so edits made
                // directly to the Names array also stop the enumeration.
                if (version != this.hlw || count != namesArray.Count)
                    throw ErrorFactory.luc();
                PdfString key = PdfArrayHelper.C(namesArray, position, true, new PdfTypeKind[] { PdfTypeKind.String }) as PdfString;
                // Entries whose key is not a string are skipped together with their value.
                if (key == null)
                    continue;
                ChainedDictionary value = PdfArrayHelper.C(namesArray, position + 1, true, new PdfTypeKind[] { PdfTypeKind.Dictionary }) as ChainedDictionary;
                if (value != null)
                    yield return new KeyValuePair<PdfString, FileItem>(key, FileItem.Z(value));
            }
            // A node with a Names array is treated as a leaf, and its Kids are not visited.
            yield break;
        }
        ElementList kidsArray = PdfDictionaryHelper.C(node, PdfNames.ax, true, new PdfTypeKind[] { PdfTypeKind.Array }) as ElementList;
        if (kidsArray == null)
            yield break;
        int kidCount = kidsArray.Count;
        for (int index = 0; index < kidCount; index++)
        {
            if (version != this.hlw || kidCount != kidsArray.Count)
                throw ErrorFactory.luc();
            // Kids are walked depth first in array order, so pairs come out in the order they are
            // stored.
            foreach (KeyValuePair<PdfString, FileItem> pair in this.EnumeratePairs((ChainedDictionary)PdfArrayHelper.C(kidsArray, index, new PdfTypeKind[] { PdfTypeKind.Dictionary })))
                yield return pair;
        }
    }

    private protected override IEnumerable<KeyValuePair<PdfString, FileItem>> GetPairs()
    {
        return this.EnumeratePairs(PdfConverter.Z((IPdfElement)this));
    }

    /// <summary>
    /// Removes a given name and its value from a name tree node or from its kids.
    /// </summary>
    /// <param name="node">The tree node that is searched.</param>
    /// <param name="name">The name to remove.</param>
    /// <returns>True if the name was found and removed.</returns>
    private static bool RemoveName(ChainedDictionary node, PdfString name)
    {
        ElementList namesArray = PdfDictionaryHelper.C(node, PdfNames.g2, true, new PdfTypeKind[] { PdfTypeKind.Array }) as ElementList;
        if (namesArray != null)
        {
            // Only whole key and value pairs are searched, and a trailing odd element is ignored.
            int limit = (namesArray.Count / 2) * 2;
            for (int index = 0; index < limit; index += 2)
            {
                if (name.Equals(PdfArrayHelper.C(namesArray, index, true, Array.Empty<PdfTypeKind>())))
                {
                    // The second RemoveAt at the same index removes the value, which has shifted
                    // into the key's slot.
                    namesArray.RemoveAt(index);
                    namesArray.RemoveAt(index);
                    return true;
                }
            }
        }
        else
        {
            ElementList kidsArray = PdfDictionaryHelper.C(node, PdfNames.ax, true, new PdfTypeKind[] { PdfTypeKind.Array }) as ElementList;
            if (kidsArray != null)
            {
                // Kid references are resolved before the type test, and entries that are not
                // dictionaries are skipped.
                foreach (ChainedDictionary kid in Enumerable.Range(0, kidsArray.Count).Select(index => PdfArrayHelper.C(kidsArray, index, true, new PdfTypeKind[] { PdfTypeKind.Dictionary })).OfType<ChainedDictionary>())
                {
                    if (RemoveName(kid, name))
                        return true;
                }
            }
        }
        // Only the first match is removed, so a duplicate name left in another node stays.
        return false;
    }

    private protected override bool ContainsKey(PdfString name)
    {
        if (((IPdfElement)this).xXFgZ() == null)
            return false;
        // This override removes the name as it searches, so a true result also means the entry is
        // gone from the tree.
        return RemoveName(PdfConverter.Z((IPdfElement)this), name);
    }

    private protected override void SetPair(PdfString key, FileItem value)
    {
        // The names are written as one flat, sorted Names array; Kids are dropped.
        (string, PdfString, FileItem)[] entries = this.GetPairs()
            .Concat(new KeyValuePair<PdfString, FileItem>[] { new KeyValuePair<PdfString, FileItem>(key, value) })
            .Select(pair => (pair.Key.Z((TextEncoding)EncodingProvider.u()), pair.Key, pair.Value))
            .ToArray();
        // Ordinal comparison of the decoded text gives a culture-independent order. A key added
        // twice stays in as two entries.
        Array.Sort(entries, (left, right) => string.Compare(left.Item1, right.Item1, StringComparison.Ordinal));
        ChainedDictionary dictionary = ((IPdfElement)this).xXFgZ() as ChainedDictionary;
        if (dictionary == null)
        {
            dictionary = (ChainedDictionary)this.xXFgu();
        }
        else
        {
            // Kids are removed because every pair, including those from the kids, is rewritten
            // into this node's flat Names array.
            dictionary.Remove(PdfNames.ax);
        }
        ElementList namesArray = (ElementList)PdfDictionaryHelper.C(dictionary, PdfNames.g2, true, new PdfTypeKind[] { PdfTypeKind.Array });
        if (namesArray == null)
        {
            namesArray = ElementList.Create();
            dictionary[PdfNames.g2] = namesArray;
        }
        else
        {
            // The array is cleared rather than replaced, so other references to this same array
            // see the new contents.
            namesArray.Clear();
        }
        foreach ((string, PdfString, FileItem) entry in entries)
        {
            namesArray.Add(entry.Item2);
            // Each value is written as the result of hIFgZ(true) on its underlying object, not as
            // the FileItem wrapper.
            namesArray.Add(PdfConverter.Z((IPdfElement)entry.Item3).hIFgZ(true));
        }
    }

    /// <summary>Creates an embedded file specification with a given name and adds it to this instance.</summary>
    /// <param name="name">The name for the embedded file.</param>
    /// <returns>The file specification.</returns>
    public KeyValuePair<PdfString, FileItem> CreateEntry(string name)
    {
        // An empty name is rejected in the same way as null.
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(ResourceStrings.Z(1309177976));
        }
        FileItem file = FileItem.kte();
        file.ktj();
        file.u(name);
        PdfString key = PdfString.Z(name, (TextEncoding)EncodingProvider.t(), NameKind.Text);
        this.y(key, file);
        return new KeyValuePair<PdfString, FileItem>(key, file);
    }

    /// <summary>Creates a file specification that links to a given file and adds it to this instance.</summary>
    /// <param name="path">The path of the external file.</param>
    /// <returns>The file specification.</returns>
    public KeyValuePair<PdfString, FileItem> AddExisting(string path)
    {
        FileItem file = FileItem.kth(path);
        // The key is taken from the file specification that is built for the path.
        PdfString key = PdfString.Z(file.kti(), (TextEncoding)EncodingProvider.t(), NameKind.Text);
        this.y(key, file);
        return new KeyValuePair<PdfString, FileItem>(key, file);
    }
}
