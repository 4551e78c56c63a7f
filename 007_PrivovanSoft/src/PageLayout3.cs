/*
 * Holds seven page margins whose setters clamp negatives to zero, plus a static preset table per
 * paper size. The static constructor gives A4 and Letter identical margins, given in twips and
 * converted to points, with a zero gutter. Lookup returns null for unknown sizes, the preset for
 * portrait, or a rotated new layout otherwise.
 */
using System.Collections.Generic;

internal sealed class PageLayout3
{
	/// <summary>
	/// Shared by all callers; Lookup hands these instances out directly for portrait.
	/// </summary>
	private static Dictionary<PaperSize, PageLayout3> presets;

	private double left;

	private double right;

	private double gutter;

	private double top;

	private double bottom;

	private double header;

	private double footer;

	static PageLayout3()
	{
		presets = new Dictionary<PaperSize, PageLayout3>();
		Dictionary<PaperSize, PageLayout3> dictionary = presets;
		PaperSize key = PaperSize.A4;
		PageLayout3 obj = new PageLayout3();
		obj.Footer(UnitConverter2.ConvertUnits(1134.0, UnitKind.Twip, UnitKind.Point));
		obj.Header(UnitConverter2.ConvertUnits(850.0, UnitKind.Twip, UnitKind.Point));
		obj.Left(UnitConverter2.ConvertUnits(1134.0, UnitKind.Twip, UnitKind.Point));
		obj.Bottom(UnitConverter2.ConvertUnits(1701.0, UnitKind.Twip, UnitKind.Point));
		obj.Top(UnitConverter2.ConvertUnits(720.0, UnitKind.Twip, UnitKind.Point));
		obj.Right(UnitConverter2.ConvertUnits(720.0, UnitKind.Twip, UnitKind.Point));
		obj.Gutter(0.0);
		dictionary[key] = obj;
		Dictionary<PaperSize, PageLayout3> dictionary2 = presets;
		PaperSize key2 = PaperSize.Letter;
		PageLayout3 obj2 = new PageLayout3();
		obj2.Footer(UnitConverter2.ConvertUnits(1134.0, UnitKind.Twip, UnitKind.Point));
		obj2.Header(UnitConverter2.ConvertUnits(850.0, UnitKind.Twip, UnitKind.Point));
		obj2.Left(UnitConverter2.ConvertUnits(1134.0, UnitKind.Twip, UnitKind.Point));
		obj2.Bottom(UnitConverter2.ConvertUnits(1701.0, UnitKind.Twip, UnitKind.Point));
		obj2.Top(UnitConverter2.ConvertUnits(720.0, UnitKind.Twip, UnitKind.Point));
		obj2.Right(UnitConverter2.ConvertUnits(720.0, UnitKind.Twip, UnitKind.Point));
		obj2.Gutter(0.0);
		dictionary2[key2] = obj2;
	}

	internal static PageLayout3 Lookup(PaperSize size, CqFlag flag)
	{
		if (presets.TryGetValue(size, out var value))
		{
			if (flag == CqFlag.Portrait)
			{
				// This is the preset itself, not a copy, so changing it alters every later
				// portrait Lookup; Clone it first.
				return value;
			}
			// Left moves to bottom, bottom to footer, footer to header and header to left; top,
			// right and gutter stay. For A4 in twips this gives left 850, bottom 1134, footer 1701
			// and header 1134.
			PageLayout3 rotated = new PageLayout3();
			rotated.Bottom(value.Left());
			rotated.Footer(value.Bottom());
			rotated.Header(value.Footer());
			rotated.Left(value.Header());
			rotated.Top(value.Top());
			rotated.Right(value.Right());
			rotated.Gutter(value.Gutter());
			return rotated;
		}
		return null;
	}

	public double Left()
	{
		return left;
	}

	public void Left(double value)
	{
		// A negative value is stored as 0.0, as in every margin setter.
		left = System.Math.Max(0.0, value);
	}

	public double Right()
	{
		return right;
	}

	public void Right(double value)
	{
		right = System.Math.Max(0.0, value);
	}

	public double Gutter()
	{
		return gutter;
	}

	public void Gutter(double value)
	{
		gutter = System.Math.Max(0.0, value);
	}

	public double Top()
	{
		return top;
	}

	public void Top(double value)
	{
		top = System.Math.Max(0.0, value);
	}

	public double Bottom()
	{
		return bottom;
	}

	public void Bottom(double value)
	{
		bottom = System.Math.Max(0.0, value);
	}

	public double Header()
	{
		return header;
	}

	public void Header(double value)
	{
		header = System.Math.Max(0.0, value);
	}

	public double Footer()
	{
		return footer;
	}

	public void Footer(double value)
	{
		footer = System.Math.Max(0.0, value);
	}

	public PageLayout3 Clone()
	{
		PageLayout3 copy = new PageLayout3();
		copy.Left(Left());
		copy.Right(Right());
		copy.Gutter(Gutter());
		copy.Top(Top());
		copy.Bottom(Bottom());
		copy.Header(Header());
		copy.Footer(Footer());
		return copy;
	}
}
