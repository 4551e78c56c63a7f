/*
 * Lays out a form control inline. It starts after the first visible node from GetChildren(false)
 * that is not a ContainerElement, sizes itself by control kind, and reports overflow when its
 * right edge passes its owner's width. RenderChildren hands the control to the renderer and then
 * passes an area adjusted by padding and vertical offset.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class OffsetLayoutNode : LayoutItem2
{
	private readonly ControlDefinition control;

	public OffsetLayoutNode(LayoutNode2 parent, PageRequest request, ControlDefinition control, byte level)
		: base(parent, request, level, default(EncodingKind))
	{
		this.control = control;
	}

	public override TreeNode2 GetDefaultValue()
	{
		return control;
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		double left = 0d;
		LayoutItem2 previous = (LayoutItem2)GetChildren(false).FirstOrDefault(node => !(node is ContainerElement) && (node as LayoutItem2).IsVisible());
		if (previous != null)
		{
			left = previous.GetBounds().Right();
			// When the margins or the IsPrivate flags differ, both horizontal margins are added to
			// the gap; for example, a right edge of 100 with margins 4 and 6 starts this control
			// at 110.
			if (GetVisualModel().Margin != previous.GetVisualModel().Margin || previous.IsPrivate() != IsPrivate())
			{
				left = left + (previous.GetVisualModel().Margin.Value.Horizontal() + GetVisualModel().Margin.Value.Horizontal());
			}
		}
		else
		{
			// With no such node, the control starts at its own horizontal margin.
			left = GetVisualModel().Margin.Value.Horizontal();
		}

		if (control.GetKind() == ContainerKind2.ComboBox || control.GetKind() == ContainerKind2.ListBox)
		{
			// Width is the widest option text plus 20. For example, a widest option of 60 gives 80
			// before padding. An empty list counts as a widest option of 0.
			double width = ((IEnumerable<NamePair>)control.GetOptions().Items())
				.Select(item => item.GetFirst())
				.Select(text => (double)state.filter.MeasureText(text, GetVisualModel()))
				.DefaultIfEmpty(0d)
				.Max() + 20d;
			SetBounds(new Bounds(left, GetLayout().EmSize(), width + GetVisualModel().HorizontalPadding.Value, GetLayout().LineHeight()));
		}
		else if (control.GetKind() == ContainerKind2.TextBox || control.GetKind() == ContainerKind2.TextArea)
		{
			double rows = 1d;
			double border = 0d;
			// Extra rows and a border of 1 apply only to multiline options with more than one row;
			// for example, 3 rows at line height 12 give a height of 36.
			if (control.GetOptions().Rows() > 1 && control.GetOptions().IsMultiline())
			{
				rows = control.GetOptions().Rows();
				border = 1d;
			}
			string text = ((TreeNode2)control).Range().ToString();
			double width = 0d;
			// Width comes from the measured content when there is text, otherwise from the
			// placeholder, otherwise it is 0.
			if (!string.IsNullOrEmpty(text))
			{
				width = state.filter.MeasureValue(control.GetContent());
			}
			else if (!string.IsNullOrEmpty(control.GetOptions().Placeholder()))
			{
				width = state.filter.MeasureText(control.GetOptions().Placeholder(), GetVisualModel());
			}
			SetBounds(new Bounds(left, GetLayout().EmSize(), width + GetVisualModel().HorizontalPadding.Value + border, GetLayout().LineHeight() * rows));
		}
		else
		{
			// Other kinds get an em-size square, widened by the horizontal padding.
			SetBounds(new Bounds(left, GetLayout().EmSize(), GetLayout().EmSize() + GetVisualModel().HorizontalPadding.Value, GetLayout().EmSize()));
		}

		// Tagged state skips the overflow check.
		if (state.isTagged)
		{
			return LayoutResult.Done;
		}
		double right = GetBounds().Right() + GetVisualModel().Margin.Value.Horizontal();
		// Overflow means the right edge plus margin passes the owner's width by at least 0.05; for
		// example, edge 200, margin 2 and owner width 201.9 give 0.1, so the result is Overflow. A
		// NaN difference counts as Done.
		if (!(right - ((LinkedNode)GetOwner()).GetBounds().Width() >= 0.05))
		{
			return LayoutResult.Done;
		}
		return LayoutResult.Overflow;
	}

	public override void RenderChildren(RenderContext renderer, PaintState paint, AffineMatrix matrix)
	{
		renderer.Process(GetDefaultValue());
		// The top is the page engine's bounds value minus the vertical offset and this node's top,
		// and the width leaves out the horizontal padding.
		Bounds area = new Bounds(
			GetBounds().Left(),
			(GetOwner() as PageLayoutEngine).GetBounds() - GetVisualModel().VerticalOffset.Value - GetBounds().Top(),
			GetBounds().Width() - GetVisualModel().HorizontalPadding.Value,
			GetBounds().Height());
		renderer.Process(area, matrix);
	}
}
