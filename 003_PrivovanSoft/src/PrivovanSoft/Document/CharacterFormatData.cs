/*
 * Stores one character format as nullable fields, so an unset property differs from one set to
 * false or zero. Equals and GetHashCode cover the same 28 format fields, which lets
 * FormatDataCache intern equal formats. The four CharMetrics slots are held beside the format but
 * left out of equality, hashing and Clone. GetMetrics uses them to pick the measurements for a
 * code point by direction, range, glyph coverage and font hint.
 */
namespace PrivovanSoft.Document
{
	using System;

	internal sealed class CharacterFormatData : FormatData
	{
		public bool? AllCaps;
		public Color? BackgroundColor;
		public bool? Bold;
		public SingleBorder? Border;
		public bool? DoubleStrikethrough;
		public Color? FontColor;
		public string FontNameASCII = string.Empty;
		public string FontNameHighANSI = string.Empty;
		public string FontNameComplexScript = string.Empty;
		public string FontNameEastAsian = string.Empty;
		public FontHint? FontHint;
		public bool? Hidden;
		public Color? HighlightColor;
		public bool? Italic;
		public double? Kerning;
		public string Language = string.Empty;
		public double? Position;
		public bool? Outline;
		public bool? RightToLeft;
		public int? Scaling;
		public double? Size;
		public bool? SmallCaps;
		public double? Spacing;
		public bool? Strikethrough;
		public bool? Subscript;
		public bool? Superscript;
		public Color? UnderlineColor;
		public UnderlineType? UnderlineStyle;

		/// <summary>
		/// Per-script metrics; they are not part of equality or hashing, so two equal formats may
		/// hold different metrics objects.
		/// </summary>
		public CharMetrics ASCIIMetrics;
		public CharMetrics HighANSIMetrics;
		public CharMetrics ComplexScriptMetrics;
		public CharMetrics EastAsianMetrics;

		public override int GetHashCode()
		{
			// Each nullable field adds both its HasValue and its value; any field added to Equals
			// must also be added here and to Clone, or equal formats could hash differently.
			return HashUtils.CombineHashCodes(
				AllCaps.HasValue.GetHashCode(),
				AllCaps.GetHashCode(),
				BackgroundColor.HasValue.GetHashCode(),
				BackgroundColor.GetHashCode(),
				Bold.HasValue.GetHashCode(),
				Bold.GetHashCode(),
				Border.HasValue.GetHashCode(),
				Border.GetHashCode(),
				DoubleStrikethrough.HasValue.GetHashCode(),
				DoubleStrikethrough.GetHashCode(),
				FontColor.HasValue.GetHashCode(),
				FontColor.GetHashCode(),
				FontNameASCII.GetHashCode(),
				FontNameHighANSI.GetHashCode(),
				FontNameComplexScript.GetHashCode(),
				FontNameEastAsian.GetHashCode(),
				FontHint.GetHashCode(),
				Hidden.HasValue.GetHashCode(),
				Hidden.GetHashCode(),
				HighlightColor.HasValue.GetHashCode(),
				HighlightColor.GetHashCode(),
				Italic.HasValue.GetHashCode(),
				Italic.GetHashCode(),
				Kerning.HasValue.GetHashCode(),
				Kerning.GetHashCode(),
				Language.GetHashCode(),
				Position.HasValue.GetHashCode(),
				Position.GetHashCode(),
				Outline.GetHashCode(),
				RightToLeft.HasValue.GetHashCode(),
				RightToLeft.GetHashCode(),
				Scaling.HasValue.GetHashCode(),
				Scaling.GetHashCode(),
				Size.HasValue.GetHashCode(),
				Size.GetHashCode(),
				SmallCaps.HasValue.GetHashCode(),
				SmallCaps.GetHashCode(),
				Spacing.HasValue.GetHashCode(),
				Spacing.GetHashCode(),
				Strikethrough.HasValue.GetHashCode(),
				Strikethrough.GetHashCode(),
				Subscript.HasValue.GetHashCode(),
				Subscript.GetHashCode(),
				Superscript.HasValue.GetHashCode(),
				Superscript.GetHashCode(),
				UnderlineColor.HasValue.GetHashCode(),
				UnderlineColor.GetHashCode(),
				UnderlineStyle.HasValue.GetHashCode(),
				UnderlineStyle.GetHashCode()
				);
		}

