/*
 * Lays out and draws the group content of a TableCell, handling cells turned by 90 or 270 degrees.
 * GetDefaultValue reads its value from the partner cell when one exists; ComputeLayout remaps the
 * bounds for the turn, lays children out on a copied DocumentState and then resets the bounds from
 * ComputeBounds. GetTransform and RenderChildren apply the matching rotation and offset, and
 * ComputeBounds joins the children's boxes.
 */
using System;
using System.Linq;

internal sealed class GroupLayout2 : NodeWrapper
{
	public GroupLayout2(TableCell cell) : base(cell)
	{
	}

	public override TreeNode2 GetDefaultValue()
	{
		TableCell owner = GetOwner() as TableCell;
		// A partnered cell takes its value from the partner; otherwise from its own owner.
		if (owner.GetPartner() != null)
		{
			return ((LinkedNode)owner.GetPartner()).GetDefaultValue();
		}
		return ((LinkedNode)GetOwner()).GetDefaultValue();
	}

	public new bool GetBounds()
	{
		// No children counts as true; otherwise true if any child qualifies: a FlowLayoutNode
		// through HasFlaggedChildren, a LayoutNode through GetPreviousSiblingInOwner, and any
		// other child always.
		if (!HasChildren())
		{
			return true;
		}
		return Children().Any(child => child is FlowLayoutNode
			? ((FlowLayoutNode)child).HasFlaggedChildren()
			: !(child is LayoutNode) || ((LayoutNode)child).GetPreviousSiblingInOwner());
	}

	public Bounds ComputeBounds()
	{
		if (!HasChildren())
		{
			// No children gives default(Bounds) instead of the MaxValue and MinValue start values.
			return default(Bounds);
		}
		double minX = double.MaxValue;
		double minY = double.MaxValue;
		double maxX = double.MinValue;
		double maxY = double.MinValue;
		foreach (LinkedNode child in Children())
		{
			// A LayoutNode whose value's Layout().oor() is true contributes its czh box instead of
			// GetBounds().
			if (child is LayoutNode && ((SequenceNode)child.GetDefaultValue()).Layout().oor())
			{
				LayoutNode layoutNode = (LayoutNode)child;
				minX = Math.Min(minX, layoutNode.czh.Z());
				minY = Math.Min(minY, layoutNode.czh.C());
				maxX = Math.Max(maxX, layoutNode.czh.u());
				maxY = Math.Max(maxY, layoutNode.czh.y());
			}
			else
			{
				Bounds childBounds = child.GetBounds();
				minX = Math.Min(minX, childBounds.Z());
				minY = Math.Min(minY, childBounds.C());
				maxX = Math.Max(maxX, childBounds.u());
				maxY = Math.Max(maxY, childBounds.y());
			}
		}
		// The minimums of Z and C and the maximums of u and y are kept; the result gets the
		// minimums and the spans. Example: Z values 0 and 4 with u values 10 and 30 give first
		// argument 0 and third 30.
		return new Bounds(minX, minY, maxX - minX, maxY - minY);
	}

	private void UpdateHeight()
	{
		Bounds content = ComputeBounds();
		Bounds bounds = ((LinkedNode)this).GetBounds();
		// Keeps the first three values of the current bounds and takes the fourth from
		// ComputeBounds().y().
		SetBounds(new Bounds(bounds.Z(), bounds.C(), bounds.U(), content.y()));
	}

	public override AffineMatrix GetTransform(Predicate<LayoutNode2> stop)
	{
		AffineMatrix transform;
		// Starts from identity when there is no owner or stop accepts it; otherwise chains onto
		// the owner's transform.
		if (GetOwner() == null || stop(GetOwner()))
		{
			transform = new AffineMatrix();
		}
		else
		{
			transform = GetOwner().GetTransform(stop);
		}
		if (GetOwner() != null)
		{
			// The turn is applied before this node's own offset; any value other than the two
			// turns adds no rotation.
			switch ((GetDefaultValue() as GroupNode2).GetAppearance().oci())
			{
				case FontWeight2.Rotated90:
					transform.Rotate(90d);
					transform.Translate(0d, -((LinkedNode)GetOwner()).GetBounds().U());
					break;
				case FontWeight2.Rotated270:
					transform.Rotate(-90d);
					transform.Translate(-((LinkedNode)GetOwner()).GetBounds().b(), 0d);
					break;
			}
		}
		transform.Translate(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C());
		return transform;
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		// A copy of the state is changed so the turn flags do not reach the caller's state.
		DocumentState childState = state.Duplicate();
		GroupNode2 group = (GroupNode2)GetDefaultValue();
		Bounds bounds = ((LinkedNode)this).GetBounds();
		// Requires the column info's U to have a value; for a turn the bounds are remapped from
		// the old ones and the owner's size, and the child state gets isEncrypted true and
		// useHinting false.
		switch (((TableCell)GetOwner()).GetColumnInfo().U.Value)
		{
			case FontWeight2.Rotated90:
				SetBounds(new Bounds(bounds.C(), ((LinkedNode)GetOwner()).GetBounds().U() - bounds.u(), bounds.b(), bounds.U()));
				childState.isEncrypted = true;
				childState.useHinting = false;
				break;
			case FontWeight2.Rotated270:
				SetBounds(new Bounds(((LinkedNode)GetOwner()).GetBounds().b() - bounds.y(), bounds.Z(), bounds.b(), bounds.U()));
				childState.isEncrypted = true;
				childState.useHinting = false;
				break;
			case FontWeight2.Normal:
				break;
		}
		LayoutResult result = LayoutResult.Nothing;
		if (group.GetChildren().Count > 0)
		{
			// Children are laid out only when there is no next fragment or the next one reports
			// GetDefaultSize.
			if (FindNext() == null || FindNext().GetDefaultSize())
			{
				InvalidateFirstChild();
				childState.y = group.GetChildren();
				TableCell owner = GetOwner() as TableCell;
				TableCell partner = owner.GetPartner();
				// A partnered cell lays out the partner's children only when a next fragment exists.
				if (FindNext() != null || partner == null || partner == owner)
				{
					if (partner != null && partner != owner)
					{
						childState.y = (((LinkedNode)partner).GetDefaultValue() as GroupNode2).GetChildren();
					}
					result = base.ComputeLayout(childState);
					// Cancelled is returned at once, before the bounds are touched.
					if (result == LayoutResult.Cancelled)
					{
						return result;
					}
					// Nothing placed gives Empty; a GetDefaultSize result resets the bounds and
					// reports Full.
					if (!HasChildren())
					{
						return LayoutResult.Empty;
					}
					if (((LinkedNode)this).GetDefaultSize())
					{
						UpdateHeight();
						return LayoutResult.Full;
					}
				}
			}
		}
		// Every other path, including one where no layout ran and result stays Nothing, resets the
		// bounds before returning.
		UpdateHeight();
		return result;
	}

	public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
	{
		// The incoming transform is cloned so the caller's matrix is left unchanged.
		transform = transform.Clone();
		// The turn comes from the column info here, while GetTransform reads it from the group's
		// appearance.
		switch (((TableCell)GetOwner()).GetColumnInfo().U.Value)
		{
			case FontWeight2.Rotated90:
				transform.Rotate(90d);
				transform.Translate(0d, -((LinkedNode)GetOwner()).GetBounds().U());
				break;
			case FontWeight2.Rotated270:
				transform.Rotate(-90d);
				transform.Translate(-((LinkedNode)GetOwner()).GetBounds().b(), 0d);
				break;
		}
		transform.Translate(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)this).GetBounds().C());
		base.RenderChildren(context, paint, transform);
	}
}
