/*
 * A list of TagEntry values stored in the registry's ivy dictionary as two parallel entries: iur
 * holds the keys and huf holds the flags. Each entry is either a single value or an array. Reads
 * pair each key with the flag at the same position. Inserts and removals keep both entries in
 * step. A single value is turned into an array when a second item arrives. The whole dictionary is
 * dropped when its last key is removed. Nothing is cached, so each call reads the registry again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FormFieldList : ListBase<TagEntry>
{
    private readonly FolderRegistry registry;

    internal FormFieldList(FolderRegistry registry)
    {
        this.registry = registry;
    }
    /// <summary>
    /// There is no single backing array, because the items come from two entries; the base class
    /// gets null.
    /// </summary>
    internal override ParentedNode GetRawArray()
    {
        return null;
    }
    private protected override int GetCount()
    {
        // Count is found by building every entry, so each call costs as much as a full read.
        return GetEntries().Count();
    }
    private protected override bool IsReadOnly()
    {
        return false;
    }
    private protected override IEnumerable<TagEntry> GetEntries()
    {
        // If there is no ivy dictionary, the list is empty.
        var fields = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.ivy, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        if (fields == null)
        {
            return Enumerable.Empty<TagEntry>();
        }
        PropertyKey[] keys;
        var keyValue = PropertyLookup.acds(fields, PropertyKey.iur, true, new ValueKind[] { ValueKind.Name, ValueKind.Array });
        var keyArray = keyValue as TokenArray;
        if (keyArray != null)
        {
            // When iur is an array, its items are cast to PropertyKey in order.
            keys = keyArray.Select(item => (PropertyKey)item).ToArray();
        }
        else if (keyValue is PropertyKey singleKey)
        {
            keys = new PropertyKey[] { singleKey };
        }
        else
        {
            return Enumerable.Empty<TagEntry>();
        }
        bool[] flags;
        var flagValue = PropertyLookup.acds(fields, PropertyKey.huf, true, new ValueKind[] { ValueKind.Boolean, ValueKind.Array });
        var flagArray = flagValue as TokenArray;
        if (flagArray != null)
        {
            // Flags are read the same way; a single boolean becomes a one-item array, and a
            // missing or odd-typed huf gives no flags.
            flags = flagArray.Select(item => (bool)item).ToArray();
        }
        else if (flagValue is cnl singleFlag)
        {
            flags = new bool[] { singleFlag.alwt() };
        }
        else
        {
            flags = new bool[0];
        }
        // Keys without a matching flag get false. For example, three keys and flags [true] give
        // (k0,true), (k1,false), (k2,false).
        return keys.Select((key, position) => new TagEntry(key, position < flags.Length ? flags[position] : false));
    }
    private protected override void Insert4(int index, TagEntry entry)
    {
        if (entry.allm() == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835441648));
        }
        // The key must already exist in the registry's amra() collection, so a field can only name
        // a registered entry.
        if (!registry.amra().HasKey(entry.allm()))
        {
            throw new ArgumentException(string.Format(Messages.qrh(-835441663), entry.allm(), Messages.qrh(-835441580)));
        }
        var fields = PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.ivy, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        if (fields == null)
        {
            // A missing dictionary means the list is empty, so position 0 is the only valid place
            // to insert.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835441588));
            }
            fields = ChainedHashMap.CreateEmpty();
            fields[PropertyKey.iur] = TokenArray.CreateEmpty();
            // The new dictionary is attached before the key is added, so later lookups through the
            // registry find it.
            PropertyAccess.mfh((ChartNode)registry)[PropertyKey.ivy] = fields.GetContainerOrWrap(true);
        }
        var keyValue = PropertyLookup.acds(fields, PropertyKey.iur, true, new ValueKind[] { ValueKind.Name, ValueKind.Array });
        if (keyValue is TokenArray keyArray)
        {
            keyArray.Insert(index, entry.allm());
        }
        else if (keyValue is PropertyKey singleKey)
        {
            // A single stored key becomes an array so the new key can go before or after it.
            keyArray = TokenArray.CreateEmpty();
            keyArray.Insert(0, singleKey);
            keyArray.Insert(index, entry.allm());
            fields[PropertyKey.iur] = keyArray;
        }
        else
        {
            // Here iur is missing, so the list is empty; the first key is stored as a bare name,
            // not as an array.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835441543));
            }
            fields[PropertyKey.iur] = entry.allm();
        }
        var flagValue = PropertyLookup.acds(fields, PropertyKey.huf, true, new ValueKind[] { ValueKind.Boolean, ValueKind.Array });
        var flagArray = flagValue as TokenArray;
        if (flagArray != null)
        {
            // The flag array may be shorter than the key array, because missing flags mean false.
            // It is padded with cnl.xvy() values up to index so that the new flag lines up with
            // its key. For example, flags [a] and index 3 pad to [a, p, p] and then insert at 3.
            while (index > flagArray.Count)
            {
                flagArray.Add(cnl.xvy());
            }
            flagArray.Insert(index, cnl.xvx(entry.tlr()));
        }
        else if (flagValue is cnl singleFlag)
        {
            flagArray = TokenArray.CreateEmpty();
            flagArray.Insert(0, singleFlag);
            while (index > flagArray.Count)
            {
                flagArray.Add(cnl.xvy());
            }
            flagArray.Insert(index, cnl.xvx(entry.tlr()));
            fields[PropertyKey.huf] = flagArray;
        }
        else if (index == 0)
        {
            // With no flags stored and index 0, one bare flag is enough.
            fields[PropertyKey.huf] = cnl.xvx(entry.tlr());
        }
        else
        {
            flagArray = TokenArray.CreateEmpty();
            while (index > flagArray.Count)
            {
                flagArray.Add(cnl.xvy());
            }
            flagArray.Insert(index, cnl.xvx(entry.tlr()));
            fields[PropertyKey.huf] = flagArray;
        }
    }
    private protected override void RemoveAt4(int index)
    {
        var fields = (ChainedHashMap)PropertyLookup.acds(PropertyAccess.mfh((ChartNode)registry), PropertyKey.ivy, true, new ValueKind[] { ValueKind.Dictionary });
        var keyValue = PropertyLookup.acds(fields, PropertyKey.iur, true, new ValueKind[] { ValueKind.Name, ValueKind.Array });
        var keyArray = keyValue as TokenArray;
        if (keyArray != null)
        {
            keyArray.RemoveAt(index);
            // When the last key is removed, the whole ivy dictionary goes, flags included.
            if (keyArray.Count == 0)
            {
                PropertyAccess.mfh((ChartNode)registry).Remove(PropertyKey.ivy);
                return;
            }
        }
        else
        {
            // A single bare key can only be removed at index 0, and doing so empties the list.
            if (!(keyValue is PropertyKey))
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835441553));
            }
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835441566));
            }
            PropertyAccess.mfh((ChartNode)registry).Remove(PropertyKey.ivy);
            return;
        }
        var flagArray = PropertyLookup.acds(fields, PropertyKey.huf, true, new ValueKind[] { ValueKind.Boolean, ValueKind.Array }) as TokenArray;
        if (flagArray != null)
        {
            // A position past the end of the flag array had an implicit false flag, so there is
            // nothing to remove.
            if (index >= flagArray.Count)
            {
                return;
            }
            flagArray.RemoveAt(index);
            if (flagArray.Count == 0)
            {
                fields.Remove(PropertyKey.huf);
            }
        }
        else if (index == 0)
        {
            // A bare flag belongs to position 0 only. For any other index it stays where it is.
            fields.Remove(PropertyKey.huf);
        }
    }
}
