/*
 * Keeps the child folders of a folder node as a singly linked chain of PDF dictionaries: the
 * owning folder's First entry points at the first child and each child's Next entry at its next
 * sibling. Reading walks that chain lazily from the owner that nodeFactory returns, and stops with
 * an error if Changes moves during the walk. Add detaches a folder from any earlier parent, gives
 * it and its descendants new ids from the schema, then relinks every child in sorted order.
 * RemoveAt unlinks one node, clears the files of its subtree and releases its ids. The public
 * helpers build new FolderNodes and route them through Add.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Child folders of a collection folder, stored as a linked list of dictionaries.
/// </summary>
internal sealed class ChildNodeList : ItemList<FolderNode>
{
    /// <summary>
    /// Called with false when reading, where a null result means an empty list, and with true in
    /// Add, where the owning folder must exist.
    /// </summary>
    private readonly Func<bool, FolderNode> nodeFactory;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="nodeFactory">Returns the owning folder; the flag asks to create it when missing.</param>
    internal ChildNodeList(Func<bool, FolderNode> nodeFactory)
    {
        this.nodeFactory = nodeFactory;
    }

    /// <inheritdoc />
    internal override IPdfContainer Parent()
    {
        return null;
    }

    /// <inheritdoc />
    private protected override int Count()
    {
        // No count is stored, so each call walks the whole chain.
        return GetEnumerator2().Count();
    }

    /// <inheritdoc />
    private protected override bool IsReadOnly()
    {
        return false;
    }

    /// <inheritdoc />
    private protected override IEnumerable<FolderNode> GetEnumerator2()
    {
        // Passing false keeps a plain read from creating the owning folder.
        var parent = nodeFactory(false);
        if (parent == null)
        {
            yield break;
        }
        var current = PdfDictionaryHelper.Element(PdfConverter.Dictionary(parent), PdfNames.First, true, new[] { PdfTypeKind.Dictionary }) as ChainedDictionary;
        if (current == null)
        {
            yield break;
        }
        // Snapshot of the modification counter, checked before each yield, so a change made
        // mid-loop throws on the next MoveNext.
        var changes = Changes;
        // The walk ends when a node has no Next entry that resolves to a dictionary.
        for (; current != null; current = (ChainedDictionary)PdfDictionaryHelper.Element(current, PdfNames.Next, true, new[] { PdfTypeKind.Dictionary }))
        {
            if (changes != Changes)
            {
                throw ErrorFactory.CollectionModified();
            }
            yield return FolderNode.Create(current);
        }
    }

    /// <inheritdoc />
    private protected override void SetAt(int index, FolderNode item)
    {
        throw ErrorFactory.NotSupported();
    }

    /// <inheritdoc />
    private protected override void Add(FolderNode item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(ResourceStrings.Get(1309179492));
        }
        // Only folders whose GetSchema returns null are accepted.
        if (item.GetSchema() != null)
        {
            throw new ArgumentException(ResourceStrings.Get(1309179519));
        }
        // Passing true creates the owning folder if it is missing, so the First entry has
        // somewhere to live.
        FolderNode parent = nodeFactory(true);
        NodeSchema schema = parent.GetSchema();
        if (schema == null)
        {
            throw new NotSupportedException(ResourceStrings.Get(1309179865));
        }

        // Names must be unique among sibling folders and files.
        if (Enumerable.Any(this, folder => folder.GetName().Equals(item.GetName(), StringComparison.Ordinal)))
        {
            throw new ArgumentException(ResourceStrings.Get(1309179715));
        }
        if (Enumerable.Any(parent.GetFiles(), file => file.GetName().Equals(item.GetName(), StringComparison.Ordinal)))
        {
            throw new ArgumentException(ResourceStrings.Get(1309179622));
        }

        // Detach from the previous parent.
        var oldParent = item.GetParent();
        if (oldParent != null)
        {
            // Pulls the dictionary out of the old sibling chain so it is not linked from two
            // chains once it is relinked below.
            oldParent.GetFolders().Remove(item);
        }

        PdfConverter.Dictionary(item)[PdfNames.Parent] = PdfConverter.Dictionary(parent).GetIndirect(true);

        // Each node yielded by Enumerate(true) gets a fresh id from this schema.
        foreach (var node in item.Enumerate(true))
        {
            node.SetId(schema.NextId());
        }

        // The current chain is read before any links change, so sorted holds the existing children
        // plus the new one; e.g. children "b","d" plus new "c" with no sort keys give b, c, d.
        var sorted = GetEnumerator2().Concat(new[] { item }).ToArray();
        var sortKeys = schema.GetSortKeys().ToArray();
        if (sortKeys.Length != 0)
        {
            Array.Sort(sorted, (one, two) => CompareSortKeys(sortKeys, one, two));
        }
        else
        {
            Array.Sort(sorted, (one, two) => string.Compare(one.GetName(), two.GetName(), StringComparison.Ordinal));
        }

        // sorted always has at least one element, the new item, so index 0 is valid.
        var previous = PdfConverter.Dictionary(sorted[0]);
        PdfConverter.Dictionary(parent)[PdfNames.First] = previous.GetIndirect(true);
        for (var index = 1; index < sorted.Length; index++)
        {
            var current = PdfConverter.Dictionary(sorted[index]);
            previous[PdfNames.Next] = current.GetIndirect(true);
            previous = current;
        }
        // The last node may still carry a Next from the old order; removing it ends the chain,
        // e.g. d in the b, c, d example.
        previous.Remove(PdfNames.Next);
    }

    /// <inheritdoc />
    private protected override void InsertAt(int index, FolderNode item)
    {
        // Only appending at the end is allowed, and Add re-sorts anyway, so the position would not
        // hold.
        if (index != Count())
        {
            throw ErrorFactory.NotSupported();
        }
        Add(item);
    }

    /// <inheritdoc />
    private protected override void RemoveAt(int index)
    {
        var item = this[index];
        FolderNode parent = nodeFactory(false);
        var schema = parent.GetSchema();
        if (schema == null)
        {
            throw new NotSupportedException(ResourceStrings.Get(1309179865));
        }

        // Disconnect from linked list.
        var next = (ChainedDictionary)PdfDictionaryHelper.Element(PdfConverter.Dictionary(item), PdfNames.Next, true, new[] { PdfTypeKind.Dictionary });
        PdfConverter.Dictionary(item).Remove(PdfNames.Parent);
        // The head is unlinked by moving First; any other node is unlinked by repointing its
        // predecessor's Next.
        if (index == 0)
        {
            if (next == null)
            {
                PdfConverter.Dictionary(parent).Remove(PdfNames.First);
            }
            else
            {
                PdfConverter.Dictionary(item).Remove(PdfNames.Next);
                PdfConverter.Dictionary(parent)[PdfNames.First] = next.GetIndirect(true);
            }
        }
        else
        {
            // The predecessor is still reachable by index because its Next entry has not been
            // changed yet.
            var previousItem = this[index - 1];
            if (next == null)
            {
                PdfConverter.Dictionary(previousItem).Remove(PdfNames.Next);
            }
            else
            {
                PdfConverter.Dictionary(previousItem)[PdfNames.Next] = next.GetIndirect(true);
            }
        }

        // Make cleanups.
        foreach (var node in item.Enumerate(true))
        {
            // Cleanup covers the removed folder and all its descendants: files are cleared and any
            // id is handed back to the schema and reset to null.
            node.GetFiles().Clear();
            var id = node.GetId();
            if (id.HasValue)
            {
                schema.ReleaseId(id.Value);
                node.SetId(null);
            }
        }
    }

    /// <summary>
    /// Compares two folders by the collection's sort keys.
    /// </summary>
    /// <param name="sortKeys">Sort keys of the collection.</param>
    /// <param name="left">First folder.</param>
    /// <param name="right">Second folder.</param>
    /// <returns>Method result.</returns>
    private static int CompareSortKeys(SortKey[] sortKeys, FolderNode left, FolderNode right)
    {
        // Keys are tried in order and the first nonzero comparison decides; if no key decides, the
        // folders are equal.
        foreach (var sortKey in sortKeys)
        {
            object leftValue = left.GetProperties().TryGetValue(sortKey.GetName(), out var leftProperty) ? leftProperty.GetValue() : null;
            object rightValue = right.GetProperties().TryGetValue(sortKey.GetName(), out var rightProperty) ? rightProperty.GetValue() : null;
            if (leftValue == null && rightValue == null)
            {
                continue;
            }
            // The sign encodes direction: +1 ascending, -1 descending.
            var result = sortKey.IsAscending() ? 1 : -1;
            if (leftValue == null)
            {
                // A missing value sorts first when ascending: left missing gives 1 * -1 = -1, so
                // left comes before right.
                return result * -1;
            }
            if (rightValue == null)
            {
                return result;
            }
            // Values of different types are not comparable, so this key is skipped.
            if (leftValue.GetType() != rightValue.GetType())
            {
                continue;
            }
            if (leftValue is double leftNumber)
            {
                result *= leftNumber.CompareTo((double)rightValue);
            }
            else if (leftValue is DateTimeOffset leftDate)
            {
                result *= leftDate.CompareTo((DateTimeOffset)rightValue);
            }
            else
            {
                // Any value that is neither double nor DateTimeOffset is cast to string.
                result *= string.Compare((string)leftValue, (string)rightValue, StringComparison.Ordinal);
            }
            if (result != 0)
            {
                return result;
            }
        }
        return 0;
    }

    /// <summary>
    /// Add directory with it's files and, optionally, all subdirectories.
    /// </summary>
    /// <param name="directory">Directory to add.</param>
    /// <param name="recursive">Recursive.</param>
    /// <returns>Folder that represents directory.</returns>
    private FolderNode AddDirectory(DirectoryInfo directory, bool recursive)
    {
        var directoryItem = FolderNode.Create();
        directoryItem.SetName(directory.Name);
        directoryItem.SetDate(new DateTimeOffset(directory.CreationTimeUtc));
        // Added first, so the folder is linked under this parent before its files and subfolders
        // are attached to it.
        Add(directoryItem);
        foreach (var file in directory.GetFiles())
        {
            directoryItem.GetFiles().AddFile(file.FullName);
        }

        if (recursive)
        {
            foreach (var dir in directory.GetDirectories())
            {
                // Recurses through the new folder's own child list, so each level runs Add's
                // checks and sorting.
                directoryItem.GetFolders().AddDirectory(dir, recursive);
            }
        }

        return directoryItem;
    }

    /// <summary>
    /// Add directory by path with it's files. 
    /// </summary>
    /// <param name="path">Path to directory.</param>
    /// <param name="recursive">Recursive.</param>
    /// <returns>Directory item.</returns>
    public FolderNode AddFolderFromPath(string path, bool recursive)
    {
        // An empty path is rejected the same way as null.
        if (string.IsNullOrEmpty(path)) 
        {
            throw new ArgumentNullException(ResourceStrings.Get(1309180349));
        }
        var directory = new DirectoryInfo(path);
        if (!directory.Exists)
        {
            throw new ArgumentException(string.Concat(ResourceStrings.Get(1309546681), path, ResourceStrings.Get(1309180336)));
        }
        var directoryItem = AddDirectory(directory, recursive);
        // Add itself never bumps the counter; it rises once per call, after the whole tree is
        // built, so any enumeration of this list still in progress throws on its next step.
        ++Changes;
        return directoryItem;
    }

    /// <summary>
    /// Add directory by name.
    /// </summary>
    /// <param name="name">Name of directory.</param>
    /// <returns>Directory item.</returns>
    public FolderNode AddNamedFolder(string name)
    {
        if (string.IsNullOrEmpty(name)) 
        {
            throw new ArgumentNullException(ResourceStrings.Get(1309180319));
        }
        var folderItem = FolderNode.Create();
        folderItem.SetName(name);
        // Uses the local clock, while folders made from directories use the UTC creation time.
        folderItem.SetDate(new DateTimeOffset(DateTime.Now));
        Add(folderItem);
        ++Changes;
        return folderItem;
    }
}
