/*
 * Keeps an ordered list of IRule items and gives list-style access and enumeration over it. It
 * also builds a PackedVector4 total by adding the iTFgZ() result of every item in list order.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract partial class ItemCollection4 : IEnumerable<IRule>, IEnumerable
{
    protected readonly List<IRule> items;

    public ItemCollection4()
    {
        items = new List<IRule>();
    }

    /// <summary>
    /// Starts from a default PackedVector4 and adds with +=, so an empty collection returns that
    /// default value unchanged.
    /// </summary>
    public PackedVector4 GetTotal()
    {
        PackedVector4 total;
        total = new PackedVector4();
        for (int i = 0; i < items.Count; i++)
        {
            total += items[i].iTFgZ();
        }
        return total;
    }

    public string GetDescription()
    {
        return this.knFgZ();
    }

    public int Count()
    {
        return items.Count;
    }

    public IRule this[int index]
    {
        get
        {
            return items[index];
        }
        set
        {
            items[index] = value;
        }
    }

    public void Add(IRule rule)
    {
        items.Add(rule);
    }

    /// <summary>
    /// Follows List.Remove: only the first equal item is removed, and a missing item changes
    /// nothing.
    /// </summary>
    public void Remove(IRule rule)
    {
        items.Remove(rule);
    }

    public IEnumerator<IRule> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
