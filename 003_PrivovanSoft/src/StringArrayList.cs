/*
 * A string list backed by the owner's ifa array. An absent array and an empty one are kept apart:
 * IsAbsent and SetAbsent expose the difference, and Clear removes the array entirely. Items may be
 * stored as strings or as dictionaries; dictionaries are read through
 * ChartElement.mln(...).akev(). The array is created on first append, or on insert at position 0.
 * Enumeration throws through ExceptionFactory.aksj() if ymt or the array count changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class StringArrayList : ListBase<string>
{
    private readonly ContentBase owner;

    internal StringArrayList(ContentBase owner)
    {
        this.owner = owner;
    }
    internal override ParentedNode GetRawArray()
    {
        // The array is looked up again on each call; nothing is cached.
        return (TokenArray)PropertyLookup.acds(PropertyAccess.mfh((ChartNode)owner), PropertyKey.ifa, true, new ValueKind[] { ValueKind.Array });
    }
    internal override ParentedNode CreateRawArray()
    {
        var array = TokenArray.CreateEmpty();
        PropertyAccess.mfh((ChartNode)owner)[PropertyKey.ifa] = array;
        return array;
    }
    private protected override int GetCount()
    {
        if (GetRawArray() == null)
        {
            // An absent array counts as zero items.
            return 0;
        }
        return GetRawArray().Count;
    }
    private protected override bool IsReadOnly()
    {
        return false;
    }
    public bool IsAbsent()
    {
        return GetRawArray() == null;
    }
    public void SetAbsent(bool absent)
    {
        if (absent)
        {
            PropertyAccess.mfh((ChartNode)owner).Remove(PropertyKey.ifa);
            return;
        }
        if (GetRawArray() == null)
        {
            // Making the list present creates an empty array only when none exists, so existing
            // items are kept.
            PropertyAccess.mfh((ChartNode)owner)[PropertyKey.ifa] = TokenArray.CreateEmpty();
        }
    }
    private protected override IEnumerable<string> GetEntries()
    {
        var array = GetRawArray() as TokenArray;
        if (array == null)
        {
            yield break;
        }
        var version = ymt;
        int count = array.Count;
        for (int index = 0; index < count; index++)
        {
            if (version != ymt || count != array.Count)
            {
                throw ExceptionFactory.aksj();
            }
            var item = TagHelpers.mht(array, index, new ValueKind[] { ValueKind.String, ValueKind.Dictionary });
            var dictionary = item as ChainedHashMap;
            if (dictionary != null)
            {
                // A dictionary item is turned into a string through its ChartElement wrapper. Any
                // other item uses ToString().
                yield return ChartElement.mln(dictionary).akev();
            }
            else
            {
                yield return item.ToString();
            }
        }
    }
    private protected override string GetElementAt(int index)
    {
        var array = PropertyAccess.mfh((CollectionBase)this);
        if (array == null)
        {
            throw new ArgumentOutOfRangeException(Messages.qrh(-835454613));
        }
        var item = TagHelpers.mht(array, index, new ValueKind[] { ValueKind.String, ValueKind.Dictionary });
        var dictionary = item as ChainedHashMap;
        if (dictionary != null)
        {
            return ChartElement.mln(dictionary).akev();
        }
        return item.ToString();
    }
    private protected override void AppendItem(string item)
    {
        // Null and empty strings are both rejected, so every stored item has some text.
        if (string.IsNullOrEmpty(item))
        {
            throw new ArgumentNullException(Messages.qrh(-835454572));
        }
        var array = GetRawArray() as TokenArray;
        if (array == null)
        {
            array = (TokenArray)CreateRawArray();
        }
        array.Add(StringValue.pjm(item));
    }
    private protected override void Insert5(int index, string item)
    {
        if (string.IsNullOrEmpty(item))
        {
            throw new ArgumentNullException(Messages.qrh(-835454591));
        }
        var array = GetRawArray() as TokenArray;
        if (array == null)
        {
            // With no array, the list is empty, so 0 is the only valid insert position.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(Messages.qrh(-835454582));
            }
            array = (TokenArray)CreateRawArray();
        }
        array.Insert(index, StringValue.pjm(item));
    }
    private protected override void RemoveAt5(int index)
    {
        var array = PropertyAccess.mfh((CollectionBase)this);
        if (array == null)
        {
            throw new ArgumentOutOfRangeException(Messages.qrh(-835454537));
        }
        array.RemoveAt(index);
    }
    private protected override void ClearItems()
    {
        // Clearing removes the key itself, so after Clear, IsAbsent returns true.
        PropertyAccess.mfh((ChartNode)owner).Remove(PropertyKey.ifa);
    }
    public void AddItem(ChartElement element)
    {
        if (element == null)
        {
            throw new ArgumentNullException(Messages.qrh(-835454560));
        }
        // The element's akev() text goes through Add, so the same empty-string check applies.
        Add(element.akev());
    }
}
