/*
 * A read-only view over a fixed array of INode items. A null array becomes an empty one, so Count
 * and enumeration never see a null array.
 */
using System.Collections;

internal class ItemList6<T> : IStyleRuleList, INode, System.Collections.Generic.IEnumerable<INode>, System.Collections.IEnumerable where T : INode
{
    private readonly T[] items;

    public ItemList6(T[] items = null)
    {
        this.items = items ?? System.Array.Empty<T>();
    }

    public INode this[int index]
    {
        get
        {
            return (INode)items[index];
        }
    }

    /// <summary>
    /// Returns the backing array itself, so a caller's changes show up in this list.
    /// </summary>
    public T[] ToArray()
    {
        return items;
    }

    public string JoinedText()
    {
        return QueryExtensions.JoinDescriptions<T>((System.Collections.Generic.IEnumerable<T>)items, EmbeddedStrings.GetString(-1352013694));
    }

    public int Count()
    {
        return items.Length;
    }

    System.Collections.Generic.IEnumerator<INode> System.Collections.Generic.IEnumerable<INode>.GetEnumerator()
    {
        // OfType skips null elements, so this enumeration can yield fewer items than Count. The
        // non-generic enumerator yields every element.
        return System.Linq.Enumerable.OfType<INode>((System.Collections.IEnumerable)items).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
