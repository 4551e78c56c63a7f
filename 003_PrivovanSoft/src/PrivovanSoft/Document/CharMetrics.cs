/*
 * Holds the font and size-dependent measurements for one run of characters: the chosen font,
 * ascender, descender and line spacing, plus horizontal and vertical scale and baseline offset.
 * Calc picks the font from the embedded fonts first and then from the installed fonts, and scales
 * the font's unit metrics by the point size. Superscript and subscript change the scales and the
 * offset.
 */
namespace PrivovanSoft.Document
{
	using System;

	internal sealed class CharMetrics
	{
		public DocumentFont Font;
		public double ScaledAscender;
		public double Ascender;
		public double Descender;
		public double Linespacing;
		public double HScale;
		public double VScale;
		public double VOffset;

		public CharMetrics Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the same DocumentFont instance.
			return (CharMetrics)MemberwiseClone();
		}

		public void Scale(double s)
		{
			// Zero or negative factors are rejected; Font is left as is and every numeric field is
			// multiplied.
			if (s <= 0)
				throw new ArgumentException();

			this.ScaledAscender *= s;
			this.Ascender *= s;
			this.Descender *= s;
			this.Linespacing *= s;
			this.HScale *= s;
			this.VScale *= s;
			this.VOffset *= s;
		}

		public static CharMetrics Calc(string fontFamily, CharacterFormatData data, bool allowPartialSearch, bool allowUseRegular, FontCollection embeddedFonts)
		{
			DocumentFont font = null;
			// Embedded fonts are searched exactly, with no partial match, no regular fallback and
			// no default list; a miss falls through to the installed fonts.
			if (embeddedFonts != null)
				font = embeddedFonts.FindOrDefault(fontFamily, data.Bold.Value, data.Italic.Value, false, false, null);
			if (font == null)
				font = DocumentCore.InstalledFonts.FindOrDefault(
					fontFamily, data.Bold.Value, data.Italic.Value, allowPartialSearch, allowUseRegular, DocumentCore.InstalledFonts.DefaultFonts);

			var metrics = new CharMetrics();
			metrics.Font = font;
			// These three use the full point size even for superscript or subscript; only
			// ScaledAscender below follows the reduced VScale.
			metrics.Ascender = metrics.Font.Ascender * data.Size.Value;
			metrics.Descender = metrics.Font.Descender * data.Size.Value;
			metrics.Linespacing = metrics.Font.Linespacing * data.Size.Value;

			if (data.Superscript.Value)
			{
				metrics.VScale = data.Size.Value * metrics.Font.SuperscriptYSize;
				metrics.HScale = data.Size.Value * metrics.Font.SuperscriptXSize;
				// The offset is relative to the reduced vertical size: with size 12,
				// SuperscriptYSize 0.5 and SuperscriptYOffset 0.6, VScale is 6 and VOffset 3.6.
				metrics.VOffset = metrics.VScale * metrics.Font.SuperscriptYOffset;
			}
			else if (data.Subscript.Value)
			{
				metrics.VScale = data.Size.Value * metrics.Font.SubscriptYSize;
				metrics.HScale = data.Size.Value * metrics.Font.SubscriptXSize;
				metrics.VOffset = metrics.VScale * metrics.Font.SubscriptYOffset;
			}
			else
			{
				metrics.VScale = metrics.HScale = data.Size.Value;
				metrics.VOffset = 0.0;
			}

			metrics.ScaledAscender = metrics.Font.Ascender * metrics.VScale;
			// Scaling is a percentage applied only horizontally: size 12 and Scaling 50 give
			// HScale 12 × 0.5 = 6.
			metrics.HScale *= data.Scaling.Value / 100.0;

			return metrics;
		}
	}
}
