/*
 * Turns CSS-style text and parsed values into widths, point lengths and colors. GetCellWidth and
 * ParseTableWidth pick a percentage, auto or point unit, and pixel lengths pass through
 * GetLengthInPixels or the pixel-to-point converter. Both TryParseLeading helpers keep only
 * digits, dots and a leading minus. TryParseColor prefixes a string-table text, parses it with
 * ParseCssValue and converts the first entry with ToColor.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal static class MeasurementParser
{
	/// <summary>
	/// Text ending in '%' gives Percentage and its number, and text equal to a string-table value
	/// gives Auto and 0. Anything else, a null value included, is measured as pixels and returned
	/// in points.
	/// </summary>
	public static double GetCellWidth(NamedItem item, out TableWidthUnit unit)
	{
		double width = 0.0;
		unit = TableWidthUnit.Point;
		if (item.anFgZ() != null && item.anFgZ().K9FgZ().TrimEnd()
			.Last() == '%')
		{
			unit = TableWidthUnit.Percentage;
			TryParseLeadingDouble(item.anFgZ().K9FgZ(), out width);
		}
		else if (item.anFgZ() != null && item.anFgZ().K9FgZ() == StringTable.Z(-1806756572))
		{
			unit = TableWidthUnit.Auto;
			return 0.0;
		}
		else
		{
			width = GetLengthInPixels(item);
		}
		return width;
	}

	public static bool TryParseLeadingInt(string text, out int value)
	{
		// Keeps digits and dots from anywhere in the text, and a minus only when nothing has been
		// kept yet, so "12.6px" gives "12.6", which rounds to 13. Math.Round rounds halves to
		// even, so "2.5" gives 2.
		string digits = string.Empty;
		foreach (char c in text)
		{
			if ((c >= '0' && c <= '9') || c == '.')
			{
				digits += c;
			}
			else if (c == '-' && digits.Length == 0)
			{
				digits += c;
			}
		}
		double result = 0.0;
		if (double.TryParse(digits, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
		{
			value = (int)System.Math.Round(result);
			return true;
		}
		value = 0;
		return false;
	}

	public static bool TryParseLeadingDouble(string text, out double value)
	{
		string digits = string.Empty;
		foreach (char c in text)
		{
			if ((c >= '0' && c <= '9') || c == '.')
			{
				digits += c;
			}
			else if (c == '-' && digits.Length == 0)
			{
				digits += c;
			}
		}
		return double.TryParse(digits, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
	}

	public static double GetLengthInPixels(NamedItem item)
	{
		double length = 0.0;
		if (!item.anFgC() && item.anFgZ() is LengthItem && ((LengthItem)item.anFgZ()).ifs() == (LengthItem.ScaleKind)15)
		{
			// For example, 150 gives 150 / 100 * 16 = 24, which is then converted to points.
			length = ((LengthItem)item.anFgZ()).ift() / 100.0 * 16.0;
		}
		else if (!item.anFgC() && item.anFgZ() is WrappedNode2<LengthItem> && ((WrappedNode2<LengthItem>)item.anFgZ()).Z().ifs() == (LengthItem.ScaleKind)15)
		{
			length = ((WrappedNode2<LengthItem>)item.anFgZ()).Z().ift() / 100.0 * 16.0;
		}
		else
		{
			INode node = item.anFgZ();
			// Any other value is evaluated with scale 16 and column count 1920.
			RenderSettings settings = new RenderSettings();
			settings.SetScale(16.0);
			settings.SetColumnCount(1920);
			length = EnumParser.Z(node, settings, (WL)1);
		}
		return LengthUnitConverter.ToPoints(length, LengthUnit.Pixel);
	}

	public static double ParseTableWidth(string text, out TableWidthUnit unit)
	{
		double width = 0.0;
		unit = TableWidthUnit.Auto;
		int value = -1;
		// For example, "50%" gives Percentage 50, "120px" gives 120 pixels converted to points,
		// and text without digits gives Auto and 0.
		if (TryParseLeadingInt(text, out value))
		{
			unit = TableWidthUnit.Point;
			if (text.TrimEnd().Last() == '%')
			{
				unit = TableWidthUnit.Percentage;
				width = value;
			}
			else
			{
				width = LengthUnitConverter.ToPoints(value, LengthUnit.Pixel);
			}
		}
		return width;
	}

	public static bool TryParseColor(string text, out Color? color)
	{
		color = Color.Empty;
		CssStyleDeclaration declaration = ParseCssValue(StringTable.Z(-1806943469) + text);
		if (declaration != null && ((INamedCollection)declaration).u > 0)
		{
			color = ToColor(declaration.ElementAt(0));
			return true;
		}
		return false;
	}

	public static Color ToColor(NamedItem item)
	{
		Color color = Color.Black;
		// The bytes come in machine order. A zero first byte yields Color.Empty; otherwise bytes 0
		// to 3 become the four color arguments in that order.
		byte[] bytes = BitConverter.GetBytes(EnumParser.ing(item.anFgZ()));
		if (bytes[0] == 0)
		{
			color = Color.Empty;
		}
		else
		{
			color = new Color(bytes[0], bytes[1], bytes[2], bytes[3]);
		}
		return color;
	}

	public static CssStyleDeclaration ParseCssValue(string css)
	{
		return ContextFactory.Z(rR.Z(dA.Z(), default(o2))).UAFgZ<IDocumentRoot>().z2FgZ(css);
	}

	public static LineStyle GetPictureData(NamedItem item)
	{
		return EnumParser.Z<LineStyle>(item.anFgZ());
	}
}
