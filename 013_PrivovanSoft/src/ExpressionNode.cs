/*
 * A layout node for a run of GlyphEntry terms, carrying a placeholder, a row and column index and
 * a Marker style. Layout places its box just right of the nearest earlier node that has terms,
 * adds extra offsets, and answers Overflow when the right edge plus trailing spacing passes the
 * parent width by 0.05 or more. Render fills a background rectangle the height of the parent, may
 * pick a text colour from the background's luminance, and then draws the terms. The node-kind
 * checks (open, close, empty, digit) all read GetColumnIfTopLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ExpressionNode : MQ
{
	private readonly PlaceholderText placeholder;

	private readonly int rowIndex;

	private readonly int columnIndex;

	private GlyphEntry[] terms;

	private readonly Marker style;

	public ExpressionNode(bQ owner, Y8 properties, Marker style, PlaceholderText placeholder, int rowIndex, int columnIndex, GlyphEntry[] terms, byte level, PQ parent)
		: base(owner, properties, level, parent)
	{
		this.placeholder = placeholder;
		this.rowIndex = rowIndex;
		this.columnIndex = columnIndex;
		this.SetTerms(terms);
		this.style = style;
	}

	public override ElementClone UQFgZ()
	{
		return this.GetBox();
	}

	public PlaceholderText GetBox()
	{
		return this.placeholder;
	}

	public int GetRowIndex()
	{
		return this.rowIndex;
	}

	public int GetColumnIndex()
	{
		return this.columnIndex;
	}

	public int GetColumnIfTopLevel()
	{
		// -1 is the result for a term-less node or one with a previous sibling; IsDigit then
		// answers false.
		if (!this.HasTerms() || this.GetPreviousSibling() != null)
		{
			return -1;
		}
		return this.GetColumnIndex();
	}

	public IEnumerable<int> GetSelectedIndexes()
	{
		if (!this.HasTerms())
		{
			return Array.Empty<int>();
		}
		IEnumerable<ExpressionNode> source = this.D(true).Cast<ExpressionNode>();
		return source.Select(node => node.GetColumnIndex());
	}

	public GlyphEntry[] GetTerms()
	{
		return this.terms;
	}

	public void SetTerms(GlyphEntry[] value)
	{
		this.terms = value;
	}

	public bool IsSimpleRange()
	{
		// True only for a single term with ivp().d above zero and ivp().A at least as large as d.
		if (this.GetTerms().Length == 1 && this.ivp().d.Value > 0.0)
		{
			return this.ivp().A.Value >= this.ivp().d.Value;
		}
		return false;
	}

	public override UQ GetPreviousSibling()
	{
		IEnumerable<UQ> source = this.b(false);
		// Only term-less ExpressionNodes and dQ nodes pass TakeWhile, so the result is the first
		// term-less ExpressionNode met before any other kind of node, or null.
		return source.TakeWhile(node => (node is ExpressionNode expression && !expression.HasTerms()) || node is dQ).OfType<ExpressionNode>().FirstOrDefault();
	}

	public override UQ GetNextSibling()
	{
		IEnumerable<UQ> source = this.C(false);
		return source.TakeWhile(node => (node is ExpressionNode expression && !expression.HasTerms()) || node is dQ).OfType<ExpressionNode>().FirstOrDefault();
	}

	public override bool HasTerms()
	{
		return this.GetTerms() != null;
	}

	public override bool IsOpenMarker()
	{
		return CharClassifier2.C(this.GetColumnIfTopLevel());
	}

	public override bool IsCloseMarker()
	{
		return CharClassifier2.t(this.GetColumnIfTopLevel());
	}

	public override bool IsEmptyNode()
	{
		if (!this.HasTerms())
		{
			return true;
		}
		// A term-bearing node is empty when its column is not p-class or U() is set, and either
		// its column is e-class or its weights sum to zero.
		if (CharClassifier2.p(this.GetColumnIfTopLevel()) && this.U() == null)
		{
			return false;
		}
		if (!CharClassifier2.e(this.GetColumnIfTopLevel()))
		{
			return this.SumWeights() == 0.0;
		}
		return true;
	}

	public bool IsDigit()
	{
		// 48 to 57 are the code points of the ASCII digits '0' to '9'.
		if (this.GetColumnIfTopLevel() >= 48)
		{
			return this.GetColumnIfTopLevel() <= 57;
		}
		return false;
	}

	public double SumWeights()
	{
		IEnumerable<GlyphEntry> source = this.GetTerms();
		return source.Sum(term => term.lva());
	}

	public override Marker GetStyle()
	{
		return this.style;
	}

	public override NQ Layout(HQ context)
	{
		MQ previous = (MQ)this.b(false).FirstOrDefault(node => !(node is dQ) && (node as MQ).HasTerms());
		double savedWidth = 0.0;
		double totalWeight = this.SumWeights();
		double left;
		BoundingBox2 box;
		if (previous != null)
		{
			ExpressionNode previousNode = previous as ExpressionNode;
			if (previousNode != null && CharClassifier2.p(previousNode.GetColumnIfTopLevel()))
			{
				box = ((UQ)previous).Z();
				savedWidth = box.GetWidth();
				previous.Z(new BoundingBox2(box.GetLeft(), box.GetTop(), 0.0, box.GetHeight()));
			}
			box = ((UQ)previous).Z();
			left = box.GetRight();
			// Two adjacent simple ranges with the same b(), the same style Z() object and equal
			// style U() get an extra shift from lor over the previous node's first term and this
			// node's first term, scaled by U().
			if (this.IsSimpleRange() && previous is ExpressionNode other && other.IsSimpleRange() && other.b() == this.b() && object.ReferenceEquals(this.GetStyle().Z(), other.GetStyle().Z()) && this.GetStyle().U() == other.GetStyle().U())
			{
				left += this.GetStyle().Z().lor(other.GetTerms()[0].Z(), this.GetTerms()[0].Z()) * this.GetStyle().U();
			}
			Jc? spacing = this.ivp().U;
			Jc? previousSpacing = previous.ivp().U;
			// Both nodes' spacing is added when their U values differ, with one of them null
			// counting as different, or when their b() values differ.
			if ((spacing.HasValue != previousSpacing.HasValue || (spacing.HasValue && spacing.GetValueOrDefault() != previousSpacing.GetValueOrDefault())) || previous.b() != this.b())
			{
				left += previous.ivp().U.Value.u() + this.ivp().U.Value.u();
			}
		}
		else
		{
			left = this.ivp().U.Value.u();
		}
		// Width is the summed term weights plus ivp().P; the top sits at minus style u() and the
		// height is style y().
		base.Z(new BoundingBox2(left, 0.0 - this.GetStyle().u(), totalWeight + this.ivp().P.Value, this.GetStyle().y()));
		foreach (UQ child in this.D(false))
		{
			BoundingBox2 ownBox = ((UQ)this).Z();
			// Each child gets a zero-width box at this node's top-left corner.
			child.Z(new BoundingBox2(ownBox.GetLeft(), ownBox.GetTop(), 0.0, this.GetStyle().y()));
		}
		// With context.v set, the overflow test is skipped and the node always fits.
		if (context.v)
		{
			return NQ.Fit;
		}
		double right = ((UQ)this).Z().GetRight() + this.ivp().U.Value.u();
		// Example: a right edge of 100.03 against a parent width of 100 gives 0.03, which fits;
		// 100.05 gives 0.05 and overflows.
		if (right - ((UQ)this.jrb()).Z().GetWidth() >= 0.05)
		{
			if (savedWidth > 0.0)
			{
				box = ((UQ)previous).Z();
				previous.Z(new BoundingBox2(box.GetLeft(), box.GetTop(), savedWidth, box.GetHeight()));
			}
			return NQ.Overflow;
		}
		return NQ.Fit;
	}

	public override void Render(IPathCanvas canvas, RenderState state, Kk transform)
	{
		if (this.IsEmptyNode())
		{
			return;
		}
		F8 fill = this.ivp().ejc.Value;
		// The ejc fill is replaced by O when ejc is iij or iik, or when O is not iij.
		if (fill.iij() || fill.iik() || !this.ivp().O.Value.iij())
		{
			fill = this.ivp().O.Value;
		}
		if (!fill.iij() && !fill.iik())
		{
			BoundingBox2 box = ((UQ)this).Z();
			BoundingBox2 parentBox = ((UQ)this.jrb()).Z();
			// The rectangle spans the node horizontally and runs from 0 to the parent's height.
			fk[] outline = new fk[4];
			outline[0] = new fk(box.GetLeft(), 0.0);
			outline[1] = new fk(box.GetRight(), 0.0);
			outline[2] = new fk(box.GetRight(), parentBox.GetHeight());
			outline[3] = new fk(box.GetLeft(), parentBox.GetHeight());
			mk paint = (mk)new mk().Z(fill);
			canvas.wWFgZ(outline, null, paint, transform);
		}
		if (state.Format != null)
		{
			F8 textColor = this.ivp().D.Value;
			if (textColor.iik())
			{
				F8 background = state.Format.lad().hwl.GetValueOrDefault();
				if (!background.iik() && !background.iij())
				{
					// Relative luminance with the Rec. 709 weights; a mid grey of 128 per channel
					// gives about 0.216, above 0.07, so D becomes bpa.
					double luminance = ExpressionNode.ToLinear(background.u()) * 0.2126 + ExpressionNode.ToLinear(background.C()) * 0.7152 + ExpressionNode.ToLinear(background.y()) * 0.0722;
					this.ivp().D = luminance > 0.07 ? F8.bpa : F8.N;
				}
			}
		}
		Kk offset = transform.isk();
		// The vertical shift is the parent's Z() minus ivp().N and the style's D().
		offset.Z(0.0, (this.jrb() as RQ).Z() - this.ivp().N.Value - this.GetStyle().D());
		canvas.wWFgZ(this.GetSelectedIndexes().ToArray(), this.GetTerms(), this.ivp(), this.GetStyle(), offset, ((UQ)this).Z().GetLeft(), this.b());
	}

	private static double ToLinear(double channel)
	{
		// sRGB-to-linear conversion of a 0–255 channel: 10 gives 0.0392, under 0.03928, so 0.0392
		// / 12.92 ≈ 0.00303; larger values use the 2.4 power curve.
		double value = channel / 255.0;
		if (value <= 0.03928)
		{
			return value / 12.92;
		}
		return Math.Pow((value + 0.055) / 1.055, 2.4);
	}

	public override string ToString()
	{
		return string.Format(StringTable.Z(401749531), new string(CharClassifier2.Z(this.GetSelectedIndexes()).ToArray()), base.Z());
	}
}
