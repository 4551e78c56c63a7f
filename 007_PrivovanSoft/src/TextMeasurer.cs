/*
 * Measures a string in a given font and size. It sums the advance of each glyph, optionally adds
 * kerning between neighbouring glyphs, and multiplies both the width and the font's total height
 * by the size. The convenience constructors build a FontMatch and pass it to the main constructor.
 * That constructor checks the size with NumericValue.ValidateFinite and rejects a null font and a
 * negative size.
 */
using System;

internal sealed class TextMeasurer
{
	private readonly FontMatch font;
	private readonly double fontSize;

	public TextMeasurer(string typeFace, double size) : this(new FontMatch(typeFace), size)
	{
	}

	public TextMeasurer(FontMatch2 family, double size) : this(new FontMatch(family, FontSlant.Normal, FontWeight.Normal, FontStretch.Normal), size)
	{
	}

	public TextMeasurer(FontMatch font, double sizeMultiplier)
	{
		if (font == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746270));
		}
		NumericValue.ValidateFinite(sizeMultiplier);
		if (sizeMultiplier < 0.0)
		{
			throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352031156), sizeMultiplier, 0 });
		}
		this.font = font;
		this.fontSize = sizeMultiplier;
	}

	public FontMatch Font()
	{
		return this.font;
	}

	public double FontSize()
	{
		return this.fontSize;
	}

	public Size2D2 MeasureText(string stringToMeasure, bool measureTrailingSpaces)
	{
		if (stringToMeasure == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746215));
		}
		double totalWidth = 0.0;
		FontReader fontMetrics = this.Font().GetFontFace().GetFontReader();
		char[] stringAsCharArray = stringToMeasure.ToCharArray();
		for (int i = 0; i < stringAsCharArray.Length; i++)
		{
			// A high surrogate followed by a low one is looked up as one code point, and ++i
			// consumes the low half so the loop skips it.
			int? characterIndex = (i < (stringAsCharArray.Length - 1)) && (Char.IsHighSurrogate(stringAsCharArray[i]) && Char.IsLowSurrogate(stringAsCharArray[i + 1])) ?
				fontMetrics.FindGlyphIndex(TextIterators.FromSurrogatePair(stringAsCharArray[i], stringAsCharArray[++i])) :
				fontMetrics.FindGlyphIndex(stringAsCharArray[i]);

			// Characters with no glyph add neither width nor kerning.
			if (characterIndex != null)
			{
				totalWidth += fontMetrics.GetAdvanceByIndex(characterIndex.Value) ?? 0;
				// measureTrailingSpaces decides only whether the kerning between this glyph and
				// the next is added. After the last character there is no next glyph, so nothing
				// is added.
				if (measureTrailingSpaces)
				{
					var nextCharacterIndex = i < (stringAsCharArray.Length - 2) && (Char.IsHighSurrogate(stringAsCharArray[i + 1]) && Char.IsLowSurrogate(stringAsCharArray[i + 2])) ?
						fontMetrics.FindGlyphIndex(TextIterators.FromSurrogatePair(stringAsCharArray[i + 1], stringAsCharArray[i + 2])) :
						i < stringAsCharArray.Length - 1 ?
							fontMetrics.FindGlyphIndex(stringAsCharArray[i + 1]) :
							null;
					totalWidth += nextCharacterIndex is not null
						? fontMetrics.GetKerningValue((int)characterIndex, (int)nextCharacterIndex)
						: 0;
				}
			}
		}
		// An empty string gives a width of 0 but still a height of TotalHeight × size. Advances
		// summing to 1.5 at size 10 give a width of 15.
		return new Size2D2(totalWidth * this.FontSize(), fontMetrics.TotalHeight() * this.FontSize());
	}

	public override string ToString()
	{
		return this.Font() + EmbeddedStrings.GetString(-1352011435) + ((this.FontSize() == 0.0) ? EmbeddedStrings.GetString(-1351746228) : this.FontSize().ToString());
	}
}
