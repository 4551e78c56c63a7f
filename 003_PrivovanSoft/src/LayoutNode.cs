/*
 * Layout nodes form one doubly linked chain through previous and next, and each node keeps bounds
 * relative to its ElementGroup. Neighbour helpers stop at a group boundary or where two nodes do
 * not share the same padding object. The absolute-position methods add offsets up the group chain,
 * the splice methods edit both ends of a link, and the enumerators walk the chain lazily, with an
 * option to descend into groups.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal abstract partial class LayoutNode
{
	private Rectangle bounds;

	private ElementGroup group;

	private LayoutNode previous;

	private LayoutNode next;

	protected LayoutNode(ElementGroup group)
	{
		this.group = group;
	}

	public Rectangle Bounds()
	{
		return bounds;
	}

	public void Bounds(Rectangle value)
	{
		bounds = value;
	}

	public virtual Padding GetPadding()
	{
		return default(Padding);
	}

	public virtual Padding GetDefaultPadding()
	{
		return new Padding((double?)0.0);
	}

	public virtual void SetPadding(Padding value)
	{
	}

	public ElementGroup Group()
	{
		return group;
	}

	public LayoutNode Previous()
	{
		return previous;
	}

	/// <summary>
	/// Returns the predecessor only if it belongs to the same group object, so it gives null at the
	/// start of the chain and at a group boundary.
	/// </summary>
	public LayoutNode PreviousInGroup()
	{
		if (previous == null || previous.group != group)
		{
			return null;
		}
		return previous;
	}

	/// <summary>
	/// Padding is compared by reference identity, so two separate padding values that are equal do
	/// not count as aligned.
	/// </summary>
	public virtual LayoutNode PreviousAligned()
	{
		if (previous == null || !ReferenceEquals(previous.GetPadding(), GetPadding()))
		{
			return null;
		}
		return previous;
	}

	public LayoutNode Next()
	{
		return next;
	}

	public LayoutNode NextInGroup()
	{
		if (next == null || next.group != group)
		{
			return null;
		}
		return next;
	}

	public virtual LayoutNode NextAligned()
	{
		if (next == null || !ReferenceEquals(next.GetPadding(), GetPadding()))
		{
			return null;
		}
		return next;
	}

	/// <summary>
	/// True at the start of the chain or where the predecessor's padding is a different object; the
	/// recursive enumerators check it to decide where to descend.
	/// </summary>
	public virtual bool StartsAlignedRun()
	{
		return Previous() == null || !ReferenceEquals(Previous().GetPadding(), GetPadding());
	}

	public virtual bool HasNextAligned()
	{
		return NextAligned() != null;
	}

	/// <summary>
	/// Adds the absolute position of each enclosing group until the group is null or stop accepts
	/// it, and keeps the size. For example, bounds (5,10,40,20) inside a group at (100,200) that
	/// has no group of its own give (105,210,40,20).
	/// </summary>
	public Rectangle GetAbsoluteBounds(Predicate<ElementGroup> stop)
	{
		if (Group() == null || stop(Group()))
		{
			return Bounds();
		}
		Rectangle rectangle = Group().GetAbsoluteBounds(stop);
		return new Rectangle(rectangle.Left + Bounds().Left, rectangle.Top + Bounds().Top, Bounds().Width, Bounds().Height);
	}

	public virtual Matrix GetAbsoluteLocation(Predicate<ElementGroup> stop)
	{
		if (Group() == null || stop(Group()))
		{
			return new Matrix(Bounds().Left, Bounds().Top);
		}
		Matrix location = Group().GetAbsoluteLocation(stop);
		location.Z(Bounds().Left, Bounds().Top);
		return location;
	}

	/// <summary>
	/// The node.next assignment must take the old next before next is overwritten, or node would
	/// link to itself. Links that node already had are overwritten, not cleared, so its former
	/// neighbours still point at it.
	/// </summary>
	public void InsertAfter(LayoutNode node)
	{
		node.previous = this;
		if (next != null)
		{
			next.previous = node;
		}
		node.next = next;
		next = node;
	}

	public void InsertBefore(LayoutNode node)
	{
		node.next = this;
		if (previous != null)
		{
			previous.next = node;
		}
		node.previous = previous;
		previous = node;
	}

	/// <summary>
	/// Cuts the link to the predecessor, then clears the links and the group on this node and on
	/// each following node of the same group.
	/// </summary>
	public virtual void Detach()
	{
		LayoutNode previousInGroup = PreviousInGroup();
		UnlinkPrevious();
		ElementGroup owner = group;
		LayoutNode node = this;
		while (node != null && node.group == owner)
		{
			LayoutNode following = node.next;
			node.previous = null;
			node.next = null;
			node.group = null;
			node = following;
		}
		// The first node of another group loses its back link, so it no longer points into the
		// removed run.
		if (node != null)
		{
			node.previous = null;
		}
		if (owner != null)
		{
			owner.InsertBefore(previousInGroup);
			if (ReferenceEquals(owner.Bounds(), this))
			{
				owner.InsertAfter(null);
			}
		}
	}

	public virtual void DetachNext()
	{
		if (next != null)
		{
			next.Detach();
		}
	}

	public void UnlinkPrevious()
	{
		if (previous != null)
		{
			previous.next = null;
			previous = null;
		}
	}

	public void UnlinkNext()
	{
		if (next != null)
		{
			next.previous = null;
			next = null;
		}
	}

	/// <summary>
	/// Sets only these two links; this node's old next and node's old previous are left as they
	/// were.
	/// </summary>
	public virtual void LinkNext(LayoutNode node)
	{
		next = node;
		node.previous = this;
	}

	public virtual void LinkPrevious(LayoutNode node)
	{
		previous = node;
		node.next = this;
	}

	/// <summary>
	/// Yields lazily from this node forward. With recursive set, after any node that has a
	/// same-group predecessor, it walks from that predecessor through the group and also enumerates
	/// each visited node's group.
	/// </summary>
	public IEnumerable<LayoutNode> EnumerateNext(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.next)
		{
			yield return node;
			if (recursive && node.PreviousInGroup() != null)
			{
				for (LayoutNode child = node.PreviousInGroup(); child != null; child = child.NextInGroup())
				{
					LayoutNode item = child.group;
					foreach (LayoutNode item2 in item.EnumerateNext(recursive: true))
					{
						yield return item2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks forward through Next(); when recursive is set and an aligned next node exists, it
	/// descends into the groups of that node and its same-group successors.
	/// </summary>
	public IEnumerable<LayoutNode> EnumeratePrevious(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.Next())
		{
			yield return node;
			if (recursive && node.HasNextAligned())
			{
				for (LayoutNode child = node.NextAligned(); child != null; child = child.NextInGroup())
				{
					LayoutNode item = child.group;
					foreach (LayoutNode item2 in item.EnumeratePrevious(recursive: true))
					{
						yield return item2;
					}
				}
			}
		}
	}

	public IEnumerable<LayoutNode> EnumerateGroupNext(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.Next())
		{
			yield return node;
		}
	}

	public IEnumerable<LayoutNode> EnumerateGroupPrevious(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.previous)
		{
			yield return node;
		}
	}

	/// <summary>
	/// Walks backward through previous; with recursive set, at each start of an aligned run it
	/// descends into the groups reached from PreviousAligned().
	/// </summary>
	public IEnumerable<LayoutNode> EnumerateAncestors(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.previous)
		{
			yield return node;
			if (recursive && node.StartsAlignedRun())
			{
				for (LayoutNode child = node.PreviousAligned(); child != null; child = child.NextInGroup())
				{
					LayoutNode item = child.group;
					foreach (LayoutNode item2 in item.EnumerateAncestors(recursive: true))
					{
						yield return item2;
					}
				}
			}
		}
	}

	public IEnumerable<LayoutNode> EnumerateDescendants(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.previous)
		{
			yield return node;
			if (recursive && node.StartsAlignedRun())
			{
				for (LayoutNode child = node.PreviousAligned(); child != null; child = child.NextInGroup())
				{
					LayoutNode item = child.group;
					foreach (LayoutNode item2 in item.EnumerateDescendants(recursive: true))
					{
						yield return item2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Stops at the first node outside this node's group, because it steps through
	/// PreviousInGroup().
	/// </summary>
	public IEnumerable<LayoutNode> EnumerateChildren(bool recursive)
	{
		for (LayoutNode node = this; node != null; node = node.PreviousInGroup())
		{
			yield return node;
			if (recursive && node.StartsAlignedRun())
			{
				for (LayoutNode child = node.PreviousAligned(); child != null; child = child.NextInGroup())
				{
					LayoutNode item = child.group;
					foreach (LayoutNode item2 in item.EnumerateChildren(recursive: true))
					{
						yield return item2;
					}
				}
			}
		}
	}

	public virtual double GetWidth()
	{
		return Bounds().Width;
	}

	public virtual LayoutResult GetPlacement(PaginationContext context)
	{
		return LayoutResult.u;
	}

	public virtual void Render(Canvas canvas, RenderOptions options, Matrix transform)
	{
	}

	public virtual bool CanAttach(LayoutNode node)
	{
		return false;
	}
}
