/*
 * Lazily walks a node's relatives: later siblings via NextNode, and ancestor chains through either
 * _parent or _owner, each optionally starting at the node itself and ending at null.
 */
using System.Collections.Generic;

internal abstract partial class VisualNode : NodeBase
{
	internal IEnumerable<VisualNode> FollowingSiblings(bool includeSelf)
	{
		if (includeSelf)
		{
			yield return this;
		}
		for (VisualNode sibling = NextNode(); sibling != null; sibling = sibling.NextNode())
		{
			yield return sibling;
		}
	}

	internal IEnumerable<VisualNode> Parents(bool includeSelf)
	{
		for (VisualNode node = includeSelf ? this : _parent; node != null; node = node._parent)
		{
			yield return node;
		}
	}

	internal IEnumerable<VisualNode> Owners(bool includeSelf)
	{
		for (VisualNode node = includeSelf ? this : _owner; node != null; node = node._owner)
		{
			yield return node;
		}
	}
}
