/*
 * Keeps six numbers as invariant-culture strings in the element's property store. Each getter
 * passes the stored text and a default to Convert2.Z, and all but Minimum then pass that, with a
 * lower and an upper limit taken from the other properties, to OA.Z.
 */
using System.Globalization;

internal sealed class RangedValue : ControlBase, Gd, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, bU
{
	private readonly ItemList items;
	public RangedValue(ContainerContext context, string name = null) : base(context, CurveDefaults.nh, name, (ElementFlags)0)
	{
		this.items = new ItemList();
	}
	public double Value
	{
		get
		{
			return OA.Z(Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.I), 0d), Minimum, Maximum);
		}
		set
		{
			// Setters store the text without checks; invariant formatting writes 0.5 as "0.5"
			// under every culture, so the stored text stays culture-independent.
			PropertyStore.Z((ElementNode2)this, FieldKey.I, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public double Maximum
	{
		get
		{
			return OA.Z(Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.Zh), 1d), Minimum, double.PositiveInfinity);
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.Zh, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public double Minimum
	{
		get
		{
			return Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.oA), 0d);
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.oA, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public double LowerBound
	{
		get
		{
			return OA.Z(Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.ah), Minimum), Minimum, Maximum);
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.ah, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public double UpperBound
	{
		get
		{
			// Its lower limit is LowerBound, not Minimum, so UpperBound depends on LowerBound's
			// own read.
			return OA.Z(Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.zh), Maximum), LowerBound, Maximum);
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.zh, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public double Midpoint
	{
		get
		{
			// The default passed here is the middle of the range, e.g. (1 + 0) * 0.5 = 0.5 with
			// Maximum 1 and Minimum 0.
			return OA.Z(Convert2.Z(PropertyStore.Z((ElementNode2)this, FieldKey.Bh), (Maximum + Minimum) * 0.5), Minimum, Maximum);
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.Bh, value.ToString(NumberFormatInfo.InvariantInfo), false);
		}
	}
	public ElementListBase GetState()
	{
		return items;
	}
}
