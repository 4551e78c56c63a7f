/*
 * Keeps a collection of scope nodes whose removal also detaches each scope's bookmark and
 * reference node, and which wraps other node kinds in a new scope when it is empty.
 */
using System;

internal sealed class EntryCollection3 : NodeCollection3<ScopeNode>
{
	internal EntryCollection3(TreeNode2 owner)
		: base(owner, new NodeKind[1] { NodeKind.Scope })
	{
	}

	protected override void RemoveItem(int index)
	{
		ScopeNode scope = this[index];
		BookmarkStart bookmark = scope.GetMetadata();
		// Each link is cleared on the scope before the node is removed from its parent, and a node
		// with no parent is only unlinked.
		if (bookmark != null)
		{
			scope.SetMetadata(null);
			if (((NodeAxis)bookmark).Z() != null)
			{
				((NodeAxis)bookmark).Z().Remove(bookmark);
			}
		}
		ReferenceNode reference = scope.GetContext();
		if (reference != null)
		{
			scope.SetContext(null);
			if (((NodeAxis)reference).Z() != null)
			{
				((NodeAxis)reference).Z().Remove(reference);
			}
		}
		base.RemoveItem(index);
	}

	internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position)
	{
		// Only an empty collection takes the special paths below; otherwise placement goes to the
		// base class.
		if (Count > 0)
		{
			return base.GetAdjacentRange(node, position);
		}
		if (node is ScopeNode)
		{
			Add((ScopeNode)node);
			return node.Range();
		}
		// These node kinds cannot sit directly in the collection, so a new scope is added and the
		// node is inserted at its start.
		if (node is NodeAxis || node is ElementNode2 || node is GroupNode2 || node is ContainerNode)
		{
			ScopeNode scope = new ScopeNode(node.Context2());
			Add(scope);
			return scope.InsertChild(node, ((TreeNode2)scope).Range().Start());
		}
		// Any other node is handed to the owner at the requested position.
		return this.GetOwner().InsertChild(node, position);
	}
}
