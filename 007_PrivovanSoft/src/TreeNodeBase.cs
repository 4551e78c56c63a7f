/*
 * Links a node to a parent and a separate owner, and finds its document by walking parents up to
 * the root and reading that root's owner. Attaching a parent is rejected when the node is already
 * attached or would form a cycle.
 */
using System;
using System.Collections;
using System.Linq;

internal abstract class TreeNodeBase : ClonableNode, ICollection, IEnumerable
{
	private ClonableNode parent;

	private DeferredBase owner;

	protected TreeNodeBase()
	{
	}

    internal override ClonableNode CanMerge() => parent;

    internal override void Visit(ClonableNode value)
	{
		if (value != null)
		{
			// A parent can be set only while the node has none and its owner is not a Document4.
			if (((VisitableNode)this).CanMerge() != null || this.GetEmpty() is Document4)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351765359));
			}
			// Rejects a parent that already has this node among its descendants, since that would
			// make a cycle.
			if (value.EnumerateDescendants(true).Any(this.IsSelf))
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351765303));
			}
			ApplyValue(value.ValidateWritable());
		}
		// A null value skips every check and just clears the parent.
		parent = value;
	}

    internal override Document4 ValidateWritable()
    {
        if (((VisitableNode)this).CanMerge() == null)
        {
            return this.GetEmpty() as Document4;
        }
        return ((VisitableNode)this).CanMerge().ValidateWritable();
    }

    /// <summary>
    /// Hides the base GetEmpty, so base.GetEmpty() in WithReadOnly reads the base member, not
    /// owner.
    /// </summary>
    internal new DeferredBase GetEmpty() => owner;

    internal void Owner(DeferredBase value)
	{
		owner = value;
	}

	internal override ClonableNode WithReadOnly(bool createIfDetached)
	{
		if (base.GetEmpty() != null)
		{
			return base.GetEmpty();
		}
		// Inside a dictionary or list, the node leaves its slot before LazyNode.Create wraps it.
		// The key is removed first, or the slot is first set to VisitableNode.GetEmpty(). The
		// wrapper then takes the slot and is returned.
		if (((VisitableNode)this).CanMerge() is HashDictionary dictionary)
		{
			NamedValue3 entry = dictionary.First(this.IsSelfEntry);
			dictionary.Remove(entry.Key());
			LazyNode node = LazyNode.Create((VisitableNode)this);
			dictionary.Add(entry.Key(), node);
			return node;
		}
		if (((VisitableNode)this).CanMerge() is NodeList2 list)
		{
			int num = list.IndexOf(this);
            list[num] = VisitableNode.GetEmpty();
            LazyNode lazyNode = LazyNode.Create((VisitableNode)this);
            list[num] = lazyNode;
			return lazyNode;
		}
		if (((VisitableNode)this).CanMerge() is PdfStreamObject stream)
		{
			return stream.WithReadOnly(true);
		}
		if (!createIfDetached)
		{
			return this;
		}
		return LazyNode.Create((VisitableNode)this);
	}

	bool ICollection.IsSynchronized => false;

    object ICollection.SyncRoot => null;

    void ICollection.CopyTo(Array array, int index)
	{
		throw new NotSupportedException();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		throw new NotSupportedException();
	}

	private bool IsSelf(ClonableNode node) => node == this;

    private bool IsSelfEntry(NamedValue3 entry) => entry.Value() == this;
}
