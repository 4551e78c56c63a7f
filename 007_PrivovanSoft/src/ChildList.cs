/*
 * Presents the child nodes of a NodeCollection2 group as a SceneNode list. The nodes are read from
 * the array under Symbol.ax in the group's dictionary, and each entry is wrapped with
 * SceneNode.CreateFromNode. Inserting a node links it to the group through its Symbol.My entry,
 * and removing it unlinks it. Each change reports a count delta to the group through cte.Z. The
 * Add and Insert helpers create a page, a group or a duplicate and place it through Insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal sealed partial class ChildList : ListBase<SceneNode>, IList, ICollection, IEnumerable, IList<SceneNode>, ICollection<SceneNode>, IEnumerable<SceneNode>
{
	internal ChildList(NodeCollection2 group)
	{
		this.cte = group;
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return (NodeList2) (object) DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this.cte), Symbol.ax, ValueKind.Array);
	}

	private protected override IEnumerable<SceneNode> Items()
	{
		return this.Enumerate();
	}

	/// <summary>
	/// Takes dkm and the array length as a snapshot when iteration starts. If either changes before
	/// the next item is produced, the next step throws instead of reading a shifted index. For
	/// example, removing a node while the caller is on item 0 of 3 makes the following step throw.
	/// </summary>
	internal IEnumerable<SceneNode> Enumerate()
	{
		NodeList2 items = (NodeList2) (object) ((DeferredBase) this).GetOrCreateResult();
		int version = this.dkm;
		int count = items.Count;
		for (int i = 0; i < count; i++)
		{
			if (version != this.dkm || count != items.Count)
			{
				throw ExceptionFactory.InvalidStateDefault();
			}
			yield return SceneNode.CreateFromNode((HashDictionary) (object) ValueHelpers.Z(items, i, ValueKind.Dictionary));
		}
	}

	private protected override SceneNode GetItemAt(int index)
	{
		return SceneNode.CreateFromNode((HashDictionary) (object) ValueHelpers.Z(ElementExtensions2.AsQhFromOi(this), index, ValueKind.Dictionary));
	}

	private protected override void SetItem(int index, SceneNode item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351776191));
		}
		// A node that already has a parent is refused, so a node linked elsewhere is not inserted
		// a second time.
		if (item.GetParent() != null)
		{
			throw ExceptionFactory.InvalidOperationFormatted(item.GetType().Name, EmbeddedStrings.GetString(-1351776140));
		}
		ElementExtensions2.AsQhFromOi(this).Insert(index, ElementExtensions2.AsYhElement(item).WithReadOnly(true));
		ElementExtensions2.AsYhElement(item)[Symbol.My] = ElementExtensions2.AsYhElement(this.cte).WithReadOnly(true);
		// The delta is 1 for a plain node and msh().Count() for a group; RemoveItem subtracts the
		// same amount.
		this.cte.Z((item is NodeCollection2 group) ? group.msh().Count() : 1);
	}

	private protected override void RemoveItem(int index)
	{
		// The node is read before removal so that its parent link can be cleared and its delta
		// computed.
		SceneNode item = GetItemAt(index);
		ElementExtensions2.AsYhElement(item).Remove(Symbol.My);
		ElementExtensions2.AsQhFromOi(this).RemoveAt(index);
		this.cte.Z((!(item is NodeCollection2 group)) ? (-1) : (-group.msh().Count()));
	}

	public RotatedElement AddNew()
	{
		return this.InsertNew(Count);
	}

	public RotatedElement InsertNew(int index)
	{
		RotatedElement page = RotatedElement.CreateDefault();
		Insert(index, page);
		return page;
	}

	public NodeCollection2 AddGroup()
	{
		return InsertGroup(Count);
	}

	public NodeCollection2 InsertGroup(int index)
	{
		NodeCollection2 group = NodeCollection2.Z(false);
		Insert(index, group);
		return group;
	}

	public SceneNode Add2(SceneNode item)
	{
		return this.InsertCopy(Count, item);
	}

	public SceneNode InsertCopy(int index, SceneNode item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352034758));
		}
		SceneNode copy = item.Duplicate(((DeferredBase)this).GetOrCreateResult().ValidateWritable(), true);
		Insert(index, copy);
		// The crop box, media box and rotation are compared only after the copy is in its new
		// place; any that differ from the source are set on the copy explicitly.
		if (!object.Equals(copy.GetCropBox(), item.GetCropBox()))
		{
			copy.SetCropBox(item.GetCropBox());
		}
		if (!object.Equals(copy.GetMediaBox(), item.GetMediaBox()))
		{
			copy.SetMediaBox(item.GetMediaBox());
		}
		if (copy.GetRotation() != item.GetRotation())
		{
			copy.SetRotation(item.GetRotation());
		}
		return copy;
	}
}
