/*
 * Holds the character formatting of RTF text (weight, slant, fonts, color, size, underline style,
 * spacing and similar flags), updates it from RTF keywords and writes only the keywords needed to
 * change a writer's current format into this one. ApplyKeyword sets fields from a keyword and its
 * numeric parameter, looking up font and color indices in the writer's document tables.
 * WriteChanges compares this object with the writer's current CharFormat, appends each difference
 * to a StringBuilder, then copies this state into that current format so the next call compares
 * against what was just written. TextStyle and SetTextStyle map the bold, italic, strikeout and
 * underline subset to System.Drawing FontStyle flags.
 */
using System;
using System.Drawing;
using System.Text;

namespace RtfFormatting
{
	internal class CharFormat : StyleBase
	{
		/// <summary>
		/// Reports whether the format has been set up; the constructor leaves it false even though
		/// ResetDefaults has already filled in defaults. CopyFrom does not copy it and Equals does
		/// not compare it.
		/// </summary>
		private bool isInitialized;
		private bool bold;
		private bool hidden;
		private ContentValue asciiFont;
		private ContentValue highAnsiFont;
		private int scale;
		private int baselineOffset;
		private ColorValue foreColor;
		/// <summary>
		/// Default 24 comes from ResetDefaults; RTF font sizes are in half-points, so this is 12
		/// points.
		/// </summary>
		private int fontSize;
		private bool italic;
		private bool allCaps;
		private bool strikeout;
		private bool shadow;
		private UnderlineStyle underline;
		private ContentValue otherFont;
		/// <summary>
		/// Negative values mean condensed and positive values mean expanded, matching how
		/// ApplyKeyword stores Condense and Expand and how WriteChanges writes them back.
		/// </summary>
		private int characterSpacing;
		private bool noProofing;
		private bool superscript;
		private bool subscript;

		public CharFormat()
		{
			ResetDefaults();
			// ResetDefaults sets isInitialized to true, so this line must come after it to leave a
			// new instance marked as not initialized.
			isInitialized = false;
		}

		public bool IsInitialized()
		{
			return isInitialized;
		}

		public void SetInitialized(bool a)
		{
			isInitialized = a;
		}

		public bool Bold()
		{
			return bold;
		}

		public void SetBold(bool a)
		{
			bold = a;
		}

		public bool Hidden()
		{
			return hidden;
		}

		public void SetHidden(bool a)
		{
			hidden = a;
		}

		public ContentValue AsciiFont()
		{
			return asciiFont;
		}

		public void SetAsciiFont(ContentValue a)
		{
			asciiFont = a;
		}

		public ContentValue HighAnsiFont()
		{
			return highAnsiFont;
		}

		public void SetHighAnsiFont(ContentValue a)
		{
			highAnsiFont = a;
		}

		public int Scale()
		{
			return scale;
		}

		public void SetScale(int a)
		{
			scale = a;
		}

		public int BaselineOffset()
		{
			return baselineOffset;
		}

		public void SetBaselineOffset(int a)
		{
			baselineOffset = a;
		}

		public ColorValue ForeColor()
		{
			return foreColor;
		}

		public void SetForeColor(ColorValue a)
		{
			foreColor = a;
		}

		public int FontSize()
		{
			return fontSize;
		}

		public void SetFontSize(int a)
		{
			fontSize = a;
		}

		public bool Italic()
		{
			return italic;
		}

		public void SetItalic(bool a)
		{
			italic = a;
		}

		public bool AllCaps()
		{
			return allCaps;
		}

		public void SetAllCaps(bool a)
		{
			allCaps = a;
		}

		public bool Strikeout()
		{
			return strikeout;
		}

		public void SetStrikeout(bool a)
		{
			strikeout = a;
		}

		public bool Superscript()
		{
			return superscript;
		}

		/// <summary>
		/// Turning superscript on clears subscript, so these setters never leave both set; turning
		/// it off leaves subscript as it was.
		/// </summary>
		public void SetSuperscript(bool a)
		{
			superscript = a;
			if (a)
			{
				subscript = false;
			}
		}

