/*
 * Flattens every layer of every renderer child into one lazy sequence, with optional filtering.
 */
using System.Collections.Generic;
using System.Linq;

internal abstract partial class LayoutContainer : LayoutNode2
{
	internal IEnumerable<ClippedLayer> EnumerateLayers(bool filter)
	{
		if (filter)
		{
			foreach (MidlineRenderer renderer in Children())
			{
				foreach (ClippedLayer layer in renderer.Children())
				{
					// With filter on, layers whose GetDefaultValue is true pass. The bounds layer
					// of the bounds renderer, when its value is false, is replaced by the last of
					// its preceding siblings.
					if (renderer == GetBounds() && layer == renderer.GetBounds() && !((LinkedNode)layer).GetDefaultValue())
					{
						yield return (ClippedLayer)layer.GetSiblingsBefore(false).Last();
					}
					else if (((LinkedNode)layer).GetDefaultValue())
					{
						yield return layer;
					}
				}
			}
		}
		else
		{
			foreach (MidlineRenderer renderer in Children())
			{
				foreach (ClippedLayer layer in renderer.Children())
				{
					yield return layer;
				}
			}
		}
	}
}
