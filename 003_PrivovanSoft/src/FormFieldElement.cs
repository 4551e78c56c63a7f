/*
 * Lays out an inline form field as a box on a line and draws it. The x position follows the
 * preceding marker, adding both borders when the styling differs. The width comes from the field
 * type: drop-down items, text default or result, or a fixed box otherwise. Layout reports
 * LineBreak when the box overruns the group's width by 0.05 or more.
 */
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class FormFieldElement : FootnoteMarker
{
	private FormFieldData fieldData;

	public FormFieldElement(ElementGroup group, TextStyle style, FormFieldData fieldData, byte level)
		: base(group, style, level, ElementFlags2.None)
	{
		this.fieldData = fieldData;
	}

	public override Element Element => fieldData.Field;

	public override LayoutResult Layout(PaginationContext context)
	{
		double num = 0.0;
		// Takes the first node from EnumerateGroupNext(false) that is not a floating shape and
		// whose QYFgZ() is true.
		FootnoteMarker previous = (FootnoteMarker)EnumerateGroupNext(false).FirstOrDefault((LayoutNode node) => !(node is FloatingShapeElement) && ((LayoutNode)(node as FootnoteMarker)).QYFgZ());
		if (previous != null)
		{
			num = ((LayoutNode)previous).Bounds().Right;
			SingleBorder? noBorder = kmt().BorderStyle;
			SingleBorder? noBorder2 = previous.kmt().BorderStyle;
			// Boxes with the same border style and the same b() start right at the previous box's
			// right edge. Otherwise both border widths are added.
			if (noBorder != noBorder2 || previous.b() != b())
			{
				num += previous.kmt().BorderStyle.Value.Z() + kmt().BorderStyle.Value.Z();
			}
		}
		else
		{
			num = kmt().BorderStyle.Value.Z();
		}
		if (fieldData is FormDropDownData formDropDownData)
		{
			// The widest item is measured and 20 is added, so a widest item of 40 gives 60 before
			// the offset. An empty list gives 0.
			double width = ((formDropDownData.Items.Count <= 0) ? 0.0 : (formDropDownData.Items.Max((string item) => context.Analyzer.lkr(item, kmt())) + 20.0));
			Bounds(new Rectangle(num, iYFgZ().u(), width + kmt().Offset.Value, iYFgZ().y()));
		}
		else if (fieldData is FormTextData formTextData)
		{
			// Multi-line text fields get 1 extra unit of width, and their height scales with the
			// line count.
			double num2 = ((formTextData.NumberOfLines > 1) ? 1.0 : 0.0);
			if (!string.IsNullOrEmpty(formTextData.DefaultValue))
			{
				Bounds(new Rectangle(num, iYFgZ().u(), context.Analyzer.lkr(formTextData.DefaultValue, kmt()) + kmt().Offset.Value + num2, iYFgZ().y() * (double)formTextData.NumberOfLines));
			}
			else
			{
				Bounds(new Rectangle(num, iYFgZ().u(), context.Analyzer.Z(formTextData.Field.ResultInlines) + kmt().Offset.Value + num2, iYFgZ().y() * (double)formTextData.NumberOfLines));
			}
		}
		else
		{
			Bounds(new Rectangle(num, iYFgZ().u(), iYFgZ().u() + kmt().Offset.Value, iYFgZ().u()));
		}
		// A dirty context returns Fit without checking for overflow.
		if (context.IsDirty)
		{
			return LayoutResult.Fit;
		}
		double right = ((LayoutNode)this).Bounds().Right;
		double num3 = right + kmt().BorderStyle.Value.Z();
		Rectangle rectangle = ((LayoutNode)Group()).Bounds();
		// Tolerance example: with a group width of 100, a right edge plus border of 100.04 fits,
		// while 100.05 breaks the line.
		if (!(num3 - rectangle.Width >= 0.05))
		{
			return LayoutResult.Fit;
		}
		return LayoutResult.LineBreak;
	}

	public override void Render(Canvas canvas, RenderOptions options, Matrix transform)
	{
		canvas.xYFgZ(Element);
		// The width subtracts the Offset that Layout added, and y is measured from the paragraph
		// layout's value down by scaling and top.
		Rectangle rectangle = new Rectangle(((LayoutNode)this).Bounds().Left, (Group() as ParagraphLayout2).Bounds() - kmt().Scaling.Value - ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width - kmt().Offset.Value, ((LayoutNode)this).Bounds().Height);
		canvas.xYFgZ(rectangle, transform);
	}
}
