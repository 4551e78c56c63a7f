/*
 * Turns style values and strings into lengths in points, percentages and colors. ParseValue picks
 * percent, none or point for a node and hands point lengths to GetLength. ParseLength does the
 * same for plain strings through TryParseInt. Colors come from parsing a prefixed string and
 * unpacking the first result's integer into bytes.
 */
using System;
using System.Text;
using System.Linq;

/// <summary>
/// Reads lengths and colors from style values.
/// </summary>
internal static class ValueReader2 {
	
	/// <summary>
	/// The double result of a value such as 15.0pt, 10pt or 50%.
	/// </summary>
	public static double ParseValue(NodeBase2 number, out LengthUnit unit) {
		double mim = 0;
		unit = LengthUnit.Point;
		if (number.Value() != null && number.Value().DisplayName().TrimEnd().Last() == '%') {
			unit = LengthUnit.Percent;
			ValueReader2.TryParseDouble(number.Value().DisplayName(), out mim);
		}
		else {
			if (number.Value() != null && number.Value().DisplayName() == EmbeddedStrings.GetString(-1352009300)) {
				unit = LengthUnit.None;
				return 0;
			}
			else
				mim = ValueReader2.GetLength(number);
		}
		return mim;
	}
	
	public static bool TryParseInt(string ba, out int u) {
		
		String mim = String.Empty;

		// Keeps the digits 0 to 9 and '.' anywhere, but keeps '-' only before any kept character.
		// So "-12.5px" becomes "-12.5" and "1-2" becomes "12".
		foreach (var item in ba) {
			//Only all numbers
			if ((item >= 0x30 && item <= 0x39) || item == 0x2E)
				mim += item;
			else if (item == 0x2D && mim.Length == 0)
				mim += item;
		}
		double vtu = 0;			
		if (double.TryParse(mim, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out vtu)) {
			// Math.Round rounds half to even, so 2.5 gives 2.
			u = (int) Math.Round(vtu);
			return true;
		}
		u = 0;
		return false;
	}

	public static bool TryParseDouble(string ba, out double u) {
		
		String mim = String.Empty;

		foreach (var item in ba) {
			//Only all numbers
			if ((item >= 0x30 && item <= 0x39) || item == 0x2E)
				mim += item;
			else if (item == 0x2D && mim.Length == 0)
				mim += item;
		}
		
		return double.TryParse(mim, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out u);
	}
	
	
	
	/// <summary>
	/// The length of the value in points.
	/// </summary>
	public static double GetLength(NodeBase2 number) {
		double mim = 0;
		// Non-important percentages resolve against a 16-pixel base, so 50% gives 8 pixels before
		// the conversion to points.
		if (!number.IsImportant() && number.Value() is Length2 stringObj
			&& stringObj.GetUnit() == Length2.MeasureUnit.Percent) {
			mim = (stringObj.GetValue() / 100.0) * 16; 			
		}
		else if (!number.IsImportant() && number.Value() is KeyedHandler<Length2> dpString
			&& dpString.Value().GetUnit() == Length2.MeasureUnit.Percent) {
			mim = (dpString.Value().GetValue() / 100.0) * 16; 			
		}
		else
		{
			var pt = number.Value();
			// Other values resolve with a 16-pixel font size and a 1920-pixel viewport width along
			// the width axis. The result is treated as pixels.
			RenderOptions3 options = new RenderOptions3();
			options.SetFontSize(16);
			options.SetViewportWidth(1920);
			mim = ValueExtensions.ToDoubleAt(pt, options, AggregateKind.Width);			
		}
		return UnitConverter2.ToPoints(mim, UnitKind.Pixel);
	}
	
	public static double ParseLength (string ba, out LengthUnit unit) {
		double mim = 0;
		unit = LengthUnit.None;
		int vtu = -1;
		if (TryParseInt(ba, out vtu)) {
			unit = LengthUnit.Point;
			// Percent strings keep the rounded number. Other strings are taken as pixels and
			// converted, so unit Point describes the converted value.
			if (ba.TrimEnd().Last() == '%') {
				unit = LengthUnit.Percent;
				mim = vtu;
			}
			else
				mim = UnitConverter2.ToPoints(vtu, UnitKind.Pixel);
		}
		return mim;
	}
	
	public static bool TryParseColor (string ba, out Color? u) {
		u = Color.Empty;
		var de5 = ValueReader2.LookupFamily(EmbeddedStrings.GetString(-1351953796) + ba);
		if (de5 != null && de5.Count > 0) {
			u = ValueReader2.ToColor(de5.ElementAt(0));
			return true;
		}
		return false;
	}
	
	public static Color ToColor (NodeBase2 number) {
		
		Color mim = Color.Black;
		
		// BitConverter uses machine byte order. A zero first byte gives Color.Empty, and otherwise
		// bytes 0 to 3 are passed to Color in that order.
		byte[] byteColors = BitConverter.GetBytes(ValueExtensions.ToInt32(number.Value()));
		if (byteColors[0] == 0)
			mim = Color.Empty;
		else
			mim = new Color(byteColors[0], byteColors[1], byteColors[2], byteColors[3]);
		return mim;
	}
	
	public static ElementKind2 LookupFamily (string ba) {
		return ServiceProvider.CreateRoot(ServiceCollectionExtensions.AddPipeline(ObjectSequence.Create(), default(ThreeFlags))).GetScope<IDocumentLoader>().Parse(ba);
	}
	public static ElementKind3 ToTypeface (NodeBase2 number) {
		return ValueExtensions.ToEnum<ElementKind3>(number.Value());
	}
}
