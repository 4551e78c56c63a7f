/*
 * Holds the attributes of one element as an ordered list and keeps each attribute's owner link in
 * step with membership. Lookups scan the list linearly and return the first match, either by
 * qualified name or by namespace and local name together. Adding goes through Adopt, which claims
 * ownership or rejects an attribute owned elsewhere. Removing clears ownership. Every change not
 * flagged silent is reported to the owning element with the old and new values, where null stands
 * for absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ElementCollection2 : ItemCollectionBase, IEnumerable<HtmlAttributeNode>, IEnumerable
{
    private readonly List<Item> items;

    /// <summary>
    /// A weak reference, so the collection does not keep its element alive; once the element is
    /// collected, change notices are dropped.
    /// </summary>
    private readonly WeakReference<ElementNode2> owner;

    public ElementCollection2(ElementNode2 owner)
    {
        this.items = new List<Item>();
        this.owner = new WeakReference<ElementNode2>(owner);
    }

    public HtmlAttributeNode this[string name]
    {
        get
        {
            return this.FindByName(name);
        }
    }

    public int Count()
    {
        return this.items.Count;
    }

    public HtmlAttributeNode GetItemAt(int index)
    {
        // An out-of-range index gives null instead of throwing; for example, -1 or Count both
        // return null.
        if (index >= 0 && index < this.items.Count)
        {
            return this.items[index];
        }
        return null;
    }

    internal void Add(Item item)
    {
        this.items.Add(item);
    }

    /// <summary>
    /// The value arguments arrive as new then old, but the element receives them as old then new,
    /// after the namespace and local name.
    /// </summary>
    internal void NotifyOwner(Item item, string newValue, string oldValue)
    {
        ElementNode2 element;
        if (this.owner.TryGetTarget(out element))
        {
            element.NotifyAttributeChanged(item.GetNamespaceUri(), item.GetLocalName(), oldValue, newValue);
        }
    }

    internal HtmlAttributeNode RemoveByName(string name)
    {
        return this.RemoveByName(name, false);
    }

    /// <summary>
    /// Removes only the first item whose qualified name matches. Silent removal skips the notice.
    /// </summary>
    internal HtmlAttributeNode RemoveByName(string name, bool silent)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (Convert2.NamesEqual(name, this.items[i].GetName()))
            {
                Item removed = this.items[i];
                this.items.RemoveAt(i);
                removed.SetOwner(null);
                if (!silent)
                {
                    // A removal is reported as the old value going to null.
                    this.NotifyOwner(removed, null, removed.GetValue());
                }
                return removed;
            }
        }
        return null;
    }

    internal HtmlAttributeNode RemoveByPath(string localName, string namespaceUri)
    {
        return this.RemoveByPath(localName, namespaceUri, false);
    }

    internal HtmlAttributeNode RemoveByPath(string localName, string namespaceUri, bool silent)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (Convert2.NamesEqual(namespaceUri, this.items[i].GetNamespaceUri()) && Convert2.NamesEqual(localName, this.items[i].GetLocalName()))
            {
                Item removed = this.items[i];
                this.items.RemoveAt(i);
                removed.SetOwner(null);
                if (!silent)
                {
                    this.NotifyOwner(removed, null, removed.GetValue());
                }
                return removed;
            }
        }
        return null;
    }

    public HtmlAttributeNode FindByName(string name)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (Convert2.NamesEqual(name, this.items[i].GetName()))
            {
                return this.items[i];
            }
        }
        return null;
    }

    public HtmlAttributeNode FindByPath(string localName, string namespaceUri)
    {
        for (int i = 0; i < this.items.Count; i++)
        {
            if (Convert2.NamesEqual(namespaceUri, this.items[i].GetNamespaceUri()) && Convert2.NamesEqual(localName, this.items[i].GetLocalName()))
            {
                return this.items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by qualified name, while Put matches by namespace and local name, so the two can
    /// pick different existing items. If the attribute is not an Item or is already in this
    /// collection, nothing changes and null is returned.
    /// </summary>
    public HtmlAttributeNode Replace(HtmlAttributeNode attribute)
    {
        Item item = this.Adopt(attribute);
        if (item != null)
        {
            string text = attribute.Name;
            for (int i = 0; i < this.items.Count; i++)
            {
                if (Convert2.NamesEqual(text, this.items[i].GetName()))
                {
                    Item previous = this.items[i];
                    // The new item takes the old one's index, so order is kept; the displaced item
                    // is released and returned to the caller.
                    this.items[i] = item;
                    previous.SetOwner(null);
                    this.NotifyOwner(item, item.GetValue(), previous.GetValue());
                    return previous;
                }
            }
            // With no match the item is appended, reported as null going to its value, and null is
            // returned.
            this.items.Add(item);
            this.NotifyOwner(item, item.GetValue(), null);
        }
        return null;
    }

    /// <summary>
    /// With silent set, the list and the owner links still change, but the element is not notified.
    /// </summary>
    public HtmlAttributeNode Put(HtmlAttributeNode attribute, bool silent)
    {
        Item item = this.Adopt(attribute);
        if (item != null)
        {
            string text = attribute.NamespaceUri;
            string text2 = attribute.LocalName;
            for (int i = 0; i < this.items.Count; i++)
            {
                if (Convert2.NamesEqual(text, this.items[i].GetNamespaceUri()) && Convert2.NamesEqual(text2, this.items[i].GetLocalName()))
                {
                    Item previous = this.items[i];
                    this.items[i] = item;
                    previous.SetOwner(null);
                    if (!silent)
                    {
                        this.NotifyOwner(item, item.GetValue(), previous.GetValue());
                    }
                    return previous;
                }
            }
            this.items.Add(item);
            if (!silent)
            {
                this.NotifyOwner(item, item.GetValue(), null);
            }
        }
        return null;
    }

    public HtmlAttributeNode Set(HtmlAttributeNode attribute)
    {
        return this.Put(attribute, false);
    }

    /// <summary>
    /// Despite the lookup-style name, this removes the matching attribute, with a notice, and
    /// throws NotFound when nothing matches.
    /// </summary>
    public HtmlAttributeNode RequireByName(string name)
    {
        HtmlAttributeNode removed = this.RemoveByName(name);
        if (removed == null)
        {
            throw new LookupException(LookupError.NotFound);
        }
        return removed;
    }

    public HtmlAttributeNode RequireByPath(string localName, string namespaceUri)
    {
        HtmlAttributeNode removed = this.RemoveByPath(localName, namespaceUri);
        if (removed == null)
        {
            throw new LookupException(LookupError.NotFound);
        }
        return removed;
    }

    public IEnumerator<HtmlAttributeNode> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    /// <summary>
    /// Returns null for attributes that are not Items, so Replace and Put ignore them without
    /// raising an error.
    /// </summary>
    private Item Adopt(HtmlAttributeNode attribute)
    {
        Item item = attribute as Item;
        if (item != null)
        {
            // Re-adding an attribute that is already a member is a no-op rather than a duplicate.
            if (item.GetOwner() == this)
            {
                return null;
            }
            // An attribute still owned by another collection must be removed there first, or InUse
            // is thrown.
            if (item.GetOwner() != null)
            {
                throw new LookupException(LookupError.InUse);
            }
            // Ownership is taken before the caller searches the list, so the new item is already
            // owned when it is stored or swapped in.
            item.SetOwner(this);
        }
        return item;
    }
}
