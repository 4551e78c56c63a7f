/*
 * Stores a node's attributes twice: in insertion order in a list, and in a dictionary keyed by
 * each attribute's GetName(). Name lookups lowercase the query before comparing, so "ID" finds an
 * attribute whose GetName() returns "id". AppendAttribute, Insert and the index setter bind the
 * attribute to the owning node. They, RemoveAt and ClearAll also set the owner's AttributesChanged
 * and MarkupChanged flags, while ResetSilently empties both stores without touching them.
 * Positional members read the list, the name indexer reads the dictionary, and the other name
 * searches scan the list.
 */
using System;
using System.Collections.Generic;

internal sealed partial class MarkupAttributeCollection : System.Collections.IEnumerable, IEnumerable<MarkupAttribute>, IList<MarkupAttribute>, ICollection<MarkupAttribute>
{
    /// <summary>
    /// The node passed in becomes the owner: it is assigned to each attribute added later, and the
    /// flagged edits set its change flags.
    /// </summary>
    internal MarkupAttributeCollection(MarkupNode mod)
    {
        this.itemsByName = new Dictionary<string, MarkupAttribute>();
        this.items = new List<MarkupAttribute>();
        this.owner = mod;
    }

    public MarkupAttribute this[string name]
    {
        get
        {
            // Only a null name throws; a name with no match yields null rather than an exception.
            if (name == null)
            {
                throw new ArgumentNullException(StringResources.Get(-1042744512));
            }
            // The name is lowercased for both the key check and the fetch, so keys are only found
            // when GetName() returned them in lower case.
            if (!this.itemsByName.ContainsKey(name.ToLower()))
            {
                return null;
            }
            return this.itemsByName[name.ToLower()];
        }
        set
        {
            this.AppendAttribute(value);
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public MarkupAttribute this[int index]
    {
        get
        {
            return this.items[index];
        }
        // Replaces the list slot, updates the name lookup, binds the new attribute to the owner
        // and raises the change flags.
        set
        {
            // The old entry is removed under the old attribute's name before the new one is
            // stored, so replacing "a" with "b" leaves only "b" in the lookup.
            this.itemsByName.Remove(this.items[index].GetName());
            this.itemsByName[value.GetName()] = value;
            value.OwnerNode = this.owner;
            this.items[index] = value;
            this.owner.AttributesChanged = true;
            this.owner.MarkupChanged = true;
        }
    }

    public void Add(MarkupAttribute item)
    {
        this.AppendAttribute(item);
    }

    void ICollection<MarkupAttribute>.Clear()
    {
        this.items.Clear();
    }

    public bool Contains(MarkupAttribute item)
    {
        return this.items.Contains(item);
    }

    public void CopyTo(MarkupAttribute[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }

    System.Collections.Generic.IEnumerator<MarkupAttribute> System.Collections.Generic.IEnumerable<MarkupAttribute>.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public int IndexOf(MarkupAttribute item)
    {
        return this.items.IndexOf(item);
    }

    public void Insert(int index, MarkupAttribute item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744521));
        }
        // The lookup is keyed by the name exactly as GetName() returns it; no lowercasing happens
        // on the way in.
        this.itemsByName[item.GetName()] = item;
        item.OwnerNode = this.owner;
        this.items.Insert(index, item);
        this.owner.AttributesChanged = true;
        this.owner.MarkupChanged = true;
    }

    bool ICollection<MarkupAttribute>.Remove(MarkupAttribute item)
    {
        return this.items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        MarkupAttribute attribute = this.items[index];
        this.itemsByName.Remove(attribute.GetName());
        this.items.RemoveAt(index);
        this.owner.AttributesChanged = true;
        this.owner.MarkupChanged = true;
    }

    public void AddNamedValue(string name, string value)
    {
        this.CreateAndAppend(name, value);
    }

