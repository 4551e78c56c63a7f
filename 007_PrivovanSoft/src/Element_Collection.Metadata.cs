/*
 * Keeps the subfolders of one parent folder as a singly linked chain of dictionaries: the parent's
 * I9 entry points at the first child, and each child's Y2 entry points at the next. The parent
 * comes from the supplied callback on every call, so counting, enumerating and changing the list
 * always read the live chain rather than a cached copy. Adding a folder rebuilds the whole chain
 * in sorted order, using the owner's sort keys when there are any and ordinal name order
 * otherwise. Removing a folder splices out a single link. AddDirectory and AddEntry are the public
 * entry points, and they bump the modification counter that running enumerations check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Ordered collection of folders linked as a chain of dictionaries.
/// </summary>
internal sealed class DirectoryList : ListBase<PropertySet>, IList, IList<PropertySet>
{
    /// <summary>
    /// Callback that yields the parent folder whose children this list shows. Reads and removals
    /// pass false and AppendItem passes true. GetItems is the only caller that handles a null
    /// result, and it then yields nothing.
    /// </summary>
    private readonly Func<bool, PropertySet> _getFolder;

    internal DirectoryList(Func<bool, PropertySet> getFolder)
    {
        _getFolder = getFolder;
    }

    /// <summary>
    /// Returns null because the list has no backing node of its own and reaches its data only
    /// through the callback.
    /// </summary>
    internal override TreeNodeBase Host
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Walks the entire chain on every call, so the cost grows with the number of folders.
    /// </summary>
    private protected override int GetCount()
    {
        return GetItems().Count();
    }

    private protected override bool IsReadOnly()
    {
        return false;
    }

    /// <summary>
    /// Runs lazily, so nothing is read until iteration starts. The sequence is empty when the
    /// parent is missing or has no I9 dictionary.
    /// </summary>
    private protected override IEnumerable<PropertySet> GetItems()
    {
        PropertySet parent = _getFolder(false);

        if (parent == null)
        {
            yield break;
        }

        // Get the first child.
        HashDictionary current = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(parent), Symbol.I9, true, new[] { ValueKind.Dictionary }) as HashDictionary;

        if (current == null)
        {
            yield break;
        }

        // Snapshot of the modification counter. AddDirectory and AddEntry increment it, so calling
        // either of them while this loop is suspended makes the next step throw.
        int thisModificationCounter = dkm;

        // Traverse through the chain.
        while (current != null)
        {
            if (thisModificationCounter != dkm)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }

            yield return PropertySet.Wrap(current);

            // Switch to next element.
            current = DictionaryChain.GetResolvedValue(current, Symbol.Y2, true, new[] { ValueKind.Dictionary }) as HashDictionary;
        }
    }

    private protected override void SetItemAt(int index, PropertySet value)
    {
        throw ExceptionFactory.NotSupportedDefault();
    }

    /// <summary>
    /// The checks run in this order: the value is not null, it has no owner yet, the parent has an
    /// owner, and no sibling folder or linked file of the parent has the same name under ordinal
    /// comparison. The folder is modified only after every check passes, so a rejected value is
    /// left as it was.
    /// </summary>
    private protected override void AppendItem(PropertySet value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780567));
        }

        if (value.FindOwner() != null)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351780516));
        }

        PropertySet parent = _getFolder(true);
        PdfMarkupStyle owner = parent.FindOwner();

        if (owner == null)
        {
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351780870));
        }

        // A folder with such name already exists.
        if (this.Any(folder => folder.GetBody().Equals(value.GetBody(), StringComparison.Ordinal)))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351781312));
        }

        // A file with such name already exists.
        if (((IEnumerable<DictionaryBackedMap>)parent.GetLinkedItems()).Any(file => file.oha().Equals(value.GetBody(), StringComparison.Ordinal)))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351781209));
        }

        // Detach the folder from its old parent.
        PropertySet oldParent = value.GetParent();

        if (oldParent != null)
        {
            // Unlinks the folder from its previous parent's child collection before it joins this
            // chain.
            oldParent.GetChildItems().Remove(value);
        }

        // Stores a back-reference to the new parent under My. RemoveItem deletes it again.
        ElementExtensions2.AsYhElement(value)[Symbol.My] = ElementExtensions2.AsYhElement(parent).WithReadOnly(true);

        // Each folder yielded by Enumerate(true) gets a fresh id from the owner. RemoveItem hands
        // these ids back through ReturnId.
        foreach (PropertySet folder in value.Enumerate(true))
        {
            folder.Z((int?)owner.NextId());
        }

        // Join both collections into one.
        PropertySet[] folders = GetItems().Concat(new PropertySet[] { value }).ToArray();
        ScopedKey[] sortKeys = owner.GetBoxSet().ToArray();

        // Sort.
        if (sortKeys.Length != 0)
        {
            // Sorting by the owner's keys is delegated to CompareByFields, which applies the keys
            // in order.
            Array.Sort(folders, (first, second) => CompareByFields(sortKeys, first, second));
        }
        else
        {
            // Example with no sort keys: existing folders b and d plus a new folder c sort to b,
            // c, d. The relinking below then points the parent's I9 at b, b's Y2 at c, and c's Y2
            // at d.
            Array.Sort(folders, (first, second) => string.Compare(first.GetBody(), second.GetBody(), StringComparison.Ordinal));
        }

        // Relink the chain.
        HashDictionary current = ElementExtensions2.AsYhElement(folders[0]);
        // The chain is rebuilt from scratch, so every neighbour link is overwritten. The array
        // always holds at least the new value, so index 0 exists.
        ElementExtensions2.AsYhElement(parent)[Symbol.I9] = current.WithReadOnly(true);

        for (int i = 1; i < folders.Length; i++)
        {
            HashDictionary next = ElementExtensions2.AsYhElement(folders[i]);
            current[Symbol.Y2] = next.WithReadOnly(true);
            current = next;
        }

        // Drops any Y2 the last folder still held, so the chain ends there instead of running on
        // into an older sequence.
        current.Remove(Symbol.Y2);
    }

    /// <summary>
    /// Only appending is allowed. Because AppendItem sorts, the folder may end up at a different
    /// index than the one requested.
    /// </summary>
    private protected override void InsertItem(int index, PropertySet value)
    {
        if (index != Count)
        {
            throw ExceptionFactory.NotSupportedDefault();
        }

        AppendItem(value);
    }

    /// <summary>
    /// Splices one folder out without re-sorting. The predecessor, or the parent's I9 when the
    /// first folder is removed, is pointed at the removed folder's successor, or loses its link
    /// when there is none. For example, removing c from b, c, d sets b's Y2 to d.
    /// </summary>
    private protected override void RemoveItem(int index)
    {
        PropertySet elementForRemove = this[index];
        PropertySet parent = _getFolder(false);
        PdfMarkupStyle owner = parent.FindOwner();

        if (owner == null)
        {
            throw new NotSupportedException(EmbeddedStrings.GetString(-1351780870));
        }

        // The successor is read before any link changes, because the removed folder's own Y2 is
        // what bridges the gap.
        HashDictionary next = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(elementForRemove), Symbol.Y2, true, new[] { ValueKind.Dictionary }) as HashDictionary;

        ElementExtensions2.AsYhElement(elementForRemove).Remove(Symbol.My);

        // Element is the first one.
        if (index == 0)
        {
            if (next == null)
            {
                ElementExtensions2.AsYhElement(parent).Remove(Symbol.I9);
            }
            else
            {
                ElementExtensions2.AsYhElement(elementForRemove).Remove(Symbol.Y2);
                ElementExtensions2.AsYhElement(parent)[Symbol.I9] = next.WithReadOnly(true);
            }
        }
        // Element is not the first one.
        else
        {
            // this[index - 1] walks the chain again from the start, and the chain is still intact
            // at this point.
            PropertySet previousElement = this[index - 1];

            if (next == null)
            {
                ElementExtensions2.AsYhElement(previousElement).Remove(Symbol.Y2);
            }
            else
            {
                ElementExtensions2.AsYhElement(previousElement)[Symbol.Y2] = next.WithReadOnly(true);
            }
        }

        // Clear removed folders.
        foreach (PropertySet folder in elementForRemove.Enumerate(true))
        {
            // Each folder yielded by Enumerate(true) drops its linked files. If it had an id, the
            // id goes back to the owner for reuse and is then cleared.
            folder.GetLinkedItems().Clear();

            int? id = folder.GetIndex();

            if (id.HasValue)
            {
                owner.ReturnId(id.Value);
                folder.Z((int?)null);
            }
        }
    }

    /// <summary>
    /// Appends the folder before filling it, so the duplicate-name checks and id assignment run
    /// first. It then records the full path of each file and, when deep, recurses into the new
    /// folder's own child list. The timestamp is the directory's UTC creation time.
    /// </summary>
    private PropertySet AddFolder(DirectoryInfo directory, bool deep)
    {
        PropertySet folder = PropertySet.CreateNew();
        folder.SetBody(directory.Name);
        folder.Z((DateTimeOffset?)new DateTimeOffset(directory.CreationTimeUtc));
        AppendItem(folder);

        // Add all files.
        foreach (FileInfo file in directory.GetFiles())
        {
            folder.GetLinkedItems().Z(file.FullName);
        }

        // Process deep.
        if (deep)
        {
            foreach (DirectoryInfo subdirectory in directory.GetDirectories())
            {
                // The new folder's GetChildItems supplies the nested list that this recursion
                // appends to.
                folder.GetChildItems().AddFolder(subdirectory, deep);
            }
        }

        return folder;
    }

    /// <summary>
    /// Adds a folder for an existing directory.
    /// </summary>
    /// <param name="path">A path to the existing directory.</param>
    /// <param name="deep">True - all subdirectories will be added;
    /// false - only the files of this directory will be added.</param>
    /// <returns>Returns the added folder.</returns>
    public PropertySet AddDirectory(string path, bool deep)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780450));
        }

        DirectoryInfo directory = new DirectoryInfo(path);

        if (!directory.Exists)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351881717) + path + EmbeddedStrings.GetString(-1351780459));
        }

        PropertySet folder = AddFolder(directory, deep);

        // The counter is bumped once, after the whole recursive load, which invalidates any
        // enumeration of this list that is still in progress.
        dkm++;

        return folder;
    }

    /// <summary>
    /// Adds a new folder with the given name.
    /// </summary>
    public PropertySet AddEntry(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780420));
        }

        PropertySet folder = PropertySet.CreateNew();
        folder.SetBody(name);
        // Unlike AddDirectory, this uses the current local time, and the local offset is applied
        // when the DateTimeOffset is built.
        folder.Z((DateTimeOffset?)new DateTimeOffset(DateTime.Now));
        AppendItem(folder);

        dkm++;
        return folder;
    }

    /// <summary>
    /// Applies the sort keys in order and returns at the first key that separates the two folders.
    /// A key is skipped when both values are missing or when their runtime types differ. IsEnabled
    /// selects ascending (+1) or descending (-1). A missing value sorts before a present one when
    /// ascending and after it when descending.
    /// </summary>
    private static int CompareByFields(ScopedKey[] sortKeys, PropertySet first, PropertySet second)
    {
        for (int i = 0; i < sortKeys.Length; i++)
        {
            ScopedKey key = sortKeys[i];
            FormattableValue field;

            object left = first.GetDetails().Z(key.Key(), out field) ? field.GetValue() : null;
            object right = second.GetDetails().Z(key.Key(), out field) ? field.GetValue() : null;

            if (left == null && right == null)
            {
                continue;
            }

            // Example: with an ascending key, 3.0 against 5.0 gives CompareTo -1, so the first
            // folder sorts before the second. With a descending key the result becomes +1.
            int result = key.IsEnabled() ? 1 : -1;

            if (left == null)
            {
                return result * -1;
            }

            if (right == null)
            {
                return result;
            }

            if (left.GetType() != right.GetType())
            {
                continue;
            }

            if (left is double)
            {
                result *= ((double)left).CompareTo((double)right);
            }
            else if (left is DateTimeOffset)
            {
                result *= ((DateTimeOffset)left).CompareTo((DateTimeOffset)right);
            }
            else
            {
                // Values that are neither double nor DateTimeOffset are compared as strings by
                // ordinal code units.
                result *= string.Compare((string)left, (string)right, StringComparison.Ordinal);
            }

            if (result != 0)
            {
                return result;
            }
        }

        // Every key was tied or skipped, so the two folders compare as equal.
        return 0;
    }
}
