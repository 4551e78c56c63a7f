/*
 * Yields the running horizontal offset after each glyph of a text-showing operand, which is either
 * one string or an array of strings and numbers.
 */
#nullable disable
using System.Collections.Generic;

#pragma warning disable 1591

internal sealed class TextWidthCalculator : ContentElement
{
  internal IEnumerable<double> EnumerateGlyphOffsets()
  {
    double fontSize;
    StyleBase font = this.GetGraphicsState().GetTextState().GetFont(out fontSize);
    // With no font the sequence is empty; a font size of 0 is treated as 1.
    if (font == null)
      yield break;
    if (fontSize == 0d)
      fontSize = 1d;
    double offset = 0d;
    PdfObject operand = PdfReferenceResolver.Resolve(this.GetOperand());
    PdfString single = operand as PdfString;
    IEnumerable<PdfObject> items;
    if (single == null)
      items = (ElementList) operand;
    else
      items = new PdfObject[] { single };
    foreach (PdfObject item in items)
    {
      PdfString text = item as PdfString;
      if (text != null)
      {
        // Each yield comes after the glyph's advance but before its character and word spacing.
        // Example: width 0.5, size 12 and scaling 1 give 6, and a character spacing of 1 then
        // moves the offset to 7.
        foreach (GlyphInfo glyph in font.ResolveString(text))
        {
          offset += glyph.GetWidth() * fontSize * this.GetGraphicsState().GetTextState().GetHorizontalScaling();
          yield return offset;
          double wordSpacing = glyph.IsSpace() ? this.GetGraphicsState().GetTextState().GetWordSpacing() : 0d;
          offset += (this.GetGraphicsState().GetTextState().GetCharacterSpacing() + wordSpacing) * this.GetGraphicsState().GetTextState().GetHorizontalScaling();
        }
      }
      else
      {
        // A number moves the offset back by value/1000 of the font size, so 100 at size 12 with
        // scaling 1 subtracts 1.2.
        PdfNumber number = item as PdfNumber;
        if (number != null)
          offset += -number.GetValue() / 1000d * fontSize * this.GetGraphicsState().GetTextState().GetHorizontalScaling();
      }
    }
  }
}
