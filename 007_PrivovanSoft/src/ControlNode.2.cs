/*
 * Lazily walks a chain of nodes starting here, reaching each next node by calling Descendants or
 * Siblings with the same flag on the current one until that call returns null.
 */
using System.Collections.Generic;

internal sealed partial class ControlNode : ElementNode2, ContainerNode4, Context, CacheKey2
{
	internal IEnumerable<ControlNode> EnumerateForward(bool includeSelf, bool flag)
	{
		for (ControlNode node = includeSelf ? this : Descendants(flag); node != null; node = node.Descendants(flag))
		{
			yield return node;
		}
	}

	internal IEnumerable<ControlNode> EnumerateBackward(bool includeSelf, bool flag)
	{
		for (ControlNode node = includeSelf ? this : Siblings(flag); node != null; node = node.Siblings(flag))
		{
			yield return node;
		}
	}
}
