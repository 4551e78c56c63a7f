/*
 * Layout node that holds first and last child links and derives its padding, bounds and extent
 * from its descendants. When the group is empty, a new child is linked after the last child of the
 * nearest earlier group with the same owner. Layout and rendering are passed on to the children.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal abstract partial class ElementGroup : LayoutNode
{
	private LayoutNode firstChild;

	private LayoutNode lastChild;

	protected ElementGroup(ElementGroup source)
		: base(source)
	{
		// The copy starts with no children, whatever the source holds.
		firstChild = null;
		lastChild = null;
	}

	public LayoutNode Bounds()
	{
		return firstChild;
	}

	public void InsertAfter(LayoutNode node)
	{
		// Null clears the link; any other node must report this group from Group(), or
		// InvalidOperationException is thrown.
		if (node != null && node.Group() != this)
		{
			throw new InvalidOperationException();
		}
		firstChild = node;
	}

	public LayoutNode PreviousInGroup()
	{
		return lastChild;
	}

	public void InsertBefore(LayoutNode node)
	{
		if (node != null && node.Group() != this)
		{
			throw new InvalidOperationException();
		}
		lastChild = node;
	}

	public bool HasChildren()
	{
		return firstChild != null;
	}

	/// <summary>
	/// Takes the largest value of each side over all descendants, so paddings (2,0,1,0) and
	/// (1,3,0,0) give (2,3,1,0). A result that is zero on every side comes back as
	/// default(Padding).
	/// </summary>
	public override Padding GetPadding()
	{
		if (!HasChildren())
		{
			return default(Padding);
		}
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		double num4 = 0.0;
		Padding value;
		Padding? nullable = default(Padding?);
		foreach (LayoutNode item in Descendants())
		{
			nullable = item.GetPadding();
			double num5 = num;
			value = nullable.Value;
			num = Math.Max(num5, value.Left);
			double num6 = num2;
			value = nullable.Value;
			num2 = Math.Max(num6, value.Top);
			double num7 = num3;
			value = nullable.Value;
			num3 = Math.Max(num7, value.Right);
			double num8 = num4;
			value = nullable.Value;
			num4 = Math.Max(num8, value.Bottom);
		}
		if (num != 0.0 || num2 != 0.0 || num3 != 0.0 || num4 != 0.0)
		{
			return new Padding(num, num2, num3, num4);
		}
		return default(Padding);
	}

	/// <summary>
	/// Unions the descendants' rectangles. Left, top, right and bottom edges (0,0,10,10) and
	/// (5,-2,15,4) give a rectangle at (0,-2) that is 15 wide and 12 high. An empty group gives
	/// default(Rectangle).
	/// </summary>
	public Rectangle GetBounds()
	{
		if (!HasChildren())
		{
			return default(Rectangle);
		}
		double num = double.MaxValue;
		double num2 = double.MaxValue;
		double num3 = double.MinValue;
		double num4 = double.MinValue;
		foreach (LayoutNode item in Descendants())
		{
			double num5 = num;
			Rectangle rectangle = item.Bounds();
			num = Math.Min(num5, rectangle.Left);
			double num6 = num2;
			rectangle = item.Bounds();
			num2 = Math.Min(num6, rectangle.Top);
			double num7 = num3;
			rectangle = item.Bounds();
			num3 = Math.Max(num7, rectangle.Right);
			double num8 = num4;
			rectangle = item.Bounds();
			num4 = Math.Max(num8, rectangle.Bottom);
		}
		return new Rectangle(num, num2, num3 - num, num4 - num2);
	}

	public override void Layout()
	{
		// The first child is laid out before the base layout.
		if (firstChild != null)
		{
			firstChild.Layout();
		}
		base.Layout();
	}

	/// <summary>
	/// Returns this group's own last child; failing that, the last child of the nearest earlier
	/// group that has children and the same Owner(); otherwise null.
	/// </summary>
	public LayoutNode UnlinkPrevious()
	{
		if (HasChildren())
		{
			return PreviousInGroup();
		}
		LayoutNode previous = EnumeratePrevious(false).FirstOrDefault((LayoutNode node) => ((ElementGroup)node).HasChildren());
		if (previous != null && previous.Owner() == Owner())
		{
			return ((ElementGroup)previous).PreviousInGroup();
		}
		return null;
	}

	public void AppendChild(LayoutNode node)
	{
		// An empty group links the node after the child found by UnlinkPrevious, then makes the
		// node both its first and last child.
		if (lastChild == null)
		{
			LayoutNode previous = UnlinkPrevious();
			previous?.InsertAfter(node);
			firstChild = node;
			lastChild = node;
		}
		else
		{
			lastChild.InsertAfter(node);
			lastChild = node;
		}
	}

	public void LayoutFirst()
	{
		firstChild?.Layout();
	}

	/// <summary>
	/// Starts at zero, so a group without descendants, or with only negative extents, reports 0.
	/// </summary>
	public override double GetExtent()
	{
		double num = 0.0;
		foreach (LayoutNode item in Descendants())
		{
			num = Math.Max(num, item.GetExtent());
		}
		return num;
	}

	public override void Render(Canvas canvas, RenderOptions options, Matrix transform)
	{
		foreach (LayoutNode item in Descendants())
		{
			item.Render(canvas, options, transform);
		}
	}
}