		public bool Subscript()
		{
			return subscript;
		}

		/// <summary>
		/// Mirrors SetSuperscript: turning subscript on clears superscript, and turning it off
		/// leaves superscript alone.
		/// </summary>
		public void SetSubscript(bool a)
		{
			subscript = a;
			if (a)
			{
				superscript = false;
			}
		}

		public bool Shadow()
		{
			return shadow;
		}

		public void SetShadow(bool a)
		{
			shadow = a;
		}

		public UnderlineStyle Underline()
		{
			return underline;
		}

		public void SetUnderline(UnderlineStyle a)
		{
			underline = a;
		}

		public ContentValue OtherFont()
		{
			return otherFont;
		}

		public void SetOtherFont(ContentValue a)
		{
			otherFont = a;
		}

		public int CharacterSpacing()
		{
			return characterSpacing;
		}

		public void SetCharacterSpacing(int a)
		{
			characterSpacing = a;
		}

		public bool NoProofing()
		{
			return noProofing;
		}

		public void SetNoProofing(bool a)
		{
			noProofing = a;
		}

		/// <summary>
		/// Builds FontStyle flags from four fields; any underline style other than None becomes the
		/// single Underline flag. For example, bold, italic and dotted underline give Bold | Italic
		/// | Underline.
		/// </summary>
		public FontStyle TextStyle()
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (Bold())
			{
				fontStyle = FontStyle.Bold;
			}
			if (Italic())
			{
				fontStyle |= FontStyle.Italic;
			}
			if (Strikeout())
			{
				fontStyle |= FontStyle.Strikeout;
			}
			if (Underline() != UnderlineStyle.None)
			{
				fontStyle |= FontStyle.Underline;
			}
			return fontStyle;
		}

		/// <summary>
		/// Because FontStyle has only one underline flag, any underline becomes Continuous. A
		/// Dotted underline read through TextStyle and written back here therefore comes out
		/// Continuous.
		/// </summary>
		public void SetTextStyle(FontStyle a)
		{
			SetBold((a & FontStyle.Bold) == FontStyle.Bold);
			SetItalic((a & FontStyle.Italic) == FontStyle.Italic);
			SetStrikeout((a & FontStyle.Strikeout) == FontStyle.Strikeout);
			if ((a & FontStyle.Underline) == FontStyle.Underline)
			{
				SetUnderline(UnderlineStyle.Continuous);
				return;
			}
			SetUnderline(UnderlineStyle.None);
		}

		/// <summary>
		/// Font and color references are cleared to null rather than resolved; the Plain branch of
		/// ApplyKeyword calls LoadFonts and LoadColors right after this to fill them from the
		/// document.
		/// </summary>
		public void ResetDefaults()
		{
			bold = false;
			hidden = false;
			scale = 100;
			baselineOffset = 0;
			fontSize = 24;
			italic = false;
			allCaps = false;
			strikeout = false;
			underline = UnderlineStyle.None;
			characterSpacing = 0;
			noProofing = false;
			superscript = false;
			subscript = false;
			shadow = false;
			SetAsciiFont(null);
			SetHighAnsiFont(null);
			SetOtherFont(null);
			SetForeColor(null);
			isInitialized = true;
		}

		/// <summary>
		/// Copies every formatting field except isInitialized. The font and color fields take the
		/// same object references as the source.
		/// </summary>
		public void CopyFrom(CharFormat a)
		{
			bold = a.bold;
			hidden = a.hidden;
			SetAsciiFont(a.AsciiFont());
			SetHighAnsiFont(a.HighAnsiFont());
			SetOtherFont(a.OtherFont());
			scale = a.scale;
			baselineOffset = a.baselineOffset;
			SetForeColor(a.ForeColor());
			fontSize = a.fontSize;
			italic = a.italic;
			allCaps = a.allCaps;
			strikeout = a.strikeout;
			shadow = a.shadow;
			superscript = a.superscript;
			subscript = a.subscript;
			underline = a.underline;
			characterSpacing = a.characterSpacing;
			noProofing = a.noProofing;
		}

