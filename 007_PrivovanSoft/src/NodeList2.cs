/*
 * Holds an ordered list of VisitableNode items in dsa, exposing it through both generic and
 * non-generic IList. Every mutation checks writability first and keeps parent links current: an
 * item is attached with Visit(this) when it enters and detached with Visit(null) when it leaves.
 * The non-generic members convert with as and forward to the typed ones, and serialisation writes
 * the items between array markers with optional separating spaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class NodeList2 : TreeNodeBase, IList<VisitableNode>, IList
{
    public override ValueKind CanMerge()
    {
        return ValueKind.Array;
    }

    public override int Count => dsa.Count;

    internal override void ApplyValue(Document4 document)
    {
        // A null document leaves every item untouched rather than throwing.
        if (document == null)
        {
            return;
        }
        foreach (ClonableNode item in this.OfType<ClonableNode>())
        {
            item.ApplyValue(document);
        }
    }

    internal override bool ContainsPlaceholder()
    {
        foreach (VisitableNode item in this)
        {
            // A lazy item counts as a placeholder by itself; any other item counts only if it is a
            // tree node that reports one somewhere inside.
            if (!(item is LazyNode))
            {
                TreeNodeBase node = item as TreeNodeBase;
                if (node == null || !node.ContainsPlaceholder())
                {
                    continue;
                }
            }
            return true;
        }
        return false;
    }

    bool IList.IsFixedSize => IsReadOnly;

    object IList.this[int index]
    {
        get
        {
            return dsa[index];
        }
        set
        {
            // A value of another type becomes null here, which the typed setter rejects with
            // ArgumentNullException.
            this[index] = value as VisitableNode;
        }
    }

    public VisitableNode this[int index]
    {
        get
        {
            return dsa[index];
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351765038));
            }
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765047), (object)index, EmbeddedStrings.GetString(-1351764996));
            }
            // Checks run before any change, so a failed check leaves the list as it was; the new
            // item is attached before the old one is detached and replaced.
            ValidateWritable();
            value.Visit(this);
            dsa[index].Visit((ClonableNode)null);
            dsa[index] = value;
        }
    }

    public void Add(VisitableNode item)
    {
        ValidateWritable();
        item.Visit(this);
        dsa.Add(item);
    }

    public void Clear()
    {
        // Items leave one at a time through RemoveAt so each is detached and writability is
        // checked, rather than clearing dsa directly.
        while (Count > 0)
        {
            RemoveAt(0);
        }
    }

    internal override VisitableNode CloneMapped(Func<LazyNode, VisitableNode> mapper)
    {
        NodeList2 result = CreateWithCapacity(Count);
        foreach (VisitableNode item in this.Select<VisitableNode, VisitableNode>(delegate(VisitableNode node)
        {
            // Nested clonable nodes are cloned with the same mapper; other items are shared by
            // reference with the new list, whose Add attaches them to it.
            ClonableNode clonable = node as ClonableNode;
            if (clonable == null)
            {
                return node;
            }
            return clonable.CloneMapped(mapper);
        }))
        {
            result.Add(item);
        }
        return result;
    }

    public new NodeList2 SetLocked(bool locked)
    {
        return (NodeList2)Copy(locked);
    }

    public new NodeList2 CloneWith(Func<LazyNode, VisitableNode> mapper)
    {
        return (NodeList2)base.CloneWith(mapper);
    }

    public bool Contains(VisitableNode item)
    {
        return dsa.Contains(item);
    }

    public void CopyTo(VisitableNode[] array, int arrayIndex)
    {
        dsa.CopyTo(array, arrayIndex);
    }

    public int IndexOf(VisitableNode item)
    {
        return dsa.IndexOf(item);
    }

    public void Insert(int index, VisitableNode item)
    {
        // An index equal to Count is allowed and appends.
        if (index < 0 || index > Count)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765472));
        }
        ValidateWritable();
        item.Visit(this);
        dsa.Insert(index, item);
    }

    public bool Remove(VisitableNode item)
    {
        int num = IndexOf(item);
        // Only the first matching item is removed; a missing item returns false without checking
        // writability.
        if (num == -1)
        {
            return false;
        }
        RemoveAt(num);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= Count)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351765417));
        }
        ValidateWritable();
        dsa[index].Visit((ClonableNode)null);
        dsa.RemoveAt(index);
    }

    public override string ToString()
    {
        // An empty list shows an empty kind, since First() would throw on it.
        return string.Format(EmbeddedStrings.GetString(-1351765430), Count == 0 ? string.Empty : this.First().CanMerge().ToString(), Count.ToString());
    }

    public IEnumerator<VisitableNode> GetEnumerator()
    {
        return dsa.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return dsa.GetEnumerator();
    }

    int IList.Add(object value)
    {
        Insert(Count, value as VisitableNode);
        // After the append the new item sits at Count - 1.
        return Count - 1;
    }

    bool IList.Contains(object value)
    {
        return Contains(value as VisitableNode);
    }

    int IList.IndexOf(object value)
    {
        return IndexOf(value as VisitableNode);
    }

    void IList.Insert(int index, object value)
    {
        Insert(index, value as VisitableNode);
    }

    void IList.Remove(object value)
    {
        Remove(value as VisitableNode);
    }

    internal override void Visit(BitPacker writer)
    {
        writer.BeginArray();
        VisitableNode previous = null;
        for (int i = 0; i < dsa.Count; i++)
        {
            VisitableNode current = dsa[i];
            // A space goes before an item only when one precedes it, the current item's CanMerge
            // is false and the previous item's CanSplit is false.
            if (previous != null && !current.CanMerge() && !previous.CanSplit())
            {
                writer.WriteSpace();
            }
            current.Visit(writer);
            previous = current;
        }
        writer.EndArray();
    }

    public static NodeList2 GetEmpty()
    {
        return new NodeList2(0);
    }

    public static NodeList2 CreateWithCapacity(int capacity)
    {
        return new NodeList2(capacity);
    }

    public static NodeList2 FromItems<T>(IEnumerable<T> items) where T : VisitableNode
    {
        if (items == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351765379));
        }
        NodeList2 list = GetEmpty();
        foreach (T item in items)
        {
            // Clonable items with a non-null CanMerge are added as Copy(true) copies rather than
            // the originals; all others are added as given.
            list.Add(item is ClonableNode node && node.CanMerge() != null ? node.Copy(true) : (VisitableNode)item);
        }
        return list;
    }

    public static NodeList2 FromArray<T>(T[] items) where T : VisitableNode
    {
        return FromItems<T>(items);
    }

    private NodeList2(int capacity)
    {
        dsa = new List<VisitableNode>(capacity);
    }

    static NodeList2()
    {
        // drz keeps an empty list with SetLocked(true) applied; GetEmpty does not hand it out but
        // builds a new list each call.
        NodeList2 list = new NodeList2(0);
        ((ClonableNode)list).SetLocked(true);
        drz = list;
    }
}
