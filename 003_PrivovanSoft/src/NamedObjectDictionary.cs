/*
 * A list view of the registry's iuu dictionary, each item being a key and a bvf wrapping the
 * stored entry. Reads filter the dictionary on the fly, and appends and removals change it in
 * place. New items can only be added at the end, and items cannot be replaced by index. Replacing
 * by key removes the old key and then appends. The izt key is reserved: it cannot be added or
 * removed through this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class NamedObjectDictionary : ListBase<KeyValuePair<PropertyKey, bvf>>
{
    private readonly FolderRegistry registry;

    internal NamedObjectDictionary(FolderRegistry registry)
    {
        this.registry = registry;
    }
    internal override ParentedNode GetRawArray()
    {
        return null;
    }
    private protected override int GetCount()
    {
        // Count enumerates the filtered entries, so it matches GetEntries and not the raw
        // dictionary size.
        return GetEntries().Count();
    }
    private protected override bool IsReadOnly()
    {
        return false;
    }
    public bvf this[PropertyKey key]
    {
        get
        {
            if (key == null)
            {
                throw new ArgumentNullException(Messages.qrh(-835440784));
            }
            var objects = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
            ChainedHashMap entry;
            // Returns null when there is no iuu dictionary, when the key is missing, or when its
            // value is not a dictionary.
            if (objects == null || (entry = PropertyLookup.acds(objects, key, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap) == null)
            {
                return null;
            }
            return bvf.tkx(entry);
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(Messages.qrh(-835440771));
            }
            // Setting by key removes any existing key first, so Add below does not meet a
            // duplicate key.
            RemoveKey(key);
            AppendItem(new KeyValuePair<PropertyKey, bvf>(key, value));
        }
    }
    private protected override IEnumerable<KeyValuePair<PropertyKey, bvf>> GetEntries()
    {
        var objects = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        if (objects == null)
        {
            return Enumerable.Empty<KeyValuePair<PropertyKey, bvf>>();
        }
        // Entries are kept only if their pgq text is non-null, non-empty and does not start with
        // the character '0'.
        return objects.Where(entry => entry.pgq != null && entry.pgq.Length > 0 && entry.pgq[0] != '0').Select(entry => new KeyValuePair<PropertyKey, bvf>(PropertyKey.jhc(entry.pgq), new bvf(entry.pkh as ChainedHashMap)));
    }
    private protected override void SetElementAt(int index, KeyValuePair<PropertyKey, bvf> item)
    {
        throw ExceptionFactory.prg();
    }
    private protected override void Insert3(int index, KeyValuePair<PropertyKey, bvf> item)
    {
        // Only an insert at index == Count, an append, is allowed; any other position throws.
        if (index != Count)
        {
            throw ExceptionFactory.prg();
        }
        AppendItem(item);
    }
    private protected override void AppendItem(KeyValuePair<PropertyKey, bvf> item)
    {
        if (item.Key == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835441826));
        }
        if (item.Value == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835441848));
        }
        if (item.Key.Equals(PropertyKey.izt))
        {
            throw new ArgumentException(Messages.qrh(-835440794));
        }
        var objects = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        if (objects == null)
        {
            objects = ChainedHashMap.CreateEmpty();
            // The new dictionary is attached to the registry before the item is added, so the item
            // goes into the stored dictionary.
            PropertyAccess.mfh((ChartNode)registry)[PropertyKey.iuu] = objects.GetContainerOrWrap(true);
        }
        // When pqd() of the value's node is non-null, that is stored; otherwise the node itself is
        // stored.
        objects.Add(item.Key, PropertyAccess.mfh((ChartNode)item.Value).pqd() != null ? PropertyAccess.mfh((ChartNode)item.Value).pqd() : PropertyAccess.mfh((ChartNode)item.Value));
    }
    private protected override void RemoveAt3(int index)
    {
        // The item is read through the base indexer first, because the key is needed to remove it.
        var item = base[index];
        ((ChainedHashMap)PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary })).Remove(item.Key);
    }
    public KeyValuePair<PropertyKey, bvf> AddNamed(apa source, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(Messages.qrh(-835440764));
        }
        // The key is built from the same name that is passed to bvf.tkx, so key and value match.
        var item = new KeyValuePair<PropertyKey, bvf>(PropertyKey.jhc(name), bvf.tkx(source, name));
        AppendItem(item);
        return item;
    }
    public bool HasKey(PropertyKey key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835440719));
        }
        var objects = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        // Unlike GetEntries, this checks the dictionary directly, so it also sees keys that
        // enumeration filters out.
        return objects != null && objects.ContainsKey(key);
    }
    public bool RemoveKey(PropertyKey key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835440710));
        }
        if (PropertyKey.izt.Equals(key))
        {
            // The reserved izt key is never removed; the call reports false.
            return false;
        }
        var objects = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.iuu, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        if (objects == null)
        {
            return false;
        }
        return objects.Remove(key);
    }
}
