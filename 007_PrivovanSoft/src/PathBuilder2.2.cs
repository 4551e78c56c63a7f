/*
 * Walks Source's ancestors, including itself, and keeps those for which mZP is true. It filters
 * them by the kinds array, where an empty array keeps every node. For each match it yields a
 * RenderItem built from the node's range and bounds.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PathBuilder2
{
	internal IEnumerable<RenderItem> FindByKind(NodeKind[] kinds)
	{
		foreach (LinkedNode node in Source().GetAncestors(true).Where((LinkedNode candidate) => candidate.mZP()))
		{
			if (kinds.Length != 0 && !kinds.Contains(node.GetDefaultValue().CreateRange()))
			{
				continue;
			}
			yield return new RenderItem(depth, node.GetDefaultValue(), new TextSelection(ToRun(node), ToRunFromEnd(node)), node.Z((LayoutNode2 child) => child.GetBounds()));
		}
	}
}
