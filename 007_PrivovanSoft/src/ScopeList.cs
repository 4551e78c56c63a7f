/// <summary>
/// Holds ElementNode2 items under an owner TreeNode2, passing the base the given NodeKinds, or
/// DefaultKinds when none are given. While the list is empty, GetAdjacentRange adopts an incoming
/// node itself: it wraps a NodeAxis in a ControlNode, a GroupNode2 in a ContainerNode inside a
/// SequenceNode, and a ContainerNode in a SequenceNode, then adds the result. When the list has
/// items, it defers to the base, and kinds it does not handle go to the owner. InsertItem and
/// RemoveItem keep each ControlNode's attachment registered with the context's bookmarks while the
/// item is in the list.
/// </summary>
internal sealed class ScopeList : NodeCollection3<ElementNode2>
{
	private static readonly NodeKind[] DefaultKinds;

	static ScopeList()
	{
		DefaultKinds = [NodeKind.dictBegin, NodeKind.stringBegin, NodeKind.seqBegin, NodeKind.indirectRef];
	}

	/// <summary>
	/// An empty params array, as when only owner is passed, selects DefaultKinds.
	/// </summary>
	internal ScopeList(TreeNode2 owner, params NodeKind[] kinds)
		: base(owner, kinds.Length == 0 ? DefaultKinds : kinds)
	{
	}

	internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position)
	{
		if (Count > 0)
		{
			return base.GetAdjacentRange(node, position);
		}
		else if (node is ElementNode2 element)
		{
			Add(element);
			return node.Range();
		}
		else if (node is NodeAxis axis)
		{
			// When the axis already sits in a ControlNode, the ControlNode returned by
			// control.Ancestors(false) receives it after it is detached. Otherwise a new
			// ControlNode wraps it.
			if (node.ParentOwner() is ControlNode control)
			{
				ControlNode copy = control.Ancestors(false);
				node.SetParent((ChildCollection2?)null);
				copy.Context2().Add(axis);
				Add(copy);
			}
			else
			{
				node.SetParent((ChildCollection2?)null);
				Add(new ControlNode(node.Context2(), new NodeAxis[] { axis }));
			}

			return node.Range();
		}
		else if (node is GroupNode2 group)
		{
			// Only a container that has an owner block is rebuilt from that block. A group without
			// one gets a fresh SequenceNode and ContainerNode around it.
			if (node.ParentOwner() is ContainerNode parentContainer && parentContainer.GetOwnerBlock() is not null)
			{
				ContainerNode container = (ContainerNode)node.ParentOwner()!;
				SequenceNode sequence = container.GetOwnerBlock()!.Ancestors(false);

				// The owner block's Context2 items are added to the new sequence before the new
				// container is added to its Items.
				foreach (ChildItem item in container.GetOwnerBlock()!.Context2())
				{
					sequence.Context2().Add(item);
				}

				ContainerNode containerCopy = container.Ancestors(false);
				sequence.Items().Add(containerCopy);

				node.SetParent((ChildCollection2?)null);
				containerCopy.Context2().Add(group);

				Add(sequence);
			}
			else
			{
				node.SetParent((ChildCollection2?)null);
				Add(new SequenceNode(node.Context2(), new ContainerNode[] { new ContainerNode(node.Context2(), new GroupNode2[] { group }) }));
			}

			return node.Range();
		}
		else if (node is ContainerNode containerNode)
		{
			// This mirrors the group case one level up: the parent sequence's Context2 items are
			// carried into the sequence returned by its Ancestors(false).
			if (node.ParentOwner() is SequenceNode parentSequence)
			{
				SequenceNode sequenceCopy = parentSequence.Ancestors(false);

				foreach (ChildItem item in parentSequence.Context2())
				{
					sequenceCopy.Context2().Add(item);
				}

				node.SetParent((ChildCollection2?)null);
				sequenceCopy.Items().Add(containerNode);
				Add(sequenceCopy);
			}
			else
			{
				node.SetParent((ChildCollection2?)null);
				Add(new SequenceNode(node.Context2(), new ContainerNode[] { containerNode }));
			}

			return node.Range();
		}

		// Node kinds not handled above are passed to the owner's InsertChild.
		return GetOwner().InsertChild(node, position);
	}

	protected override void RemoveItem(int index)
	{
		// The attachment is unregistered before the base removes the item, while this[index] still
		// refers to it.
		if (this[index] is ControlNode control)
		{
			if (control.Attachment() is not null)
			{
				((TreeNode2)control).Context2().Bookmarks().Unregister(control.Attachment()!);
			}
		}

		base.RemoveItem(index);
	}

	protected override void InsertItem(int index, TreeNode2 item)
	{
		// Registers a ControlNode's attachment before the base inserts it, matching the
		// unregistering in RemoveItem.
		if (item is ControlNode control)
		{
			if (control.Attachment() is not null)
			{
				((TreeNode2)control).Context2().Bookmarks().Register(control.Attachment()!);
			}
		}

		base.InsertItem(index, item);
	}
}
