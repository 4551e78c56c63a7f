/*
 * Growable list of ValueNode items that is itself a ValueNode and prints as a bracketed,
 * comma-separated list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemList : ValueNode, IEnumerable<ValueNode>
{
    private readonly List<ValueNode> items = [];

    public int Count() => this.items.Count;

    public void Add(ValueNode pItem) => this.items.Add(pItem);

    public ValueNode this[int pIndex]
    {
        // Out-of-range reads, negative ones included, return null instead of throwing.
        get => this.items.ElementAtOrDefault(pIndex);

        set
        {
            // A write past the end pads with nulls first: with one item, setting index 3 adds
            // three nulls and then stores the value, leaving four items.
            for (int clI = this.items.Count; clI <= pIndex; clI++)
            {
                this.items.Add(null);
            }
            this.items[pIndex] = value;
        }
    }

    public override string ToString()
    {
        var clArray = BuilderPool.RentBuilder().Append('[');
        var clMarker = false;
        foreach (ValueNode clItem in this.items)
        {
            if (clMarker)
            {
                clArray.Append(',');
            }
            // Null entries print a fixed text from EmbeddedStrings.
            clArray.Append(clItem?.ToString() ?? EmbeddedStrings.GetString(-1352035380));
            clMarker = true;
        }

        // The rented builder is handed back to the pool, and the text that call returns becomes
        // the result.
        return BuilderPool.ReturnBuilder(clArray.Append(']'));
    }

    public IEnumerator<ValueNode> GetEnumerator() => this.items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
}