		public override bool Equals(object obj)
		{
			// Reference equality short-circuits the field-by-field comparison.
			if (this == obj)
				return true;
			var data = obj as CharacterFormatData;

			if (data == null)
				return false;
			// The lifted == on nullables treats two unset values as equal and an unset value as
			// unequal to any set one.
			return 
				
				this.AllCaps == data.AllCaps &&
				this.BackgroundColor == data.BackgroundColor &&
				this.Bold == data.Bold &&
				this.Border == data.Border &&
				this.DoubleStrikethrough == data.DoubleStrikethrough && 
				this.FontColor == data.FontColor && 
				string.Equals(this.FontNameASCII, data.FontNameASCII) &&
				string.Equals(this.FontNameHighANSI, data.FontNameHighANSI) &&
				string.Equals(this.FontNameComplexScript, data.FontNameComplexScript) &&
				string.Equals(this.FontNameEastAsian, data.FontNameEastAsian) &&
				this.FontHint == data.FontHint &&
				this.Hidden == data.Hidden &&
				this.HighlightColor == data.HighlightColor &&
				this.Italic == data.Italic && 
				this.Kerning == data.Kerning && 
				string.Equals(this.Language, data.Language) &&
				this.Position == data.Position && 
				this.Outline == data.Outline && 
				this.RightToLeft == data.RightToLeft && 
				this.Scaling == data.Scaling && 
				this.Size == data.Size && 
				this.SmallCaps == data.SmallCaps && 
				this.Spacing == data.Spacing && 
				this.Strikethrough == data.Strikethrough && 
				this.Subscript == data.Subscript && 
				this.Superscript == data.Superscript && 
				this.UnderlineColor == data.UnderlineColor && 
				this.UnderlineStyle == data.UnderlineStyle
				
				;
		}

		public CharacterFormatData Clone()
		{
			// Only format fields are copied; the four metrics fields of the clone start null and
			// must be filled again before GetMetrics is used.
			return new CharacterFormatData
			{
				AllCaps = this.AllCaps,
				BackgroundColor = this.BackgroundColor,
				Bold = this.Bold,
				Border = this.Border,
				DoubleStrikethrough = this.DoubleStrikethrough,
				FontColor = this.FontColor,
				FontNameASCII = this.FontNameASCII,
				FontNameHighANSI = this.FontNameHighANSI,
				FontNameComplexScript = this.FontNameComplexScript,
				FontNameEastAsian = this.FontNameEastAsian,
				FontHint = this.FontHint,
				Hidden = this.Hidden,
				HighlightColor = this.HighlightColor,
				Italic = this.Italic,
				Kerning = this.Kerning,
				Language = this.Language,
				Position = this.Position,
				Outline = this.Outline,
				RightToLeft = this.RightToLeft,
				Scaling = this.Scaling,
				Size = this.Size,
				SmallCaps = this.SmallCaps,
				Spacing = this.Spacing,
				Strikethrough = this.Strikethrough,
				Subscript = this.Subscript,
				Superscript = this.Superscript,
				UnderlineColor = this.UnderlineColor,
				UnderlineStyle = this.UnderlineStyle
			};
		}

		public CharMetrics GetMetrics(int c)
		{
			// Right-to-left runs use complex-script metrics for every character, before any range
			// test.
			if (this.RightToLeft.Value)
				return this.ComplexScriptMetrics;

			// Code points below 128 always use the ASCII metrics.
			if (c < 128)
				return this.ASCIIMetrics;

			if (CharUtils.IsEastAsian(c))
			{
				// When the East Asian font lacks the glyph, metrics for SimSun are computed anew
				// on each call and are not stored.
				if (this.EastAsianMetrics.Font.GetMetrics(c) != null)
					return this.EastAsianMetrics;
				else
					return CharMetrics.Calc("SimSun", this, false, true, null);
			}

			// The symbol ranges and the font hint are consulted only when the high-ANSI font has
			// no glyph for c.
			if (this.HighANSIMetrics.Font.GetMetrics(c) == null)
			{
				// Emoji symbols
				if (c >= 0x2600 && c <= 0x26ff) 
					return CharMetrics.Calc("Segoe UI Symbol", this, false, true, null);
				else if (c >= 0x2700 && c <= 0x27bf)
					return CharMetrics.Calc("Segoe UI Symbol", this, false, true, null);
				else if (c >= 0x27C0 && c <= 0x27EF)
					return CharMetrics.Calc("Segoe UI Symbol", this, false, true, null);

				// The complex-script hint returns those metrics without checking their glyph
				// coverage; any other hint falls through to the high-ANSI metrics.
				switch(this.FontHint.Value)
				{
					case PrivovanSoft.Document.FontHint.ComplexScript:
						return this.ComplexScriptMetrics;
					case PrivovanSoft.Document.FontHint.EastAsian:
						if (this.EastAsianMetrics.Font.GetMetrics(c) != null)
							return this.EastAsianMetrics;
						else
							return CharMetrics.Calc("SimSun", this, false, true, null);
					default:
						break;
				}
			}
			return this.HighANSIMetrics;
		}
	}
}