		public override bool Equals(object a)
		{
			if (a == this)
			{
				return true;
			}
			if (a is CharFormat)
			{
				CharFormat other = a as CharFormat;
				// Font and color fields are compared with ==, and underline is compared both
				// through TextStyle and through the exact Underline style.
				return TextStyle() == other.TextStyle() && Hidden() == other.Hidden() && AsciiFont() == other.AsciiFont() && HighAnsiFont() == other.HighAnsiFont() && Scale() == other.Scale() && BaselineOffset() == other.BaselineOffset() && ForeColor() == other.ForeColor() && FontSize() == other.FontSize() && AllCaps() == other.AllCaps() && Strikeout() == other.Strikeout() && Superscript() == other.Superscript() && Subscript() == other.Subscript() && OtherFont() == other.OtherFont() && Underline() == other.Underline() && CharacterSpacing() == other.CharacterSpacing() && NoProofing() == other.NoProofing() && Shadow() == other.Shadow();
			}
			return false;
		}

		internal void LoadFonts(RtfDocument a)
		{
			// With a non-empty font table, entry 0 goes into all three font slots; with an empty
			// table all three become null.
			if (a.Fonts().Count() > 0)
			{
				SetAsciiFont(a.Fonts().Lookup(0));
				SetHighAnsiFont(a.Fonts().Lookup(0));
				SetOtherFont(a.Fonts().Lookup(0));
				return;
			}
			SetAsciiFont(null);
			SetHighAnsiFont(null);
			SetOtherFont(null);
		}

		internal void LoadColors(RtfDocument a)
		{
			SetForeColor(a.Colors().GetAt(0));
		}

		/// <summary>
		/// c is the keyword's numeric parameter. On/off keywords treat any nonzero value as on, so
		/// Bold with c = 0 turns bold off. Keywords not handled here leave the format unchanged.
		/// </summary>
		internal void ApplyKeyword(RtfWriter a, RtfKeyword b, int c)
		{
			if (b == RtfKeyword.Plain)
			{
				ResetDefaults();
				LoadFonts(a.Document());
				LoadColors(a.Document());
				return;
			}
			if (b == RtfKeyword.Bold)
			{
				SetBold(c != 0);
				return;
			}
			if (b == RtfKeyword.Hidden)
			{
				SetHidden(c != 0);
				return;
			}
			// AssociatedFont and Font both set only the ASCII font; otherFont changes only through
			// LoadFonts, CopyFrom or its setter.
			if (b == RtfKeyword.AssociatedFont || b == RtfKeyword.Font)
			{
				SetAsciiFont(a.Document().Fonts().Lookup(c));
				return;
			}
			if (b == RtfKeyword.HighAnsiFont)
			{
				SetHighAnsiFont(a.Document().Fonts().Lookup(c));
				return;
			}
			if (b == RtfKeyword.CharScale)
			{
				SetScale(c);
				return;
			}
			// Condense is stored as a negative spacing, so Condense with c = 20 gives -20.
			if (b == RtfKeyword.Condense)
			{
				SetCharacterSpacing(-c);
				return;
			}
			if (b == RtfKeyword.Expand)
			{
				SetCharacterSpacing(c);
				return;
			}
			if (b == RtfKeyword.Up)
			{
				SetBaselineOffset(c);
				return;
			}
			if (b == RtfKeyword.ForeColor)
			{
				SetForeColor(a.Document().Colors().Lookup(c));
				return;
			}
			if (b == RtfKeyword.FontSize)
			{
				SetFontSize(c);
				return;
			}
			if (b == RtfKeyword.Italic)
			{
				SetItalic(c != 0);
				return;
			}
			if (b == RtfKeyword.Caps)
			{
				SetAllCaps(c != 0);
				return;
			}
			if (b == RtfKeyword.Strike)
			{
				SetStrikeout(c != 0);
				return;
			}
			if (b == RtfKeyword.Shadow)
			{
				SetShadow(c != 0);
				return;
			}
			if (b == RtfKeyword.Super)
			{
				SetSuperscript(c != 0);
				return;
			}
			if (b == RtfKeyword.Sub)
			{
				SetSubscript(c != 0);
				return;
			}
			// Clears both flags in one step, which the paired setters cannot do.
			if (b == RtfKeyword.NoSuperSub)
			{
				SetSuperscript(false);
				SetSubscript(false);
				return;
			}
			if (b == RtfKeyword.Underline || b == RtfKeyword.UnderlineDotted || b == RtfKeyword.UnderlineDash || b == RtfKeyword.UnderlineDashDot || b == RtfKeyword.UnderlineDashDotDot || b == RtfKeyword.UnderlineDouble || b == RtfKeyword.UnderlineHeavyWave || b == RtfKeyword.UnderlineLongDash || b == RtfKeyword.UnderlineThick || b == RtfKeyword.UnderlineThickDotted || b == RtfKeyword.UnderlineThickDash || b == RtfKeyword.UnderlineThickDashDot || b == RtfKeyword.UnderlineThickDashDotDot || b == RtfKeyword.UnderlineThickLongDash || b == RtfKeyword.UnderlineDoubleWave || b == RtfKeyword.UnderlineWord || b == RtfKeyword.UnderlineWave)
			{
				// A zero parameter on any underline keyword turns underline off, whatever its
				// style.
				if (c != 0)
				{
					// The style comes from casting the keyword's Value() to UnderlineStyle, so
					// each underline keyword's value has to match the UnderlineStyle member of the
					// same name.
					underline = (UnderlineStyle)b.Value();
					return;
				}
				underline = UnderlineStyle.None;
				return;
			}
			else
			{
				if (b == RtfKeyword.UnderlineNone)
				{
					underline = UnderlineStyle.None;
					return;
				}
				if (b == RtfKeyword.NoProof)
				{
					noProofing = (c != 0);
				}
				return;
			}
		}