    /// <summary>
    /// Add, the name indexer setter, AddByName, CreateAndAppend and AddNamedValue all end here; the
    /// same item is returned so callers can keep using it.
    /// </summary>
    public MarkupAttribute AppendAttribute(MarkupAttribute item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744518));
        }
        // Dictionary assignment overwrites, so with two attributes of one name the lookup holds
        // the one added last while the list keeps both.
        this.itemsByName[item.GetName()] = item;
        item.OwnerNode = this.owner;
        this.items.Add(item);
        this.owner.AttributesChanged = true;
        this.owner.MarkupChanged = true;
        return item;
    }

    public MarkupAttribute AddByName(string name)
    {
        // The attribute is created through the owner's document, so the owner must already belong
        // to one; CreateAndAppend below works the same way with a value.
        MarkupAttribute attribute = this.owner.OwnerDocument.CreateAttribute(name);
        return this.AppendAttribute(attribute);
    }

    public MarkupAttribute CreateAndAppend(string name, string value)
    {
        MarkupAttribute attribute = this.owner.OwnerDocument.CreateAttribute(name, value);
        return this.AppendAttribute(attribute);
    }

    public bool ContainsName(string name)
    {
        // Scans the list rather than the dictionary, comparing each GetName() with the lowercased
        // name, and stops at the first match.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].GetName().Equals(name.ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    public MarkupAttribute Prepend(MarkupAttribute item)
    {
        // Goes through Insert, so it gets the same null check, owner binding and change flags, and
        // then returns the item.
        this.Insert(0, item);
        return item;
    }

    public void RemoveItem(MarkupAttribute item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744543));
        }
        // Finds the item by identity rather than by name, so only that exact entry is removed even
        // if others share its name; an item not in the collection throws IndexOutOfRangeException.
        int num = this.IndexOfReference(item);
        if (num == -1)
        {
            throw new IndexOutOfRangeException();
        }
        this.RemoveAt(num);
    }

    public void RemoveByName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744556));
        }
        string strA = name.ToLower();
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].GetName() != strA)
            {
                continue;
            }
            this.RemoveAt(i);
            // RemoveAt shifts later items down one slot, so the index steps back to re-test the
            // slot. With names a, b, b, removing at 1 sets i to 0, the loop raises it to 1, and
            // the second b is removed too.
            i--;
        }
    }

    public void ClearAll()
    {
        this.itemsByName.Clear();
        this.items.Clear();
        this.owner.AttributesChanged = true;
        this.owner.MarkupChanged = true;
    }

    public IEnumerable<MarkupAttribute> EnumerateByName(string key)
    {
        // Runs lazily: the key is lowercased and the list scanned only as the caller enumerates.
        // Count is read on each step, so edits made during enumeration change what is yielded.
        key = key.ToLower();
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].GetName().Equals(key))
            {
                yield return this.items[i];
            }
        }
    }

    public void RefreshAll()
    {
        // Calls Refresh on each attribute in list order.
        foreach (MarkupAttribute attribute in this.items)
        {
            attribute.Refresh();
        }
    }

    /// <summary>
    /// Empties both stores without setting the owner's change flags, unlike ClearAll.
    /// </summary>
    internal void ResetSilently()
    {
        this.itemsByName.Clear();
        this.items.Clear();
    }

    internal int IndexOfReference(MarkupAttribute item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744549));
        }
        // Matches with == rather than the list's Equals-based IndexOf, returning the first slot
        // holding that item or -1 if none does.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i] == item)
            {
                return i;
            }
        }
        return -1;
    }

    internal int IndexOfName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(StringResources.Get(-1042744562));
        }
        string b = name.ToLower();
        // Returns the first position whose GetName() equals the lowercased name, or -1;
        // MarkupNavigator uses this to select an attribute by name.
        for (int i = 0; i < this.items.Count; i++)
        {
            if (this.items[i].GetName() == b)
            {
                return i;
            }
        }
        return -1;
    }
}
