/*
 * Keeps a list of DataPoint entries in a TokenArray. Enumeration builds each DataPoint from
 * moz.mfi. Add and insert create the array on first use and encode each item as a string or a
 * name/value pair. Removal or clearing that leaves the array empty deletes the ipf key from moz's
 * map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class AttributeCollection : ObjectSetBase<DataPoint>
{
    /// <summary>
    /// Lazy iterator: it yields a new DataPoint for each entry of moz.mfi as it is consumed, built
    /// from jhc() and jhc(true) of that entry.
    /// </summary>
    private protected override IEnumerable<DataPoint> CreateEnumerator()
    {
        foreach (var name in moz.mfi(PropertyKey.lmr.ToString()))
        {
            yield return new DataPoint(name.jhc(), name.jhc(true));
        }
    }

    private protected override void AddItem(DataPoint item)
    {
        // When no TokenArray exists yet, __nab6a0bc27ea8e1040b1496c1 creates one. The duplicate
        // check, which compares with == against every enumerated item, runs only when an array
        // already existed.
        if (((ChartNode)this).__n1758cd16148759d64e129660() is not TokenArray items)
        {
            items = (TokenArray)__nab6a0bc27ea8e1040b1496c1();
        }
        else if (this.Any(existing => existing == item))
        {
            throw ExceptionFactory.aksl();
        }
        // A non-empty acnh() is stored as a two-element TokenArray of acnh() and acni(). Otherwise
        // only acni() is stored, as a single StringValue. A null acni() becomes an empty string in
        // both forms.
        items.Add(!string.IsNullOrEmpty(item.acnh()) ? TokenArray.CreateFromArray(StringValue.pjm(item.acnh()), StringValue.pjm(item.acni() ?? string.Empty)) : (DataValue)StringValue.pjm(item.acni() ?? string.Empty));
    }

    private protected override void InsertItemAt(int index, DataPoint item)
    {
        if (((ChartNode)this).__n1758cd16148759d64e129660() is not TokenArray items)
        {
            // A newly created array is empty, so 0 is the only valid position and any other index
            // throws.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835454431));
            }
            items = (TokenArray)__nab6a0bc27ea8e1040b1496c1();
        }
        else if (this.Any(existing => existing == item))
        {
            throw ExceptionFactory.aksl();
        }
        // The element is encoded exactly as in AddItem, so added and inserted items read back the
        // same way.
        items.Insert(index, !string.IsNullOrEmpty(item.acnh()) ? TokenArray.CreateFromArray(StringValue.pjm(item.acnh()), StringValue.pjm(item.acni() ?? string.Empty)) : (DataValue)StringValue.pjm(item.acni() ?? string.Empty));
    }

    private protected override void RemoveItemAt(int index)
    {
        if (PropertyAccess.mfh((CollectionBase)this) is not TokenArray items)
        {
            // Removing from a collection that has no backing array counts as out of range.
            throw new ArgumentOutOfRangeException(Messages.qrh(-835454422));
        }
        items.RemoveAt(index);
        // When the last element goes, the ipf key is deleted instead of keeping an empty array.
        if (items.Count == 0)
        {
            PropertyAccess.mfh((ChartNode)moz).Remove(PropertyKey.ipf);
        }
    }

    private protected override void ClearItems()
    {
        if (PropertyAccess.mfh((CollectionBase)this) is not TokenArray items)
        {
            // Clearing a collection with no backing array does nothing.
            return;
        }
        items.Clear();
        PropertyAccess.mfh((ChartNode)moz).Remove(PropertyKey.ipf);
    }

    public DataPoint AddAttribute(string name)
    {
        // A null or empty name is rejected before any DataPoint is built or stored.
        if (string.IsNullOrEmpty(name))
        {
            throw ExceptionFactory.aksc(Messages.qrh(-835690990));
        }
        var attribute = new DataPoint(name);
        Add(attribute);
        return attribute;
    }

    public DataPoint AddAttributeWithValue(string name, string value)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw ExceptionFactory.aksc(Messages.qrh(-835690990));
        }
        if (string.IsNullOrEmpty(value))
        {
            // The value must also be non-empty, which is stricter than AddItem, where a null
            // acni() is stored as an empty string.
            throw ExceptionFactory.aksc(Messages.qrh(-835454377));
        }
        var attribute = new DataPoint(name, value);
        Add(attribute);
        return attribute;
    }
}
