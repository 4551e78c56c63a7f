/*
 * Handles tables in a byte buffer of tags. TableHasBorder and SkipTable scan raw bytes and parsed
 * tags for a table and its nested tables. ReadTableAttributes collects a table tag's attributes
 * and style entries into a Cell, using ParseBorderType for side types and GetColorIndex to turn
 * color values into indices in a shared ArrayList. ApplyTableProperties then copies that Cell into
 * a CTable and its table_params. BuildTableRowRtf and BuildCellBorderRtf read the per-side
 * borderType, borderWidth and borderColor arrays back out into output strings, both through
 * GetRtfBorderStyle. The two width helpers read column widths from table_map as differences
 * between neighbouring entries.
 */
using System;
using System.Drawing.Imaging;
using System.Collections;



namespace cyvera
{
    public partial class Converter
    {
        /// <summary>
        /// Returns true only when border ends up above 0. It gets there either from a numeric
        /// attribute value at the outer table level, converted by pPf5fntLS, or from a five-letter
        /// pattern inside a cell-level tag. The scan stops at end, at the buffer length, or at the
        /// first closing pattern on the outer level, whichever comes first.
        /// </summary>
        private bool TableHasBorder(ByteClass html, int start, int end)
        {
            int pos = start;
            int digitCount = 0;
            // Capacity is 32 bytes, and the digit loop below adds at most 20.
            ByteClass digits = new ByteClass(32);
            int border = 0;
            // depth 1 means the scan is inside the table being tested. The nested-table loop below
            // raises it for each inner table and brings it back to 1, so content of inner tables
            // never reaches the attribute or cell checks.
            int depth = 1;
            // Scanning starts one byte after start, so the byte at start itself is never examined.
            pos++;
            for (; pos < end && pos < html.len; pos++)
            {
                // An eight-byte closing pattern seen here belongs to the outer table, because
                // nested closings are consumed inside the nested-table loop before control comes
                // back. It ends the scan with whatever border holds.
                if (html.b[pos] == 60 && html.b[pos + 1] == 47 && ((html.b[pos + 2] == 116 || html.b[pos + 2] == 84) && ((html.b[pos + 3] == 97 || html.b[pos + 3] == 65) && ((html.b[pos + 4] == 98 || html.b[pos + 4] == 66) && ((html.b[pos + 5] == 108 || html.b[pos + 5] == 76) && ((html.b[pos + 6] == 101 || html.b[pos + 6] == 69) && html.b[pos + 7] == 62))))))
                {
                    break;
                }
                // The attribute search is a six-letter word, each position accepting either of two
                // byte codes, followed by byte 32 or byte 61.
                if (depth == 1)
                {
                    if (html.b[pos] == 98 || html.b[pos] == 66)
                    {
                        if (html.b[pos + 1] == 111 || html.b[pos + 1] == 79)
                        {
                            if (html.b[pos + 2] == 114 || html.b[pos + 2] == 82)
                            {
                                if (html.b[pos + 3] == 100 || html.b[pos + 3] == 68)
                                {
                                    if (html.b[pos + 4] == 101 || html.b[pos + 4] == 69)
                                    {
                                        if (html.b[pos + 5] == 114 || html.b[pos + 5] == 82)
                                        {
                                            if (html.b[pos + 6] == 32 || html.b[pos + 6] == 61)
                                            {
                                                // This moves pos to the word's last letter. The next
                                                // two loops walk to byte 61 and then to the first
                                                // byte in the range 48 to 57. If byte 62 comes first
                                                // in either walk, the method returns false at once,
                                                // so an attribute with no number gives false rather
                                                // than continuing the scan.
                                                pos += 5;
                                                for (; html.b[pos] != 61; pos++)
                                                {
                                                    if (html.b[pos] == 62)
                                                    {
                                                        return false;
                                                    }
                                                }
                                                for (; html.b[pos] < 48 || html.b[pos] > 57; pos++)
                                                {
                                                    if (html.b[pos] == 62)
                                                    {
                                                        return false;
                                                    }
                                                }
                                                digitCount = 0;
                                                // Collects consecutive bytes in the range 48 to 57,
                                                // capped at 20. For example, a run of 3 such bytes
                                                // adds 3 bytes to digits, while a run of 25 keeps
                                                // only the first 20.
                                                for (; html.b[pos] >= 48 && (html.b[pos] <= 57 && digitCount < 20); pos++)
                                                {
                                                    if (html.b[pos] == 62)
                                                    {
                                                        break;
                                                    }
                                                    digitCount++;
                                                    digits.Add(html.b[pos]);
                                                }
                                                // The break leaves the whole scan, not just this
                                                // match, so the first such attribute decides the
                                                // result. A pPf5fntLS value above 0 gives true; 0 or
                                                // less gives false even if later cells would match.
                                                border = pPf5fntLS(digits);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // An opening pattern followed by byte 62, 32 or 10 starts a nested table. depth
                // becomes 2, and the inner loop runs until depth is back to 1 or pos reaches end,
                // counting any further openings on the way.
                if (html.b[pos] == 60)
                {
                    if (html.b[pos + 1] == 116 || html.b[pos + 1] == 84)
                    {
                        if (html.b[pos + 2] == 97 || html.b[pos + 2] == 65)
                        {
                            if (html.b[pos + 3] == 98 || html.b[pos + 3] == 66)
                            {
                                if (html.b[pos + 4] == 108 || html.b[pos + 4] == 76)
                                {
                                    if (html.b[pos + 5] == 101 || html.b[pos + 5] == 69)
                                    {
                                        if (html.b[pos + 6] == 62 || html.b[pos + 6] == 32 || html.b[pos + 6] == 10)
                                        {
                                            pos += 6;
                                            depth++;
                                            for (; depth > 1 && pos < end; pos++)
                                            {
                                                if (html.b[pos] == 60 && html.b[pos + 1] == 47)
                                                {
                                                    if (html.b[pos + 2] == 116 || html.b[pos + 2] == 84)
                                                    {
                                                        if (html.b[pos + 3] == 97 || html.b[pos + 3] == 65)
                                                        {
                                                            if (html.b[pos + 4] == 98 || html.b[pos + 4] == 66)
                                                            {
                                                                if (html.b[pos + 5] == 108 || html.b[pos + 5] == 76)
                                                                {
                                                                    if (html.b[pos + 6] == 101 || html.b[pos + 6] == 69)
                                                                    {
                                                                        if (html.b[pos + 7] == 62)
                                                                        {
                                                                            depth--;
                                                                            // Together with the loop increment, this leaves pos
                                                                            // on the last byte of the closing pattern. The depth
                                                                            // test then exits once the count is back to 1, and
                                                                            // the outer scan resumes just after the pattern.
                                                                            pos += 6;
                                                                            continue;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                if (html.b[pos] == 60)
                                                {
                                                    if (html.b[pos + 1] == 116 || html.b[pos + 1] == 84)
                                                    {
                                                        if (html.b[pos + 2] == 97 || html.b[pos + 2] == 65)
                                                        {
                                                            if (html.b[pos + 3] == 98 || html.b[pos + 3] == 66)
                                                            {
                                                                if (html.b[pos + 4] == 108 || html.b[pos + 4] == 76)
                                                                {
                                                                    if (html.b[pos + 5] == 101 || html.b[pos + 5] == 69)
                                                                    {
                                                                        if (html.b[pos + 6] == 62 || html.b[pos + 6] == 32 || html.b[pos + 6] == 10)
                                                                        {
                                                                            depth++;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // This is a cell-level tag: byte 60, one letter, one of two letter choices, then
                // byte 62, 32 or 10. Only when attributes follow (byte 32 or 10) are its bytes
                // searched for the five-letter pattern.
                if (html.b[pos] == 60)
                {
                    if (html.b[pos + 1] == 116 || html.b[pos + 1] == 84)
                    {
                        if (html.b[pos + 2] == 100 || html.b[pos + 2] == 68 || html.b[pos + 2] == 104 || html.b[pos + 2] == 72)
                        {
                            if (html.b[pos + 3] == 62 || html.b[pos + 3] == 32 || html.b[pos + 3] == 10)
                            {
                                if (html.b[pos + 3] == 32 || html.b[pos + 3] == 10)
                                {
                                    // The search runs until the byte three past pos is 62, i.e. up
                                    // to the end of the tag. border is set to 1 on any match and
                                    // never cleared, so one occurrence anywhere in the tag is
                                    // enough.
                                    for (; html.b[pos + 3] != 62 && pos < end; pos++)
                                    {
                                        if (html.b[pos] == 115 || html.b[pos] == 83)
                                        {
                                            if (html.b[pos + 1] == 111 || html.b[pos + 1] == 79)
                                            {
                                                if (html.b[pos + 2] == 108 || html.b[pos + 2] == 76)
                                                {
                                                    if (html.b[pos + 3] == 105 || html.b[pos + 3] == 73)
                                                    {
                                                        if (html.b[pos + 4] == 100 || html.b[pos + 4] == 68)
                                                        {
                                                            border = 1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                pos += 3;
                                // The first cell tag that holds the pattern ends the scan with
                                // true. Cells without it let the scan go on to later tags.
                                if (border > 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Reaching end, the buffer length or the outer closing pattern with border still 0
            // gives false.
            if (border > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the width of the outer table's current cell from outer.table_map, falling back
        /// to X60ZyFuR1m only when that width is 0 or less; unlike GetCurrentCellWidth there is no
        /// upper cap. It also runs the rescale loop over inner.table_map at most once per inner
        /// table, because change_width is set to 1 afterwards.
        /// </summary>
        private int GetNestedCellWidth(nest_tables inner, nest_tables outer)
        {
            int width = X60ZyFuR1m;
            int col = outer.td_up_curcol;
            // tr_cur - 1 is clamped to 0, so a table whose first row has not started reads row 0.
            int row = outer.tr_cur - 1;
            int r;
            int k;
            float scale = 1f;
            if (row < 0)
            {
                row = 0;
            }
            // Widths are differences of neighbouring entries. With row entries 0, 100, 250, 400 at
            // columns 0 to 3 and col 2, width is 400 - 250 = 150. A col of 0 or less takes the
            // entry at column 1 directly, here 100.
            if (col > 0)
            {
                width = outer.table_map[row, col + 1] - outer.table_map[row, col];
            }
            else
            {
                width = outer.table_map[row, 1];
            }
            // The loop covers rows 0 to rows-1 and columns 1 to cols, multiplying each entry by
            // scale and truncating back to int. Setting change_width to 1 right after means a
            // later call for the same inner table skips the loop.
            if (inner.change_width != 1)
            {
                for (r = 0; r < inner.table_p.rows; r++)
                {
                    for (k = 1; k < inner.table_p.cols + 1; k++)
                    {
                        inner.table_map[r, k] = (int)(inner.table_map[r, k] * scale);
                    }
                }
            }
            inner.change_width = 1;
            // A zero or negative difference, for example when the next column's entry is still 0,
            // falls back to X60ZyFuR1m.
            if (width <= 0)
            {
                width = X60ZyFuR1m;
            }
            return width;
        }

        /// <summary>
        /// Performs the same table_map lookup as GetNestedCellWidth, but on one table and without
        /// changing any map. The result is clamped so that anything at or below 0, or above
        /// X60ZyFuR1m, becomes X60ZyFuR1m.
        /// </summary>
        private int GetCurrentCellWidth(nest_tables table)
        {
            int width = X60ZyFuR1m;
            int col = table.td_up_curcol;
            int row = table.tr_cur - 1;
            if (row < 0)
            {
                row = 0;
            }
            // With col 1 and entries 100 and 250 at columns 1 and 2, width is 150. col + 1 has to
            // be a valid column index of table_map for this read.
            if (col > 0)
            {
                width = table.table_map[row, col + 1] - table.table_map[row, col];
            }
            else
            {
                width = table.table_map[row, 1];
            }
            if (width <= 0 || width > X60ZyFuR1m)
            {
                width = X60ZyFuR1m;
            }
            return width;
        }

        /// <summary>
        /// Starting one byte after pos, each byte 60 is parsed into tag by KwKOmWZbN, and pos is
        /// moved by BVXaTnCx7. Opening tags that pass the name test raise depth and closing ones
        /// lower it. pos is passed by value, so the caller's own position does not move.
        /// </summary>
        private void SkipTable(ByteClass html, int pos, table_params tableParams, ref Converter.HtmlFormatter formatter)
        {
            int depth = 1;
            Converter.Tag tag = new Converter.Tag();
            pos++;
            for (; pos < html.len; pos++)
            {
                // depth is tested at the top of the next iteration, so the method returns one step
                // after the matching closing tag; without such a tag it runs to the end of the
                // buffer.
                if (depth == 0)
                {
                    return;
                }
                if (html.b[pos] == 60)
                {
                    this.KwKOmWZbN(ref formatter, html, pos, ref tag);
                    this.BVXaTnCx7(html, ref pos);
                    // Opening and closing are told apart only by tag.TagType; both use the same
                    // eJUvUTnJ3 name test.
                    if (this.eJUvUTnJ3(tag.Name, o.an("")) && tag.TagType == Converter.eTagType.Opening)
                    {
                        depth++;
                    }
                    else
                    {
                        if (this.eJUvUTnJ3(tag.Name, o.an("")) && tag.TagType == Converter.eTagType.Closing)
                        {
                            depth--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the row-level string in three parts. First come four spacing fragments, a fixed
        /// fragment, four padding fragments and the sXvZ8pweii field. Then border fragments follow
        /// for the sides that paintType selects. The early return tests the bq field.
        /// </summary>
        private string BuildTableRowRtf(ref Converter.CTable table, Converter.ePaintType paintType, eBorderVisibility visibility)
        {
            ArrayList sides;
            int side;
            int k;
            int width;
            // Each spacing and padding value goes through ci before ToString, and the same
            // converted value is repeated after each of its four fragments.
            string rtf = o.an("XAB0AHIAZwBhAHAAaAA=") + this.ci(table.cellspacing).ToString();
            rtf = rtf
                + o.an("XAB0AHIAcwBwAGQAbAA=") + this.ci(table.cellspacing).ToString()
                + o.an("XAB0AHIAcwBwAGQAdAA=") + this.ci(table.cellspacing).ToString()
                + o.an("XAB0AHIAcwBwAGQAYgA=") + this.ci(table.cellspacing).ToString()
                + o.an("XAB0AHIAcwBwAGQAcgA=") + this.ci(table.cellspacing).ToString();
            rtf += o.an("XAB0AHIAcwBwAGQAZgBsADMAXAB0AHIAcwBwAGQAZgB0ADMAXAB0AHIAcwBwAGQAZgBiADMAXAB0AHIAcwBwAGQAZgByADMA");
            rtf = rtf
                + o.an("XAB0AHIAcABhAGQAZABsAA==") + this.ci(table.cellpadding).ToString()
                + o.an("XAB0AHIAcABhAGQAZAB0AA==") + this.ci(table.cellpadding).ToString()
                + o.an("XAB0AHIAcABhAGQAZABiAA==") + this.ci(table.cellpadding).ToString()
                + o.an("XAB0AHIAcABhAGQAZAByAA==") + this.ci(table.cellpadding).ToString();
            rtf = rtf + o.an("") + this.sXvZ8pweii;
            // When bq is Hidden, the string is returned with spacing and padding only and no
            // border fragments.
            if (this.bq == eBorderVisibility.Hidden)
            {
                return rtf;
            }
            sides = new ArrayList();
            // Side indices 0 to 3 index the table's borderType, borderWidth and borderColor
            // arrays. Complete selects all four sides and LeftRight selects 1 and 3. Any paintType
            // not listed leaves sides empty, so no border fragment is added.
            switch (paintType)
            {
                case Converter.ePaintType.Complete:
                    sides.Add(0);
                    sides.Add(1);
                    sides.Add(2);
                    sides.Add(3);
                    break;
                case Converter.ePaintType.LeftBottomRight:
                    sides.Add(1);
                    sides.Add(2);
                    sides.Add(3);
                    break;
                case Converter.ePaintType.LeftRight:
                    sides.Add(1);
                    sides.Add(3);
                    break;
                case Converter.ePaintType.LeftTopRight:
                    sides.Add(0);
                    sides.Add(1);
                    sides.Add(3);
                    break;
            }
            side = 0;
            for (k = 0; k < sides.Count; k++)
            {
                side = (int)sides[k];
                // A side is written only when its type is neither None nor Hidden and its width is
                // above 0. Index 3 is the final else branch, so any index other than 0, 1 or 2
                // lands there.
                if (table.borderType[side] != Converter.eBorderType.None && table.borderType[side] != Converter.eBorderType.Hidden && table.borderWidth[side] > 0d)
                {
                    if (side == 0)
                    {
                        rtf += o.an("XAB0AHIAYgByAGQAcgB0AA==");
                    }
                    else
                    {
                        if (side == 1)
                        {
                            rtf += o.an("XAB0AHIAYgByAGQAcgByAA==");
                        }
                        else
                        {
                            if (side == 2)
                            {
                                rtf += o.an("XAB0AHIAYgByAGQAcgBiAA==");
                            }
                            else
                            {
                                rtf += o.an("XAB0AHIAYgByAGQAcgBsAA==");
                            }
                        }
                    }
                    rtf += this.GetRtfBorderStyle(table.borderType[side]);
                    // The width is truncated to int, passed through ci, and then halved with
                    // integer division for Double, so a converted 15 becomes 7.
                    width = this.ci((int)table.borderWidth[side]);
                    if (table.borderType[side] == Converter.eBorderType.Double)
                    {
                        width /= 2;
                    }
                    if (table.borderWidth[side] > 0d)
                    {
                        // The numeric width fragment is appended only for values up to 75; for
                        // example 40 is written and 80 is not.
                        if (width > 75)
                        {
                            rtf += o.an("");
                        }
                        else
                        {
                            rtf = rtf + o.an("XABiAHIAZAByAHcA") + width.ToString();
                        }
                    }
                    // A color index k from the shared color list is written as k + 3, so index 0
                    // becomes 3. A negative index writes no color fragment.
                    if (table.borderColor[side] >= 0 && table.borderWidth[side] > 0d)
                    {
                        rtf = rtf + o.an("XABiAHIAZAByAGMAZgA=") + (table.borderColor[side] + 3).ToString();
                    }
                }
            }
            return rtf;
        }

        /// <summary>
        /// Applies the border rules of BuildTableRowRtf to a single cell, always checking all four
        /// sides and using the cell's own arrays. The None/Hidden/zero-width skip, the Double
        /// halving, the 75 limit and the +3 color offset are the same.
        /// </summary>
        private string BuildCellBorderRtf(ref Converter.Cell cell)
        {
            string rtf = "";
            for (int side = 0; side < 4; side++)
            {
                if (cell.borderType[side] != Converter.eBorderType.None && cell.borderType[side] != Converter.eBorderType.Hidden && cell.borderWidth[side] > 0d)
                {
                    if (side == 0)
                    {
                        rtf += o.an("");
                    }
                    else
                    {
                        if (side == 1)
                        {
                            rtf += o.an("XABjAGwAYgByAGQAcgByAA==");
                        }
                        else
                        {
                            if (side == 2)
                            {
                                rtf += o.an("XABjAGwAYgByAGQAcgBiAA==");
                            }
                            else
                            {
                                rtf += o.an("");
                            }
                        }
                    }
                    rtf += this.GetRtfBorderStyle(cell.borderType[side]);
                    int width = this.ci((int)cell.borderWidth[side]);
                    if (cell.borderType[side] == Converter.eBorderType.Double)
                    {
                        width /= 2;
                    }
                    if (cell.borderWidth[side] > 0d)
                    {
                        if (width > 75)
                        {
                            rtf += o.an("");
                        }
                        else
                        {
                            rtf = rtf + o.an("XABiAHIAZAByAHcA") + width.ToString();
                        }
                    }
                    if (cell.borderColor[side] >= 0 && cell.borderWidth[side] > 0d)
                    {
                        rtf = rtf + o.an("XABiAHIAZAByAGMAZgA=") + (cell.borderColor[side] + 3).ToString();
                    }
                }
            }
            return rtf;
        }

        /// <summary>
        /// Only Dotted, Dashed, Solid and Double give a non-empty fragment. The other five named
        /// types and any other value return an empty string, so such a side still gets its width
        /// and color fragments but no style fragment.
        /// </summary>
        private string GetRtfBorderStyle(Converter.eBorderType borderType)
        {
            if (borderType == Converter.eBorderType.Dotted)
            {
                return o.an("XABiAHIAZAByAGQAbwB0AA==");
            }
            if (borderType == Converter.eBorderType.Dashed)
            {
                return o.an("XABiAHIAZAByAGQAYQBzAGgA");
            }
            if (borderType == Converter.eBorderType.Solid)
            {
                return o.an("XABiAHIAZAByAHMA");
            }
            if (borderType == Converter.eBorderType.Double)
            {
                return o.an("XABiAHIAZAByAGQAYgA=");
            }
            if (borderType == Converter.eBorderType.Groove)
            {
                return "";
            }
            if (borderType == Converter.eBorderType.Ridge)
            {
                return "";
            }
            if (borderType == Converter.eBorderType.Inset)
            {
                return "";
            }
            if (borderType == Converter.eBorderType.Outset)
            {
                return "";
            }
            if (borderType == Converter.eBorderType.Inherit)
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Each comparison uses string ==, which is an exact, case-sensitive ordinal match. The
        /// first equal comparison decides the result, and a value matching none returns Unknown.
        /// </summary>
        private Converter.eBorderType ParseBorderType(string value)
        {
            if (value == o.an("bgBvAG4AZQA="))
            {
                return Converter.eBorderType.None;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Hidden;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Dotted;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Dashed;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Solid;
            }
            if (value == o.an("ZABvAHUAYgBsAGUA"))
            {
                return Converter.eBorderType.Double;
            }
            if (value == o.an("ZwByAG8AbwB2AGUA"))
            {
                return Converter.eBorderType.Groove;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Ridge;
            }
            if (value == o.an("aQBuAHMAZQB0AA=="))
            {
                return Converter.eBorderType.Inset;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Outset;
            }
            if (value == o.an(""))
            {
                return Converter.eBorderType.Inherit;
            }
            return Converter.eBorderType.Unknown;
        }

        /// <summary>
        /// Looks up color in colors with byteCmpi against each entry's ToString, where a result of
        /// 0 counts as a match and the first match wins. On a miss, the color's string form is
        /// appended and its new index returned: with two entries and no match, the list grows to
        /// three and 2 is returned. Entries are only ever added, so earlier indices stay valid.
        /// </summary>
        private int GetColorIndex(ByteClass color, ArrayList colors)
        {
            for (int k = 0; k < colors.Count; k++)
            {
                if (color.byteCmpi(colors[k].ToString()) == 0)
                {
                    return k;
                }
            }
            colors.Add(color.ByteToString());
            return colors.Count - 1;
        }

        /// <summary>
        /// Copies what ReadTableAttributes gathered on cell into tableParams and table: width and
        /// its measure, a percent flag, spacing, padding, the border arrays and a background for
        /// every cell.
        /// </summary>
        private void ApplyTableProperties(ref Converter.Cell cell, Converter.CTable table, ref table_params tableParams, ref Converter.Tag tag)
        {
            int row;
            int col = 0;
            int rows = tableParams.rows;
            int cols = tableParams.cols;
            tableParams.table_width = cell.width;
            // percent_width is 1 only for a Percent measure and 0 for every other measure.
            if (cell.widthMeasure == Converter.eMeasurement.Percent)
            {
                tableParams.percent_width = 1;
            }
            else
            {
                tableParams.percent_width = 0;
            }
            table.width = cell.width;
            table.widthMeasure = cell.widthMeasure;
            // All four table widths start at commonBorderWidth, and the common color is copied
            // only for an index above 0. The final loop then overwrites borderColor, borderType
            // and borderWidth on every side from the cell's per-side arrays, so those per-side
            // values are what remain.
            table.borderWidth[0] = cell.commonBorderWidth;
            table.borderWidth[1] = cell.commonBorderWidth;
            table.borderWidth[2] = cell.commonBorderWidth;
            table.borderWidth[3] = cell.commonBorderWidth;
            table.cellpadding = cell.cellpadding;
            table.cellspacing = cell.cellspacing;
            if (cell.commonBorderColor > 0)
            {
                table.borderColor[0] = cell.commonBorderColor;
                table.borderColor[1] = cell.commonBorderColor;
                table.borderColor[2] = cell.commonBorderColor;
                table.borderColor[3] = cell.commonBorderColor;
            }
            row = 0;
            // Cells are addressed with rows from 0 to rows-1 and columns from 1 to cols, the same
            // column range the width helpers use on table_map. Every cell gets the same bgColor.
            for (; row < rows; row++)
            {
                col = 1;
                for (; col < cols + 1; col++)
                {
                    table.cells[row, col].bgColor = cell.bgColor;
                    // A positive commonBorderWidth gives every cell a width of 1 on all four
                    // sides, whatever the table's own width is; for example, a common width of 5
                    // still yields cell widths of 1.
                    if (cell.commonBorderWidth > 0d)
                    {
                        table.cells[row, col].borderWidth[0] = 1d;
                        table.cells[row, col].borderWidth[1] = 1d;
                        table.cells[row, col].borderWidth[2] = 1d;
                        table.cells[row, col].borderWidth[3] = 1d;
                    }
                }
            }
            row = 0;
            for (; row < 4; row++)
            {
                table.borderColor[row] = cell.borderColor[row];
                table.borderType[row] = cell.borderType[row];
                table.borderWidth[row] = cell.borderWidth[row];
            }
        }

        /// <summary>
        /// Fills cell from the tag in two passes, attributes first and then style entries. A style
        /// entry that sets the same side index as an attribute therefore wins, and within a pass
        /// later entries win over earlier ones. Color values become indices through GetColorIndex,
        /// which may append to colors, and each index is also written back into that entry's
        /// valueNum.
        /// </summary>
        private void ReadTableAttributes(ref Converter.Cell cell, ref Converter.Tag tag, ArrayList colors)
        {
            int k = 0;
            k = 0;
            for (; k < tag.Atts.Count; k++)
            {
                if (this.eJUvUTnJ3(((Converter.Att)tag.Atts[k]).Name, o.an("YgBvAHIAZABlAHIA")))
                {
                    // One attribute sets all four side widths and commonBorderWidth to the same
                    // value. Only a value above 0 also makes every side Solid; a value of 0 leaves
                    // the existing types unchanged.
                    cell.borderWidth[0] = ((Converter.Att)tag.Atts[k]).valueNum;
                    cell.borderWidth[1] = ((Converter.Att)tag.Atts[k]).valueNum;
                    cell.borderWidth[2] = ((Converter.Att)tag.Atts[k]).valueNum;
                    cell.borderWidth[3] = ((Converter.Att)tag.Atts[k]).valueNum;
                    cell.commonBorderWidth = ((Converter.Att)tag.Atts[k]).valueNum;
                    if (((Converter.Att)tag.Atts[k]).valueNum > 0f)
                    {
                        cell.borderType[0] = Converter.eBorderType.Solid;
                        cell.borderType[1] = Converter.eBorderType.Solid;
                        cell.borderType[2] = Converter.eBorderType.Solid;
                        cell.borderType[3] = Converter.eBorderType.Solid;
                    }
                }
                else
                {
                    // The color index goes to all four sides and to commonBorderColor.
                    // ApplyTableProperties copies commonBorderColor only when it is above 0.
                    if (this.eJUvUTnJ3(((Converter.Att)tag.Atts[k]).Name, o.an("YgBvAHIAZABlAHIAYwBvAGwAbwByAA==")))
                    {
                        ((Converter.Att)tag.Atts[k]).valueNum = this.GetColorIndex(((Converter.Att)tag.Atts[k]).Value, colors);
                        cell.borderColor[0] = (int)((Converter.Att)tag.Atts[k]).valueNum;
                        cell.borderColor[1] = cell.borderColor[0];
                        cell.borderColor[2] = cell.borderColor[0];
                        cell.borderColor[3] = cell.borderColor[0];
                        cell.commonBorderColor = cell.borderColor[0];
                    }
                    else
                    {
                        if (this.eJUvUTnJ3(((Converter.Att)tag.Atts[k]).Name, o.an("")))
                        {
                            // cellpadding, cellspacing and width take valueNum truncated to int,
                            // so 4.7 becomes 4. width also keeps valueNumType, which
                            // ApplyTableProperties tests for Percent.
                            cell.cellpadding = (int)((Converter.Att)tag.Atts[k]).valueNum;
                        }
                        else
                        {
                            if (this.eJUvUTnJ3(((Converter.Att)tag.Atts[k]).Name, o.an("")))
                            {
                                cell.cellspacing = (int)((Converter.Att)tag.Atts[k]).valueNum;
                            }
                            else
                            {
                                if (this.eJUvUTnJ3(((Converter.Att)tag.Atts[k]).Name, o.an("")))
                                {
                                    cell.width = (int)((Converter.Att)tag.Atts[k]).valueNum;
                                    cell.widthMeasure = ((Converter.Att)tag.Atts[k]).valueNumType;
                                }
                            }
                        }
                    }
                }
            }
            k = 0;
            for (; k < tag.Styles.Count; k++)
            {
                // Each style entry targets one side index. Types go through ParseBorderType,
                // widths take valueNum as is, and colors go through GetColorIndex. An unrecognised
                // type string sets that side to Unknown, which the output builders still draw,
                // since they skip only None and Hidden.
                if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                {
                    cell.width = (int)((Converter.Att)tag.Styles[k]).valueNum;
                    cell.widthMeasure = ((Converter.Att)tag.Styles[k]).valueNumType;
                }
                else
                {
                    if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAHMAdAB5AGwAZQA=")))
                    {
                        cell.borderType[0] = this.ParseBorderType(((Converter.Att)tag.Styles[k]).ValueS);
                    }
                    else
                    {
                        if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                        {
                            cell.borderType[1] = this.ParseBorderType(((Converter.Att)tag.Styles[k]).ValueS);
                        }
                        else
                        {
                            if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHMAdAB5AGwAZQA=")))
                            {
                                cell.borderType[2] = this.ParseBorderType(((Converter.Att)tag.Styles[k]).ValueS);
                            }
                            else
                            {
                                if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                                {
                                    cell.borderType[3] = this.ParseBorderType(((Converter.Att)tag.Styles[k]).ValueS);
                                }
                                else
                                {
                                    if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAHcAaQBkAHQAaAA=")))
                                    {
                                        // Side widths from styles are stored as float without
                                        // truncation, unlike cellpadding, cellspacing and width
                                        // above.
                                        cell.borderWidth[0] = ((Converter.Att)tag.Styles[k]).valueNum;
                                    }
                                    else
                                    {
                                        if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                                        {
                                            cell.borderWidth[1] = ((Converter.Att)tag.Styles[k]).valueNum;
                                        }
                                        else
                                        {
                                            if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAHcAaQBkAHQAaAA=")))
                                            {
                                                cell.borderWidth[2] = ((Converter.Att)tag.Styles[k]).valueNum;
                                            }
                                            else
                                            {
                                                if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQBsAGUAZgB0AC0AdwBpAGQAdABoAA==")))
                                                {
                                                    cell.borderWidth[3] = ((Converter.Att)tag.Styles[k]).valueNum;
                                                }
                                                else
                                                {
                                                    if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQB0AG8AcAAtAGMAbwBsAG8AcgA=")))
                                                    {
                                                        ((Converter.Att)tag.Styles[k]).valueNum = this.GetColorIndex(((Converter.Att)tag.Styles[k]).Value, colors);
                                                        cell.borderColor[0] = (int)((Converter.Att)tag.Styles[k]).valueNum;
                                                    }
                                                    else
                                                    {
                                                        if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                                                        {
                                                            ((Converter.Att)tag.Styles[k]).valueNum = this.GetColorIndex(((Converter.Att)tag.Styles[k]).Value, colors);
                                                            cell.borderColor[1] = (int)((Converter.Att)tag.Styles[k]).valueNum;
                                                        }
                                                        else
                                                        {
                                                            if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("YgBvAHIAZABlAHIALQBiAG8AdAB0AG8AbQAtAGMAbwBsAG8AcgA=")))
                                                            {
                                                                ((Converter.Att)tag.Styles[k]).valueNum = this.GetColorIndex(((Converter.Att)tag.Styles[k]).Value, colors);
                                                                cell.borderColor[2] = (int)((Converter.Att)tag.Styles[k]).valueNum;
                                                            }
                                                            else
                                                            {
                                                                if (this.eJUvUTnJ3(((Converter.Att)tag.Styles[k]).Name, o.an("")))
                                                                {
                                                                    ((Converter.Att)tag.Styles[k]).valueNum = this.GetColorIndex(((Converter.Att)tag.Styles[k]).Value, colors);
                                                                    cell.borderColor[3] = (int)((Converter.Att)tag.Styles[k]).valueNum;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when value is less than or equal to every element, and true for an empty
        /// list. For example, 5 against [7, 5] gives true, and 5 against [7, 4] gives false at the
        /// second element. Every element must be a boxed int for the cast.
        /// </summary>
        private bool IsNotGreaterThanAny(int value, ArrayList values)
        {
            for (int k = 0; k < values.Count; k++)
            {
                if (value > (int)values[k])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a rows-by-cols matrix with every entry 0; callers that index columns from 1 need
        /// cols to include that extra column.
        /// </summary>
        private int[,] CreateIntMatrix(int rows, int cols)
        {
            int[,] matrix = new int[rows, cols];
            return matrix;
        }
    }
}
