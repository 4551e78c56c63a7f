/*
 * Lays out and paints one form-field item inside a page layout. ComputeLayout takes a starting
 * offset from the first child that is not a ContainerElement and passes the filter, or from this
 * item's own border when there is no such child. It then sizes the item by field kind: the widest
 * entry for a ChoiceList, the text or fallback measure for a FormattedField, or the layout value
 * otherwise. It stores the result through SetBounds and reports Overflow when the item reaches
 * past its owner. RenderChildren reads those stored bounds, so ComputeLayout has to run first.
 */
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class ContentLayout : LayoutItem2
{
	[SpecialName]
	public override TreeNode2 GetDefaultValue()
	{
		return this.formField.Owner();
	}

	public override LayoutResult ComputeLayout(DocumentState state)
	{
		double num = 0.0;
		LayoutItem2 first = (LayoutItem2)this.GetChildren(false).FirstOrDefault((LinkedNode node) => !(node is ContainerElement) && ((LinkedNode)(node as LayoutItem2)).GetDefaultValue());
		if (first != null)
		{
			num = ((LinkedNode)first).GetBounds().u();
			Border2? wq = this.GetVisualModel().U;
			Border2? wq2 = first.GetVisualModel().U;
			// Both border widths are added only when the borders differ or the private flags
			// differ; if just one side has a border, the missing one counts as a default Border2.
			if (((wq.HasValue == wq2.HasValue) ? (wq.HasValue && wq.GetValueOrDefault() != wq2.GetValueOrDefault()) : true) || first.IsPrivate() != this.IsPrivate())
			{
				Border2 wc = first.GetVisualModel().U.GetValueOrDefault();
				double firstWidth = wc.u();
				wc = this.GetVisualModel().U.GetValueOrDefault();
				num += firstWidth + wc.u();
			}
		}
		else
		{
			// With no qualifying child, this item's border must have a value, because
			// Nullable.Value throws when it is empty.
			Border2 wc = this.GetVisualModel().U.Value;
			num = wc.u();
		}
		ChoiceList jw = this.formField as ChoiceList;
		if (jw != null)
		{
			// Widest entry plus 20 units, and 0 for an empty list; entries measuring 40 and 55
			// give 75.
			double num2 = (jw.Items().Count > 0) ? (jw.Items().Max((string text) => state.filter.ndq(text, this.GetVisualModel())) + 20.0) : 0.0;
			this.SetBounds(new Bounds(num, this.GetLayout().u(), 0.0 + num2 + this.GetVisualModel().P.Value, this.GetLayout().y()));
		}
		else
		{
			FormattedField nw = this.formField as FormattedField;
			if (nw != null)
			{
				// One extra unit is added when IsReadOnly returns more than 1, and that same value
				// also multiplies the last bounds term below.
				double num3 = (nw.IsReadOnly() <= 1) ? 0.0 : 1.0;
				if (!string.IsNullOrEmpty(nw.IsEnabled()))
				{
					this.SetBounds(new Bounds(num, this.GetLayout().u(), 0.0 + state.filter.ndq(nw.IsEnabled(), this.GetVisualModel()) + this.GetVisualModel().P.Value + num3, this.GetLayout().y() * (double)nw.IsReadOnly()));
				}
				else
				{
					this.SetBounds(new Bounds(num, this.GetLayout().u(), 0.0 + state.filter.Z(nw.Owner().jqk()) + this.GetVisualModel().P.Value + num3, this.GetLayout().y() * (double)nw.IsReadOnly()));
				}
			}
			else
			{
				this.SetBounds(new Bounds(num, this.GetLayout().u(), this.GetLayout().u() + this.GetVisualModel().P.Value, this.GetLayout().y()));
			}
		}
		// A tagged state skips the overflow check, so the result is always Fits.
		bool v = state.isTagged;
		LayoutResult result;
		if (v)
		{
			result = LayoutResult.Fits;
		}
		else
		{
			Bounds bounds = ((LinkedNode)this).GetBounds();
			double bottom = bounds.u();
			Border2 wc = this.GetVisualModel().U.Value;
			double extent = bottom + wc.u();
			bounds = ((LinkedNode)this.GetOwner()).GetBounds();
			// Overflow needs at least 0.05 units of excess; an extent of 100.04 against an owner
			// value of 100 still fits.
			result = ((extent - bounds.U() >= 0.05) ? LayoutResult.Overflow : LayoutResult.Fits);
		}
		return result;
	}

	public override void RenderChildren(RenderContext context, PaintState paintState, AffineMatrix transform)
	{
		context.aWFgZ(((LinkedNode)this).GetDefaultValue());
		double z = ((LinkedNode)this).GetBounds().Z();
		// The owner must be a PageLayoutEngine, because otherwise the as-cast yields null and this
		// line throws.
		double w = (this.GetOwner() as PageLayoutEngine).GetBounds() - this.GetVisualModel().N.Value - ((LinkedNode)this).GetBounds().C();
		Bounds bounds = ((LinkedNode)this).GetBounds();
		double q = bounds.U() - this.GetVisualModel().P.Value;
		bounds = ((LinkedNode)this).GetBounds();
		Bounds zw = new Bounds(z, w, q, bounds.b());
		context.aWFgZ(zw, transform);
	}

	public ContentLayout(LayoutNode2 parent, PageRequest request, RecordBase formField, byte flags) : base(parent, request, flags, 0)
	{
		this.formField = formField;
	}

	private RecordBase formField;
}
