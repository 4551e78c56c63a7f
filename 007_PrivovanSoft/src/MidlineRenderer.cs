/*
 * Draws a layout node's children under a translation taken from its bounds. Under some conditions
 * it also draws a thin vertical line midway between a value from its own bounds and one from its
 * next sibling's bounds.
 */
using System.Linq;

internal sealed class MidlineRenderer : LayoutNode2
{
	public MidlineRenderer(LayoutNode2 source)
		: base(source)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TreeNode2 GetDefaultValue()
	{
		return ((LinkedNode)GetOwner()).GetDefaultValue();
	}

	public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
	{
		// The translation is applied to the result of Clone, while the untranslated matrix is kept
		// so the line is drawn in the parent's space.
		AffineMatrix parentTransform = transform;
		transform = transform.Clone();
		transform.Translate(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C());
		base.RenderChildren(context, paint, transform);
		ClippedLayer layer = (GetOwner() as LayoutContainer).GetAncestors(false).FirstOrDefault();
		// The line needs all three of these: a first ancestor layer, that layer's condition
		// holding, and a next sibling.
		if (layer != null && layer.GetBounds().Z.lth().jnn().u() && GetNextSiblingInOwner() != null)
		{
			// If the two bounds values are 100 and 120, the line sits at 110. It runs from 0 to
			// this node's bounds value b, and its pen scale is 0.5.
			double num = (((LinkedNode)this).GetBounds().u() + GetNextSiblingInOwner().GetBounds().Z()) / 2.0;
			Point2D[] points = new Point2D[2]
			{
				new Point2D(num, 0.0),
				new Point2D(num, ((LinkedNode)this).GetBounds().b())
			};
			DocumentSettings pen = new DocumentSettings(Color.fkt);
			pen.SetScale(0.5);
			context.aWFgZ(points, pen, null, parentTransform);
		}
	}
}
