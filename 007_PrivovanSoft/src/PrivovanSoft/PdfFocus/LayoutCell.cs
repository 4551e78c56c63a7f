/*
 * Lays out and paints a break item whose behaviour follows the kind its LineBreak reports. Kinds 3
 * and 4 are placed after the first rendered child and can draw a repeated glyph or a rule. Kinds 6
 * and 7 get a fixed width of 140 and an underline. Kinds 0, 1 and 2 end layout with result 3 once
 * their bounds are set.
 */
using System.Linq;


internal sealed class LayoutCell : LayoutItem2
{
	private readonly LineBreak lineBreak;

	private AngleValue line;

	public LayoutCell(LayoutNode2 parent, PageRequest request, LineBreak lineBreak, byte level, EncodingKind encoding)
		: base(parent, request, level, encoding)
	{
		this.lineBreak = lineBreak;
	}

	public override TreeNode2 GetDefaultValue()
	{
		return lineBreak;
	}

	public new BreakKind GetBounds()
	{
		return lineBreak.Z();
	}

	/// <summary>
	/// True only for kinds 3 and 4; these are positioned after the previous item and painted in
	/// Line()'s style.
	/// </summary>
	public override bool GetLayout()
	{
		if (lineBreak.Z() != (BreakKind)3)
		{
			return lineBreak.Z() == (BreakKind)4;
		}
		return true;
	}

	/// <summary>
	/// True for kinds 0, 1 and 2; ComputeLayout returns result 3 for these right after setting
	/// bounds.
	/// </summary>
	public override bool IsSpecial()
	{
		if (lineBreak.Z() != 0 && lineBreak.Z() != (BreakKind)2)
		{
			return lineBreak.Z() == (BreakKind)1;
		}
		return true;
	}

	public AngleValue Line()
	{
		return line;
	}

	public void Line(AngleValue value)
	{
		line = value;
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		// Only the first child that is not a ContainerElement and reports IsRendered is used as
		// the previous item.
		LayoutItem2 previous = (LayoutItem2)GetChildren(false).FirstOrDefault((LinkedNode node) => !(node is ContainerElement) && ((LinkedNode)(node as LayoutItem2)).IsRendered());
		double x = 0.0;
		double width = 0.0;
		if (GetLayout())
		{
			if (previous != null)
			{
				x = ((LinkedNode)previous).GetBounds().u();
				// When storage or IsPrivate differs from the previous item, both storage values
				// are added as a gap. For example, previous u() 50 with storage values 4 and 6
				// gives x = 60.
				if (GetVisualModel().Storage != previous.GetVisualModel().Storage || previous.IsPrivate() != IsPrivate())
				{
					x = x + (previous.GetVisualModel().Storage.Value.u() + GetVisualModel().Storage.Value.u());
				}
			}
			else
			{
				// With no previous item, x starts at this item's own storage value.
				x = GetVisualModel().Storage.Value.u();
			}
		}
		else
		{
			if (previous != null)
			{
				x = ((LinkedNode)previous).GetBounds().u() + previous.GetVisualModel().Storage.Value.u();
			}
			// Kinds 6 and 7 take a fixed width of 140; every other case keeps width 0.
			if (GetBounds() == (BreakKind)6 || GetBounds() == (BreakKind)7)
			{
				width = 140.0;
			}
		}
		SetBounds(new Bounds(x, 0.0 - GetMetrics().GetOuterWidth(), width, GetMetrics().GetRightSpacing()));
		if (IsSpecial() || state.isTagged)
		{
			// Kind 1 also sets y to false on the bounds of the nearest FlowLayoutNode ancestor,
			// which must exist.
			if (lineBreak.Z() == (BreakKind)1)
			{
				((FlowLayoutNode)GetAncestors(false).FirstOrDefault((LinkedNode node) => node is FlowLayoutNode)).GetBounds().y = false;
			}
			return (LayoutResult)3;
		}
		// The 0.05 margin turns a near fit into overflow. With u() 90, storage 9.96 and owner U()
		// 100, bottom is 100.01, which exceeds 100, so the result is 4.
		double bottom = ((LinkedNode)this).GetBounds().u() + GetVisualModel().Storage.Value.u() + 0.05;
		if (!(bottom > ((LinkedNode)GetOwner()).GetBounds().U()))
		{
			return (LayoutResult)3;
		}
		return (LayoutResult)4;
	}