		internal override void WriteChanges(RtfWriter a, StringBuilder b)
		{
			CharFormat current = a.CurrentCharFormat();
			// When nothing differs, nothing is written and the current format is not updated.
			if (current.Equals(this))
			{
				return;
			}
			if (Bold() != current.Bold())
			{
				RtfKeyword.Bold.WriteFlag(b, Bold(), true);
			}
			if (Italic() != current.Italic())
			{
				RtfKeyword.Italic.WriteFlag(b, Italic(), true);
			}
			if (Strikeout() != current.Strikeout())
			{
				RtfKeyword.Strike.WriteFlag(b, Strikeout(), true);
			}
			if (Underline() != current.Underline())
			{
				// An active underline is first switched off with a zero-valued Underline keyword
				// before the new style is written; if the new style is None, only that switch-off
				// is written.
				if (current.Underline() != UnderlineStyle.None)
				{
					RtfKeyword.Underline.WriteValue(b, 0, true);
				}
				switch (Underline())
				{
				case UnderlineStyle.Continuous:
					RtfKeyword.Underline.Write(b);
					break;
				case UnderlineStyle.Dotted:
					RtfKeyword.UnderlineDotted.Write(b);
					break;
				case UnderlineStyle.Dash:
					RtfKeyword.UnderlineDash.Write(b);
					break;
				case UnderlineStyle.DashDot:
					RtfKeyword.UnderlineDashDot.Write(b);
					break;
				case UnderlineStyle.DashDotDot:
					RtfKeyword.UnderlineDashDotDot.Write(b);
					break;
				case UnderlineStyle.Double:
					RtfKeyword.UnderlineDouble.Write(b);
					break;
				case UnderlineStyle.HeavyWave:
					RtfKeyword.UnderlineHeavyWave.Write(b);
					break;
				case UnderlineStyle.LongDash:
					RtfKeyword.UnderlineLongDash.Write(b);
					break;
				case UnderlineStyle.Thick:
					RtfKeyword.UnderlineThick.Write(b);
					break;
				case UnderlineStyle.ThickDotted:
					RtfKeyword.UnderlineThickDotted.Write(b);
					break;
				case UnderlineStyle.ThickDash:
					RtfKeyword.UnderlineThickDash.Write(b);
					break;
				case UnderlineStyle.ThickDashDot:
					RtfKeyword.UnderlineThickDashDot.Write(b);
					break;
				case UnderlineStyle.ThickDashDotDot:
					RtfKeyword.UnderlineThickDashDotDot.Write(b);
					break;
				case UnderlineStyle.ThickLongDash:
					RtfKeyword.UnderlineThickLongDash.Write(b);
					break;
				case UnderlineStyle.DoubleWave:
					RtfKeyword.UnderlineDoubleWave.Write(b);
					break;
				case UnderlineStyle.Word:
					RtfKeyword.UnderlineWord.Write(b);
					break;
				case UnderlineStyle.Wave:
					RtfKeyword.UnderlineWave.Write(b);
					break;
				}
			}
			if (Hidden() != current.Hidden())
			{
				RtfKeyword.Hidden.WriteFlag(b, Hidden(), true);
			}
			if (AsciiFont() != current.AsciiFont())
			{
				// A null font is written as font index 0.
				if (AsciiFont() != null)
				{
					RtfKeyword.Font.WriteValue(b, AsciiFont().Index(), true);
				}
				else
				{
					RtfKeyword.Font.WriteValue(b, 0, true);
				}
			}
			if (HighAnsiFont() != current.HighAnsiFont())
			{
				if (HighAnsiFont() != null)
				{
					RtfKeyword.HighAnsiFont.WriteValue(b, HighAnsiFont().Index(), true);
				}
				else
				{
					RtfKeyword.HighAnsiFont.WriteValue(b, 0, true);
				}
			}
			if (Scale() != current.Scale())
			{
				RtfKeyword.CharScale.WriteValue(b, scale, true);
			}
			if (BaselineOffset() != current.BaselineOffset())
			{
				RtfKeyword.Up.WriteValue(b, BaselineOffset(), true);
			}
			// A null color is written as index 0, the same fallback used for fonts.
			if (ForeColor() != current.ForeColor())
			{
				if (ForeColor() != null)
				{
					RtfKeyword.ForeColor.WriteValue(b, ForeColor().Index(), true);
				}
				else
				{
					RtfKeyword.ForeColor.WriteValue(b, 0, true);
				}
			}
			if (FontSize() != current.FontSize())
			{
				RtfKeyword.FontSize.WriteValue(b, FontSize(), true);
			}
			if (AllCaps() != current.AllCaps())
			{
				RtfKeyword.Caps.WriteFlag(b, AllCaps(), true);
			}
			if (Superscript() != current.Superscript())
			{
				RtfKeyword.Super.WriteFlag(b, Superscript(), true);
			}
			if (Subscript() != current.Subscript())
			{
				RtfKeyword.Sub.WriteFlag(b, Subscript(), true);
			}
			if (CharacterSpacing() != current.CharacterSpacing())
			{
				// Spacing is reset in the direction it was before, then set in the new direction.
				// For example, going from -20 to 40 writes Condense with 0 and then Expand with
				// 40; going to 0 writes only the reset.
				if (current.CharacterSpacing() < 0)
				{
					RtfKeyword.Condense.WriteValue(b, 0, true);
				}
				else if (current.CharacterSpacing() > 0)
				{
					RtfKeyword.Expand.WriteValue(b, 0, true);
				}
				if (CharacterSpacing() < 0)
				{
					RtfKeyword.Condense.WriteValue(b, -CharacterSpacing(), true);
				}
				else if (CharacterSpacing() > 0)
				{
					RtfKeyword.Expand.WriteValue(b, CharacterSpacing(), true);
				}
			}
			if (NoProofing() != current.NoProofing())
			{
				RtfKeyword.NoProof.WriteFlag(b, NoProofing(), true);
			}
			if (Shadow() != current.Shadow())
			{
				RtfKeyword.Shadow.WriteFlag(b, Shadow(), true);
			}
			// Updating the writer's current format here makes the next WriteChanges call compare
			// against this state. Without it, the same differences would be written again.
			current.CopyFrom(this);
		}
	}
}
