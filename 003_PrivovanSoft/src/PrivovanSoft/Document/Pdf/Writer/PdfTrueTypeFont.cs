/*
 * Writes a simple TrueType font referenced by name only. It emits a font dictionary with WinAnsi
 * encoding and widths for codes 32 to 255, then a font descriptor under the next object number. No
 * font program is embedded.
 */
using System.Text;

using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfTrueTypeFont : PdfFont
    {
        public override void Render(PdfWriter writer)
        {
            // object dictionary
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type/Font");
            writer.WriteLine("/Subtype /TrueType");

            // Spaces are removed and the style is appended after a comma, so a bold italic Times
            // New Roman becomes TimesNewRoman,BoldItalic.
            string fontFamily = this.DocumentFont.FontFamily.Replace(" ", string.Empty);
            if (this.DocumentFont.IsBold && this.DocumentFont.IsItalic)            
                fontFamily += ",BoldItalic";            
            else if (this.DocumentFont.IsBold)            
                fontFamily += ",Bold";            
            else if (this.DocumentFont.IsItalic)            
                fontFamily += ",Italic";
            
            writer.WriteLine("/BaseFont /" + fontFamily);

            writer.WriteLine("/FirstChar 32");
            writer.WriteLine("/LastChar 255");

            writer.WriteString("/Widths [ ");
            // One width per code from 32 through 255 inclusive, 224 entries in all, matching
            // FirstChar and LastChar.
            for (int n = 32; n <= 255; ++n)
            {
                writer.WriteString(this.DocumentFont.GetWidth(n).ToString() + " ");
            }
            writer.WriteLine("]");

            writer.WriteLine("/Encoding /WinAnsiEncoding");

            // The descriptor number is reserved while the font dictionary is still open, because
            // the dictionary must reference it before the descriptor exists.
            int rDescriptor = writer.NextObjectNumber();
            writer.WriteLine("/FontDescriptor " + rDescriptor.ToString() + " 0 R");

            writer.EndDict();
            writer.EndObject();

            // descriptor dictionary
            writer.BeginObject(rDescriptor);
            writer.BeginDict();

            writer.WriteLine("/Type /FontDescriptor");
            writer.WriteLine("/FontName /" + fontFamily);
            writer.WriteLine("/Flags 32");

            // Metrics are multiplied by 1000 and truncated, so an ascender of 0.905 becomes 905.
            // ItalicAngle is only truncated, not scaled.
            Rectangle fontBBox = this.DocumentFont.FontBBox;
            writer.WriteLine("/FontBBox [" + string.Format("{0} {1} {2} {3}",
                                                            (int)(fontBBox.Left * 1000),
                                                            (int)(fontBBox.Bottom * 1000),
                                                            (int)(fontBBox.Right * 1000),
                                                            (int)(fontBBox.Top * 1000)) + "]");

            writer.WriteLine("/Ascent " + ((int)(this.DocumentFont.Ascender * 1000)).ToString());
            writer.WriteLine("/Descent " + ((int)(this.DocumentFont.Descender * 1000)).ToString());
            writer.WriteLine("/CapHeight " + ((int)(this.DocumentFont.CapHeight * 1000)).ToString());
            writer.WriteLine("/ItalicAngle " + ((int)(this.DocumentFont.ItalicAngle)).ToString());
            writer.WriteLine("/StemV " + ((int)(this.DocumentFont.StemV * 1000)).ToString());

            writer.EndDict();
            writer.EndObject();
        }

        public PdfTrueTypeFont(int objectNumber, DocumentFont documentFont)
            : base(objectNumber, documentFont)
        {
        }
    }
}
