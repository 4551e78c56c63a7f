/*
 * Presents a chain of CurveContext nodes as an ordinary list, with the chain's first node read,
 * replaced and cleared through three delegates supplied at construction. Each node links on
 * through its CurveProperties.Y2 entry, which holds either the next node or an ItemKey array whose
 * entries start branches of their own. List positions follow a depth-first walk of that structure,
 * so Count, indexing, insertion and removal all walk the chain from the root. Inserting and
 * removing rewrite Y2 links, and removal also pulls entries out of branch arrays. The typed Add
 * methods create a node and append it at position Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal partial class NodeCollection : ListBase<Gj>, IList, ICollection, IEnumerable, IList<Gj>, ICollection<Gj>, IEnumerable<Gj>
{
	private readonly Func<CurveContext> getRoot;

	private readonly Action<CurveContext> setRoot;

	private readonly Action clearRoot;

	/// <summary>
	/// The collection keeps no root of its own; every read and change of the first node goes
	/// through these delegates.
	/// </summary>
	internal NodeCollection(Func<CurveContext> rootGetter, Action<CurveContext> rootSetter, Action rootClearer)
	{
		this.getRoot = rootGetter;
		this.setRoot = rootSetter;
		this.clearRoot = rootClearer;
	}

	/// <summary>
	/// This list has no owner node, so asking for one always throws.
	/// </summary>
	internal override IDataScope GetOwnerNode()
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Count is found by walking the whole chain, so each call costs time in proportion to the
	/// number of nodes.
	/// </summary>
	private protected override int GetCount()
	{
		return Enumerable.Count<Gj>(this.GetItems());
	}

	private protected override bool IsFixedSize()
	{
		return false;
	}

	/// <summary>
	/// Walks depth-first: yields the current node, follows a Y2 that holds a node, and when Y2
	/// holds an array, walks each entry as its own chain and then stops. If ckq changes between
	/// steps, or an array's length changes while it is being walked, the walk throws instead of
	/// going on over a changed structure.
	/// </summary>
	private IEnumerable<Gj> EnumerateChain(CurveContext start)
	{
		if (start == null)
		{
			yield break;
		}
		int version = this.ckq;
		CurveContext current = start;
		while (true)
		{
			yield return Gj.Z(current);
			if (version != this.ckq)
			{
				throw ErrorFactory.ivi();
			}
			CurvePoint next = DictionaryAccess.C(current, CurveProperties.Y2, true, new DataTag[]
			{
				DataTag.Dictionary,
				DataTag.Array
			});
			CurveContext dictionary = next as CurveContext;
			if (dictionary != null)
			{
				current = dictionary;
				continue;
			}
			ItemKey array = next as ItemKey;
			if (array == null)
			{
				yield break;
			}
			int count = array.Count;
			for (int i = 0; i < count; i++)
			{
				if (version != this.ckq || count != array.Count)
				{
					throw ErrorFactory.ivi();
				}
				foreach (Gj child in this.EnumerateChain((CurveContext)ArrayAccess.C(array, i, new DataTag[] { DataTag.Dictionary })))
				{
					yield return child;
				}
			}
			yield break;
		}
	}

	private protected override IEnumerable<Gj> GetItems()
	{
		return this.EnumerateChain(this.getRoot.Invoke());
	}

	/// <summary>
	/// An item is refused when its resolved node fails either the fJFgZ() check or already carries
	/// a Y2 value other than CurvePoint.Z(). Positions are depth-first, so the node before index
	/// may sit inside a branch array.
	/// </summary>
	private protected override void InsertItem(int index, Gj item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(StringTable.Z(-1806918528));
		}
		if (NodeResolver.Z(item).fJFgZ() != null || NodeResolver.Z(item)[CurveProperties.Y2] != CurvePoint.Z())
		{
			throw ErrorFactory.iuz(new object[] { StringTable.Z(-1806918411), StringTable.Z(-1806918427) });
		}
		if (this.getRoot.Invoke() == null)
		{
			// In an empty list only index 0 is accepted, and the item simply becomes the root.
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.Z(-1806918453));
			}
			this.setRoot(NodeResolver.Z(item));
			return;
		}
		else
		{
			if (index == 0)
			{
				// At index 0 the new item becomes the root and links through Y2 to the old first
				// node, e.g. inserting X before A->B gives X->A->B.
				Gj first = this[0];
				this.setRoot(NodeResolver.Z(item));
				NodeResolver.Z(item)[CurveProperties.Y2] = NodeResolver.Z(first).LJFgZ(true);
				return;
			}
			Gj previous = this[index - 1];
			CurvePoint next = NodeResolver.Z(previous)[CurveProperties.Y2];
			// The previous node now links to the item, and the item takes over the previous node's
			// old Y2 value, so A->B with X inserted at 1 gives A->X->B.
			NodeResolver.Z(previous)[CurveProperties.Y2] = NodeResolver.Z(item).LJFgZ(true);
			if (next.fJFgZ() != CurvePoint.Z())
			{
				NodeResolver.Z(item)[CurveProperties.Y2] = next;
			}
			return;
		}
	}

	/// <summary>
	/// Follows node-to-node links to the end of current's chain, then searches that chain's branch
	/// array for target, recursing into each branch that starts with a node. A found target is
	/// replaced in the array by what its own Y2 held; if it held nothing, the entry is removed, and
	/// the array link is dropped from current once no entry starting with a node remains. Returns
	/// whether target was found.
	/// </summary>
	private static bool RemoveFromChain(CurveContext current, CurveContext target)
	{
		CurvePoint next;
		while (true)
		{
			next = DictionaryAccess.C(current, CurveProperties.Y2, true, new DataTag[]
			{
				DataTag.Dictionary,
				DataTag.Array
			});
			CurveContext dictionary = next as CurveContext;
			if (dictionary == null)
			{
				break;
			}
			current = dictionary;
		}
		ItemKey array = next as ItemKey;
		if (array != null)
		{
			for (int i = 0; i < array.Count; i++)
			{
				CurvePoint entry = array[i].fJFgZ();
				if (entry == target)
				{
					next = target[CurveProperties.Y2];
					target.Remove(CurveProperties.Y2);
					if (next.fJFgZ() == CurvePoint.Z())
					{
						array.RemoveAt(i);
						if (!Enumerable.Any<CurvePoint>(array, (CurvePoint point) => point.fJFgZ() is CurveContext))
						{
							current.Remove(CurveProperties.Y2);
						}
					}
					else
					{
						array[i] = next;
					}
					return true;
				}
				CurveContext child = entry as CurveContext;
				if (child != null && NodeCollection.RemoveFromChain(child, target))
				{
					return true;
				}
			}
		}
		return false;
	}

	private protected override void RemoveItemAt(int index)
	{
		Gj item = this[index];
		CurvePoint next = DictionaryAccess.C(NodeResolver.Z(item), CurveProperties.Y2, true, new DataTag[]
		{
			DataTag.Dictionary,
			DataTag.Array
		});
		// Removing the root: with nothing after it the list becomes empty, a single next node
		// becomes the root, and a branch array has its first node-starting entry promoted to root.
		if (index == 0)
		{
			if (next == null)
			{
				this.clearRoot();
				return;
			}
			NodeResolver.Z(item).Remove(CurveProperties.Y2);
			ItemKey array;
			if ((array = (next as ItemKey)) == null)
			{
				this.setRoot((CurveContext)next);
				return;
			}
			CurvePoint first = Enumerable.FirstOrDefault<CurvePoint>(array, (CurvePoint point) => point.fJFgZ() is CurveContext);
			if (first == null)
			{
				this.clearRoot();
				return;
			}
			CurveContext root = (CurveContext)first.fJFgZ();
			CurvePoint rest = root[CurveProperties.Y2];
			// The promoted node's old slot takes over its own continuation, or is removed if it
			// had none; the rest of the array then hangs off the new root while any node-starting
			// entry is left.
			int slot = Enumerable.ToList<CurvePoint>(array).IndexOf(first);
			if (rest.fJFgZ() == CurvePoint.Z())
			{
				array.RemoveAt(slot);
			}
			else
			{
				root.Remove(CurveProperties.Y2);
				array[slot] = rest;
			}
			this.setRoot(root);
			if (Enumerable.Any<CurvePoint>(array, (CurvePoint point) => point.fJFgZ() is CurveContext))
			{
				root[CurveProperties.Y2] = array.LJFgZ(true);
				return;
			}
			return;
		}
		else
		{
			Gj previous = this[index - 1];
			// When the previous node links straight to the item, the item is unlinked and the
			// previous node takes the item's continuation, e.g. A->X->B becomes A->B. Otherwise
			// the item starts a branch and is found by searching from the root.
			if (NodeResolver.Z(previous)[CurveProperties.Y2].fJFgZ() == NodeResolver.Z(item))
			{
				if (next == null)
				{
					NodeResolver.Z(previous).Remove(CurveProperties.Y2);
					return;
				}
				NodeResolver.Z(item).Remove(CurveProperties.Y2);
				NodeResolver.Z(previous)[CurveProperties.Y2] = ((IDataScope)next).LJFgZ(true);
				return;
			}
			else
			{
				NodeCollection.RemoveFromChain(this.getRoot.Invoke(), NodeResolver.Z(item));
				return;
			}
		}
	}

	/// <summary>
	/// Each Add method builds a fresh node, appends it at the position given by Count (a full walk
	/// of the chain), and returns it.
	/// </summary>
	public rj AddNodeOfKind(XK kind)
	{
		rj node = rj.ldj();
		node.Z(kind);
		this.Insert(this.Count, node);
		return node;
	}

	public rj AddNodeNamed(string name)
	{
		rj node = rj.ldj();
		node.Z(name);
		this.Insert(this.Count, node);
		return node;
	}

	public rj AddNodeWithValues(PdfPage page, PK mode, double?[] values)
	{
		rj node = rj.ldj();
		node.Z(page, mode, values);
		this.Insert(this.Count, node);
		return node;
	}

	public FolderItem AddAttribute(string path, string label)
	{
		FolderItem folderItem = FolderItem.CreateEmpty();
		folderItem.SetPath(path);
		folderItem.SetLabel(label);
		this.Insert(this.Count, folderItem);
		return folderItem;
	}

	public hj AddElementNamed(string name)
	{
		hj node = hj.kli();
		node.Z(name);
		this.Insert(this.Count, node);
		return node;
	}

	public jj AddGroupNamed(string name)
	{
		jj node = jj.kpl();
		node.Z(name);
		this.Insert(this.Count, node);
		return node;
	}

	public dJ AddStyleNamed(string name)
	{
		dJ node = dJ.kez();
		node.Z(name);
		this.Insert(this.Count, node);
		return node;
	}

	public ServiceContext AddEmptyNode()
	{
		ServiceContext context = ServiceContext.CreateDefault();
		this.Insert(this.Count, context);
		return context;
	}

	public lV AddTagNamed(string name)
	{
		lV node = lV.krh();
		node.Z(name);
		this.Insert(this.Count, node);
		return node;
	}
}
