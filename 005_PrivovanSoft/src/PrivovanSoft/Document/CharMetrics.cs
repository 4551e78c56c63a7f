/*
 * Computes per-character metrics from a character format: Calc picks a font, multiplies its
 * ascender, descender and line spacing by the point size, and sets scale and baseline offset for
 * superscript, subscript or normal text. Clone makes a memberwise copy that shares the Font
 * reference, so a copy can be scaled without changing the original.
 */
using System;

namespace PrivovanSoft.Document
{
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

		public CharMetrics()
		{
		}

		public CharMetrics Clone()
		{
			return (CharMetrics)this.MemberwiseClone();
		}

		public void Scale(double factor)
		{
			// Zero or negative factors throw; Font is never scaled.
			if (factor <= 0)
				throw new ArgumentException();
			this.ScaledAscender *= factor;
			this.Ascender *= factor;
			this.Descender *= factor;
			this.Linespacing *= factor;
			this.HScale *= factor;
			this.VScale *= factor;
			this.VOffset *= factor;
		}

		public static CharMetrics Calc(string name, CharacterFormatData dt, bool forfill, bool forstroke, FontCollection collection)
		{

			DocumentFont font = null;
			if (collection != null)
				font = collection.FindOrDefault(name, dt.Bold.Value, dt.Italic.Value, false, false, null, null);
			// Installed fonts are searched only when no collection is given or it yields no font.
			if (font == null)
				font = DocumentCore.InstalledFonts.FindOrDefault(name, dt.Bold.Value, dt.Italic.Value, forfill, forstroke, DocumentCore.InstalledFonts.DefaultFonts, null);

			CharMetrics cm = new CharMetrics();
			cm.Font = font;
			cm.Ascender = (font.Ascender+font.LineGap)*dt.Size.Value;
			cm.Descender = font.Descender*dt.Size.Value;
			cm.Linespacing = font.Linespacing*dt.Size.Value;
			// Superscript wins when both flags are set.
			if (dt.Superscript.Value)
			{
				cm.VScale = dt.Size.Value*font.SuperscriptYSize;
				cm.HScale = dt.Size.Value*font.SuperscriptXSize;
				cm.VOffset = cm.VScale * font.SuperscriptYOffset;
			}
			else if (dt.Subscript.Value)
			{
				cm.VScale = dt.Size.Value*font.SubscriptYSize;
				cm.HScale = dt.Size.Value*font.SubscriptXSize;
				cm.VOffset = cm.VScale * font.SubscriptYOffset;
			}
			else
			{
				cm.VScale = cm.HScale = dt.Size.Value;
				cm.VOffset = 0;
			}
			// Uses VScale, so with Ascender 0.8, LineGap 0.1, Size 10 and SuperscriptYSize 0.6,
			// Ascender is 9 but ScaledAscender is 5.4.
			cm.ScaledAscender = (font.Ascender+font.LineGap)*cm.VScale;
			// Scaling is a percentage applied to width only: Size 12 at Scaling 50 gives HScale 6.
			cm.HScale *= dt.Scaling.Value/100.0;
			
            return cm;
		}
	}
}
