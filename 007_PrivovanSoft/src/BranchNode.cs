/*
 * Walks a branch's subtree depth first, yielding each child and then, if that child is a
 * BranchNode, all of its descendants.
 */
using System.Collections.Generic;

internal abstract partial class BranchNode : Component
{
	internal IEnumerable<Component> Descendants(bool includeSelf)
	{
		if (includeSelf)
		{
			yield return this;
		}
		foreach (Component child in Children())
		{
			yield return child;
			BranchNode branch = child as BranchNode;
			if (branch != null)
			{
				foreach (Component descendant in branch.Descendants(false))
				{
					yield return descendant;
				}
			}
		}
	}

	internal IEnumerable<Component> OwnChildren()
	{
		// Stops at null or at the first sibling whose Parent is another node, so only this
		// branch's own run of children is yielded.
		for (Component child = _firstChild; child != null && child.Parent() == this; child = child.NextSibling())
		{
			yield return child;
		}
	}
}
