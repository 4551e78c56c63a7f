/*
 * Lazily yields this node when includeSelf is true, then each node reached by calling CanMerge
 * repeatedly until it returns null.
 */
using System.Collections.Generic;

internal abstract class ClonableNode : VisitableNode	{
	internal System.Collections.Generic.IEnumerable<ClonableNode> Ancestors(bool includeSelf)
	{
		if (includeSelf)
		{
			yield return this;
		}
		for (ClonableNode node = this.CanMerge(); node != null; node = node.CanMerge())
		{
			yield return node;
		}
	}
}
