/*
 * Two lazy walks that keep following Siblings or Descendants with the same flag until they reach
 * null.
 */
using System.Collections.Generic;

internal abstract class NodeAxis : TreeNode2, Context
{
	internal IEnumerable<NodeAxis> EnumerateChain(bool includeSelf, bool flag)
	{
		// Self is yielded first only if requested and this is neither FieldNode nor
		// ControlDefinition; otherwise the walk starts at the next node.
		NodeAxis node = (includeSelf && !(this is FieldNode) && !(this is ControlDefinition)) ? this : Siblings(flag);
		while (node != null)
		{
			yield return node;
			node = node.Siblings(flag);
		}
	}

	internal IEnumerable<NodeAxis> EnumerateSiblings(bool includeSelf, bool flag)
	{
		NodeAxis node = (includeSelf && !(this is FieldNode) && !(this is ControlDefinition)) ? this : Descendants(flag);
		while (node != null)
		{
			yield return node;
			node = node.Descendants(flag);
		}
	}
}
