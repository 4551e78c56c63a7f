/*
 * Abstract base that keeps an owning Worksheet and an untyped ArrayList of items. Subclasses fill
 * the list through Items(), while enumeration and Count() read that same list directly.
 */
using System.Collections;
using System.ComponentModel;

internal abstract class SlotCollectionBase : IEnumerable {
    private Worksheet owner;
    private ArrayList items;

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected SlotCollectionBase(Worksheet worksheet) {
        this.owner = worksheet;
        this.items = new ArrayList();
    }

    internal Worksheet Owner() {
        return this.owner;
    }

    protected ArrayList Items() {
        return this.items;
    }

    public IEnumerator GetEnumerator() {
        return this.items.GetEnumerator();
    }

    public int Count() {
        return this.items.Count;
    }
}
