/*
 * Provides lazy traversals from a node: upward through Parent, downward through the child
 * collections of a ContainerNode, and sideways along the Next and Previous links.
 */
using System.Collections.Generic;

internal abstract partial class TreeNode : INavigable
{
	internal IEnumerable<TreeNode> Ancestors()
	{
		return this.Ancestors(false);
	}

	private IEnumerable<TreeNode> Ancestors(bool includeSelf)
	{
		// The public overload passes false, so callers get the parents, nearest first, without the
		// node itself.
		if (includeSelf)
		{
			yield return this;
		}
		TreeNode node = this.Parent();
		while (node != null)
		{
			yield return node;
			node = node.Parent();
		}
	}

	internal IEnumerable<TreeNode> Descendants(bool recursive)
	{
		// A node that is not a ContainerNode has no children, so the sequence it returns is empty.
		if (!(this is ContainerNode))
		{
			yield break;
		}
		foreach (NodeCollection collection in (this as ContainerNode).ChildCollections())
		{
			foreach (TreeNode node in collection.ChildrenOf(recursive))
			{
				yield return node;
			}
		}
	}

	internal IEnumerable<TreeNode> Descendants(bool recursive, ElementKind[] kinds)
	{
		if (!(this is ContainerNode))
		{
			yield break;
		}
		foreach (NodeCollection collection in (this as ContainerNode).ChildCollections())
		{
			foreach (TreeNode node in collection.FilteredChildrenOf(recursive, kinds))
			{
				yield return node;
			}
		}
	}

	internal IEnumerable<TreeNode> FollowingSiblings(bool includeSelf)
	{
		// The walk stops at the first null link, so the sequence ends at the last sibling in that
		// direction.
		TreeNode node = includeSelf ? this : this.Next;
		while (node != null)
		{
			yield return node;
			node = node.Next;
		}
	}

	internal IEnumerable<TreeNode> PrecedingSiblings(bool includeSelf)
	{
		TreeNode node = includeSelf ? this : this.Previous;
		while (node != null)
		{
			yield return node;
			node = node.Previous;
		}
	}
}