	public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
	{
		// Only kinds 3, 4, 6 and 7 paint anything.
		if (!GetLayout() && GetBounds() != (BreakKind)6 && GetBounds() != (BreakKind)7)
		{
			return;
		}
		Color fill = GetVisualModel().CachePolicy.Value;
		// The fill falls back to RefreshPolicy when the CachePolicy colour reports mao() or map().
		// No fill is drawn if the fallback reports either one as well.
		if (fill.mao() || fill.map())
		{
			fill = GetVisualModel().RefreshPolicy.Value;
		}
		if (!fill.mao() && !fill.map())
		{
			Point2D[] area = new Point2D[4]
			{
				new Point2D(((LinkedNode)this).GetBounds().Z(), 0.0),
				new Point2D(((LinkedNode)this).GetBounds().u(), 0.0),
				new Point2D(((LinkedNode)this).GetBounds().u(), ((LinkedNode)GetOwner()).GetBounds().b()),
				new Point2D(((LinkedNode)this).GetBounds().Z(), ((LinkedNode)GetOwner()).GetBounds().b())
			};
			context.aWFgZ(area, (DocumentSettings)null, (ChainBuilder)new ChainBuilder().ForkWith(fill), transform);
		}
		BoxMetrics metrics = GetMetrics();
		// Start line for every mark: owner bounds minus RetryDelay and the metrics' extra space,
		// lowered further below according to the line style.
		double y = ((object)GetOwner() as PageLayoutEngine).GetBounds() - GetVisualModel().RetryDelay.Value - metrics.GetExtraSpace();
		Color lineColor = GetVisualModel().ExpiryPolicy.Value;
		if (GetLayout())
		{
			// Line kind 0 draws nothing, kind 1 repeats glyph 46 of the primary page's source, and
			// any other kind draws a rule.
			if ((int)Line().nem() == 0)
			{
				return;
			}
			if (Line().nem() == (BcKind)1)
			{
				BoxMetrics page = GetVisualModel().GetPrimaryPage();
				int[] glyphs = new int[1] { 46 };
				int glyph = page.GetSource().Z(46).GetValueOrDefault(0);
				// A missing glyph or a zero advance ends painting without drawing anything.
				if (glyph == 0)
				{
					return;
				}
				double advance = page.GetSource().kav(glyph).GetValueOrDefault(0.0) * page.GetTopSpacing();
				if (advance == 0.0)
				{
					return;
				}
				GlyphPlacement[] placements = new GlyphPlacement[1]
				{
					new GlyphPlacement(glyph, advance, 0.0, 0.0)
				};
				AffineMatrix offset = transform.Clone();
				offset.Translate(0.0, y);
				// Glyphs are placed only while a whole one fits. With U() 10 and advance 3, they
				// go at offsets 0, 3 and 6; a glyph at 9 would end at 12, so it is skipped.
				for (double position = 0.0; position + advance <= ((LinkedNode)this).GetBounds().U(); position += advance)
				{
					context.aWFgZ(glyphs, placements, GetVisualModel(), page, offset, ((LinkedNode)this).GetBounds().Z() + position, false);
				}
				return;
			}
			// A colour that reports map() or mao() is replaced by Color.fkt. The pen width is the
			// source's kac() times the bottom spacing.
			DocumentSettings pen = new DocumentSettings((lineColor.map() | lineColor.mao()) ? Color.fkt : lineColor);
			pen.SetScale((double)metrics.GetSource().kac() * metrics.GetBottomSpacing());
			// Line kind 2 draws a rule with dash style 2, lowered by k(); other kinds use dash
			// style 0, lowered by jzt().
			if (Line().nem() == (BcKind)2)
			{
				y -= (double)metrics.GetSource().k() * metrics.GetBottomSpacing();
				pen.SetHeaderStyle((DashStyle)2);
			}
			else
			{
				y -= (double)metrics.GetSource().jzt() * metrics.GetBottomSpacing();
				pen.SetHeaderStyle((DashStyle)0);
			}
			Point2D[] rule = new Point2D[2]
			{
				new Point2D(((LinkedNode)this).GetBounds().Z(), y),
				new Point2D(((LinkedNode)this).GetBounds().u(), y)
			};
			context.aWFgZ(rule, pen, (ChainBuilder)null, transform);
			return;
		}
		// Kinds 6 and 7 get a single underline lowered by k(), with the same colour fallback and
		// pen width as the rule.
		y -= (double)metrics.GetSource().k() * metrics.GetBottomSpacing();
		Point2D[] underline = new Point2D[2]
		{
			new Point2D(((LinkedNode)this).GetBounds().Z(), y),
			new Point2D(((LinkedNode)this).GetBounds().u(), y)
		};
		DocumentSettings thinPen = new DocumentSettings((lineColor.map() || lineColor.mao()) ? Color.fkt : lineColor);
		thinPen.SetScale((double)metrics.GetSource().kac() * metrics.GetBottomSpacing());
		context.aWFgZ(underline, thinPen, (ChainBuilder)null, transform);
	}

	public override string ToString()
	{
		// Kinds other than 3 and 4 render as empty text.
		if (!GetLayout())
		{
			return string.Empty;
		}
		return EmbeddedStrings.GetString(-1352016227);
	}
}
