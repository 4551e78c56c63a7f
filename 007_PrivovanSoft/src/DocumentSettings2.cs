/*
 * Holds ResourceReference entries with case-insensitive lookup by label and generation of unused
 * names. Adding is only possible through the ICollection interface. Every removal path, including
 * Remove and Clear, goes through RemoveItemAt, which also detaches the entry's source and target
 * nodes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

internal sealed class DocumentSettings2 : System.Collections.Generic.ICollection<ResourceReference>, System.Collections.Generic.IEnumerable<ResourceReference>, System.Collections.IEnumerable
{
    private System.Collections.ObjectModel.Collection<ResourceReference> items;
    internal DocumentSettings2()
    {
        this.items = new System.Collections.ObjectModel.Collection<ResourceReference>();
    }
    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }
    public ResourceReference this[int index]
    {
        get
        {
            return this.items[index];
        }
    }
    /// <summary>
    /// Returns the first entry whose label equals name under ordinal case-insensitive comparison,
    /// or null when none matches.
    /// </summary>
    public ResourceReference FindByName(string name)
    {
        DocumentSettings2.NameMatcher matcher = new DocumentSettings2.NameMatcher();
        matcher.Name = name;
        return System.Linq.Enumerable.FirstOrDefault<ResourceReference>((System.Collections.Generic.IEnumerable<ResourceReference>)this, new System.Func<ResourceReference, bool>(matcher.MatchesName));
    }
    bool System.Collections.Generic.ICollection<ResourceReference>.IsReadOnly
    {
        get
        {
            return false;
        }
    }
    public bool Contains(ResourceReference item)
    {
        return this.items.Contains(item);
    }
    public void CopyTo(ResourceReference[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }
    public System.Collections.Generic.IEnumerator<ResourceReference> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    /// <summary>
    /// Explicit interface member, so callers must hold the ICollection type to add; no duplicate or
    /// name check is made here.
    /// </summary>
    void System.Collections.Generic.ICollection<ResourceReference>.Add(ResourceReference item)
    {
        this.items.Add(item);
    }
    public int IndexOf(ResourceReference item)
    {
        return this.items.IndexOf(item);
    }
    /// <summary>
    /// Removes only the first occurrence and routes it through RemoveItemAt so the source and
    /// target cleanup still runs.
    /// </summary>
    public bool Remove(ResourceReference item)
    {
        int index = this.IndexOf(item);
        bool result;
        if (index > -1)
        {
            this.RemoveItemAt(index);
            result = true;
            return result;
        }
        result = false;
        return result;
    }
    /// <summary>
    /// Appends 1, 2, … until FindByName finds nothing; e.g. with "Ref" and "ref1" present, "Ref"
    /// gives "Ref2". A free baseName comes back unchanged.
    /// </summary>
    internal string GenerateUniqueName(string baseName)
    {
        int counter = 0;
        string name = baseName;
        while (this.FindByName(name) != null)
        {
            counter++;
            name = baseName + counter;
        }
        return name;
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    /// <summary>
    /// The entry leaves the list first; then its source and target, when present, are each passed
    /// to Remove on their non-null Z() result.
    /// </summary>
    public void RemoveItemAt(int index)
    {
        ResourceReference reference = this[index];
        this.items.RemoveAt(index);
        if (reference.GetSource() != null)
        {
            ImageReference source = reference.GetSource();
            if (((NodeAxis)source).Z() != null)
            {
                ((NodeAxis)source).Z().Remove(source);
            }
        }
        if (reference.GetTarget() != null)
        {
            BookmarkNode target = reference.GetTarget();
            if (((NodeAxis)target).Z() != null)
            {
                ((NodeAxis)target).Z().Remove(target);
            }
        }
    }
    /// <summary>
    /// Removes one entry at a time rather than clearing the list, so each entry's detach step runs.
    /// </summary>
    public void Clear()
    {
        while (this.Count > 0)
        {
            this.RemoveItemAt(0);
        }
    }
    /// <summary>
    /// Carries the searched name into the predicate passed to FirstOrDefault.
    /// </summary>
    private sealed class NameMatcher
    {
        public string Name;
        public NameMatcher()
        {
        }
        internal bool MatchesName(ResourceReference reference)
        {
            return string.Equals(reference.GetLabel(), this.Name, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
