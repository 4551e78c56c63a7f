/*
 * Emits a composite font with Identity-H encoding, in which text is written as two-byte glyph IDs.
 * The Encode overloads turn characters into glyph IDs and record each used glyph with its
 * character in _gid2unicode. Render then builds from that map the Type0 dictionary, an optional
 * ToUnicode CMap, the CIDFontType2 descendant with its /W widths, the descriptor and the embedded
 * font program. Encode must therefore see all text before Render, unless subsetting is off, in
 * which case Render swaps in the font's full glyph map.
 */
using System;
using System.Text;
using System.Collections.Generic;

using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfType0Font : PdfFont
    {
        /// <summary>
        /// Maps glyph ID to character code for every glyph used. Its keys choose the subset glyphs
        /// and drive both the width table and the ToUnicode ranges.
        /// </summary>
        private IntHashtable _gid2unicode;
        private string DecToHex4(int d)
        {
            return "<" + d.ToString("X4") + ">";
        }

        /// <summary>
        /// Needs at least one key, which Render ensures. The range count must come before the
        /// entries, so the keys are walked twice with the same run-splitting loop. Keys 3, 4, 5 and
        /// 9 give 2 ranges: &lt;0003&gt; &lt;0005&gt; with three codes and &lt;0009&gt;
        /// &lt;0009&gt; with one.
        /// </summary>
        private void RenderToUnicode(PdfWriter writer, int objectNumber)
        {
            int[] keys = this._gid2unicode.ToOrderedKeys();

            StringBuilder toUnicode = new StringBuilder();
            toUnicode.AppendLine("/CIDInit /ProcSet findresource begin");
            toUnicode.AppendLine("10 dict begin");
            toUnicode.AppendLine("begincmap");
            toUnicode.AppendLine("/CIDSystemInfo");
            toUnicode.AppendLine("<< /Registry (Adobe) /Ordering (UCS) /Supplement 0 >>");
            toUnicode.AppendLine("def");
            toUnicode.AppendLine("/CMapName /Adobe-Identity-UCS def");
            toUnicode.AppendLine("/CMapType 2 def");
            toUnicode.AppendLine("1 begincodespacerange");
            // A single codespace range spans the lowest to the highest used glyph ID.
            toUnicode.AppendLine(string.Format("<{0:X4}> <{1:X4}>", keys[0], keys[keys.Length - 1]));
            toUnicode.AppendLine("endcodespacerange");

            int ranges = 0;
            int k = 0;
            while (k < keys.Length)
            {
                ++k;
                for (; k < keys.Length; ++k)
                    if (keys[k - 1] != keys[k] - 1)
                        break;
                ++ranges;
            }

            toUnicode.AppendLine(ranges.ToString() + " beginbfrange");

            k = 0;
            while (k < keys.Length)
            {
                int start = k++;
                for (; k < keys.Length; ++k)
                    if (keys[k - 1] != keys[k] - 1)
                        break;

                string s = DecToHex4(keys[start]) + " " + DecToHex4(keys[k - 1]) + " [";
                for (; start < k; ++start)
                {
                    s += DecToHex4(_gid2unicode[keys[start]]);
                    if (start == k - 1)
                        s += "]";
                    else
                        s += " ";

                }

                toUnicode.AppendLine(s);
            }

            toUnicode.AppendLine("endbfrange");
            toUnicode.AppendLine("endcmap");
            toUnicode.AppendLine("CMapName currentdict /CMap defineresource pop");
            toUnicode.AppendLine("end");

            writer.WritePdfStream(objectNumber, Encoding.ASCII.GetBytes(toUnicode.ToString().ToCharArray()));
        }

        private void EmbedFontFile(PdfWriter writer, int objectNumber)
        {
            // DirectoryOffset is read only for PrivateFont instances; every other font uses 0.
            int directoryOffset = (this.DocumentFont is PrivateFont) ? (this.DocumentFont as PrivateFont).DirectoryOffset : 0;

            // A subset is made when subsetting is allowed, or for a PrivateFont with a nonzero
            // directory offset. The subset keeps only the glyph IDs that are keys of _gid2unicode.
            if (AllowSubset || ((directoryOffset != 0) && (this.DocumentFont is PrivateFont)))
            {
                // Subset of True Type font
                RandomAccessFileOrArray raoa = new RandomAccessFileOrArray(this.DocumentFont.GetFontStream());
                HashSet<int> usedGlyphs = new HashSet<int>(this._gid2unicode.GetKeys());

                TrueTypeFontSubSet ttfss = new TrueTypeFontSubSet(raoa, usedGlyphs, directoryOffset, true, true);

                writer.WritePdfStream(objectNumber, ttfss.Process());
            }
            else
            {
                // Full font
                writer.WritePdfStream(objectNumber, this.DocumentFont.GetFontStream());
            }
        }

        /// <summary>
        /// Splits the ordered keys into runs of consecutive glyph IDs, writing each run as a start
        /// ID followed by its widths. Keys 3, 4, 5, 9 give [ 3 [w w w] 9 [w] ]. Widths are looked
        /// up by the mapped character code, not by the glyph ID.
        /// </summary>
        private string GenerateWidthTable()
        {
            int[] keys = this._gid2unicode.ToOrderedKeys();

            StringBuilder s = new StringBuilder();
            s.Append("[");

            int k = 0;
            while (k < keys.Length)
            {
                int start = k++;
                for (; k < keys.Length; ++k)
                    if (keys[k - 1] != keys[k] - 1)
                        break;

                string ss = " " + keys[start].ToString() + " [";
                for (; start < k; ++start)
                {
                    ss += this.DocumentFont.GetWidth(this._gid2unicode[keys[start]]).ToString();
                    if (start == k - 1)
                        ss += "]";
                    else
                        ss += " ";
                }

                s.Append(ss);
            }

            s.Append(" ]");

            return s.ToString();
        }

        /// <summary>
        /// Takes the glyph ID from element 0 of the character's metrics and records the pair. A
        /// character without metrics returns 0 and records nothing. A later character on the same
        /// glyph replaces the recorded one.
        /// </summary>
        public override int Encode(int charCode)
        {
            int retVal;

            int[] m = this.DocumentFont.GetMetrics(charCode);
            if (m != null)
            {
                retVal = m[0];
                _gid2unicode[retVal] = charCode;
            }
            else
            {
                retVal = 0;
            }

            return retVal;
        }

        /// <summary>
        /// Writes two bytes per character, high byte first, so glyph 0x0123 becomes 0x01, 0x23.
        /// Characters the font lacks become 0x00 0x00.
        /// </summary>
        public override byte[] Encode(int[] charCodes)
        {
            byte[] retVal = new byte[charCodes.Length * 2];

            int i = 0, j = 0;
            while (i < charCodes.Length)
            {
                int n = this.Encode(charCodes[i]);

                retVal[j] = (byte)((n >> 8) & 0xff);
                retVal[j + 1] = (byte)(n & 0xff);

                ++i;
                j += 2;
            }

            return retVal;
        }

        public override void Render(PdfWriter writer)
        {
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            // With subsetting off the whole font is embedded, so the font's full glyph map
            // replaces the recorded pairs.
            if (!AllowSubset)
                _gid2unicode = this.DocumentFont.GetGlyphToCharMap();

            int rToUnicode = -1;
            // ToUnicode is dropped under clipboard text protection, but PDF/A compliance keeps it
            // regardless. An empty map also drops it, which keeps RenderToUnicode from reading an
            // empty key array.
            if (!writer.Options.ClipboardTextProtection || writer.Options.Compliance == PdfCompliance.PDF_A)            
                if (_gid2unicode.Size > 0)
                    rToUnicode = writer.NextObjectNumber();

            int rDescendantFonts = writer.NextObjectNumber();

            // The prefix built from EF and this object number gives each font instance a distinct
            // name.
            string postscriptName = "/EF" + this.ObjectNumber.ToString() + "+" + this.DocumentFont.PostscriptName;

            writer.WriteLine("/Type /Font");
            writer.WriteLine("/Subtype /Type0");
            writer.WriteLine("/BaseFont " + postscriptName);
            writer.WriteLine("/Encoding /Identity-H");
            writer.WriteLine("/DescendantFonts [ " + rDescendantFonts.ToString() + " 0 R ]");
            if (rToUnicode > -1)            
                writer.WriteLine("/ToUnicode " + rToUnicode.ToString() + " 0 R");            

            writer.EndDict();
            writer.EndObject();

            if (rToUnicode > -1)            
                this.RenderToUnicode(writer, rToUnicode);            

            writer.BeginObject(rDescendantFonts);
            writer.BeginDict();

            writer.WriteLine("/Type /Font");
            writer.WriteLine("/Subtype /CIDFontType2");
            writer.WriteLine("/BaseFont " + postscriptName);
            writer.WriteLine(string.Format("/CIDSystemInfo<</Ordering {0} /Registry {1} /Supplement 0>>", writer.GetPdfString("Identity"), writer.GetPdfString("Adobe")));
            // Identity mapping makes each CID equal its glyph ID, matching the codes produced by
            // Encode.
            writer.WriteLine("/CIDToGIDMap /Identity");
            
            int rFontDescriptor = writer.NextObjectNumber();
            writer.WriteLine("/FontDescriptor " + rFontDescriptor.ToString() + " 0 R");

            if (_gid2unicode.Size > 0)            
                writer.WriteLine("/W " + GenerateWidthTable());            
            // Glyphs missing from /W fall back to a width of 1000.
            writer.WriteLine("/DW 1000");

            writer.EndDict();
            writer.EndObject();

            writer.BeginObject(rFontDescriptor);
            writer.BeginDict();

            writer.WriteLine("/Type /FontDescriptor");
            writer.WriteLine("/FontName " + postscriptName);
            writer.WriteLine("/Flags 32");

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

            int rFontFile = writer.NextObjectNumber();
            writer.WriteLine("/FontFile2 " + rFontFile.ToString() + " 0 R");

            writer.EndDict();
            writer.EndObject();

            // embed truetype font
            this.EmbedFontFile(writer, rFontFile);
        }

        public PdfType0Font(int objectNumber, DocumentFont documentFont)
            : base(objectNumber, documentFont)
        {
            this._gid2unicode = new IntHashtable();
        }
    }
}
