/*
 * A typed list layer over NodeCollection whose items live in the Collection jrv, which is handed
 * to the base through Items(). Reads go straight to jrv. Add, Insert and Remove route through
 * InsertNode or RemoveNodeAt, and the indexer setter goes through the base IList indexer, so
 * subclass overrides see these changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
internal abstract partial class TypedNodeCollection<T0> : NodeCollection, IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable where T0 : TreeNode
{
	internal TypedNodeCollection(TreeNode owner, params ElementKind[] kinds) : base(owner, kinds)
	{
		this.jrv = new System.Collections.ObjectModel.Collection<T0>();
	}

	[SpecialName]
	protected override IList Items()
	{
		return this.jrv;
	}

	public T0 this[int index]
	{
		get
		{
			return this.jrv[index];
		}
		set
		{
			((IList)this)[index] = value;
		}
	}

	bool ICollection<T0>.IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public bool Remove(T0 item)
	{
		int index = this.IndexOf(item);
		// A missing item returns false without calling RemoveNodeAt.
		if (index > -1)
		{
			this.RemoveNodeAt(index);
			return true;
		}
		return false;
	}

	public void Insert(int index, T0 item)
	{
		this.InsertNode(index, item);
	}

	public int IndexOf(T0 item)
	{
		return this.jrv.IndexOf(item);
	}

	public void CopyTo(T0[] array, int arrayIndex)
	{
		this.jrv.CopyTo(array, arrayIndex);
	}

	public bool Contains(T0 item)
	{
		return this.IndexOf(item) > -1;
	}

	public void Add(T0 item)
	{
		this.InsertNode(this.Count, item);
	}

	public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
	{
		return this.jrv.GetEnumerator();
	}
}
