/*
 * Works out how much of a worksheet holds printable content and how that content maps onto a page.
 * FormatCellText turns a cell into the text it would print, and IsContainedInCell measures that
 * text with GDI+ to see whether it spills into empty cells to its right. The bound scans in
 * ComputePrintScale and FitRowsToPage use that spill to widen the last column, and pictures'
 * bottom-right cells can push the bounds further. ComputePrintScale derives a shrink factor of at
 * most 1 from the page minus margins. FitRowsToPage instead writes a page height and width sized
 * to the content, sharing state across calls through StartRow, StartColumn, the cached end bounds
 * and RowHeights.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;


using cyvera.Spreadsheet;
using cyvera.RtfWriter;
using PrivovanSoft.ExcelToPdf;

namespace ExcelPageLayout
{
    internal class PrintAreaCalculator
    {
        
        /// <summary>
        /// CachedEndColumn and CachedEndRow hold the exclusive end bounds from the first
        /// FitRowsToPage call that starts at row 0 and column 0; -1 means not yet computed.
        /// </summary>
        public int CachedEndColumn;
        /// <summary>
        /// StartColumn and StartRow are where FitRowsToPage begins scanning and measuring; the
        /// constructor leaves them at -1, and the cache is only filled once both are 0.
        /// </summary>
        public int StartColumn;
        public int CachedEndRow;
        public int StartRow;
        /// <summary>
        /// Collects one height per measured row from every FitRowsToPage call, in call order.
        /// </summary>
        public System.Collections.ArrayList RowHeights;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrintAreaCalculator()
        { 
            CachedEndColumn = -1;
            StartColumn = -1;
            CachedEndRow = -1;
            StartRow = -1;
            RowHeights = new System.Collections.ArrayList();
        } // constructor
        
        #region

        /// <summary>
        /// Empty, merged, wrapped or blank-text cells count as fitting. Otherwise the formatted
        /// text is measured, and if it is wider than its column, spanCount grows over the empty,
        /// unmerged cells to the right until their summed widths cover it. That branch always
        /// returns false, with spanCount as the number of columns the text reaches, the cell's own
        /// included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsContainedInCell(
            ExcelWorksheet sheet,
            int rowIndex,
            int columnIndex,
            ref int spanCount,
            float widthScale,
            float fontScale
            )
        {
            // Reset first so every early return reports a single column.
            spanCount = 1;
            
            if (sheet.Cells[rowIndex, columnIndex].Value == null)
                return true;

            if (sheet.Cells[rowIndex, columnIndex].MergedRange != null)
                return true;

            if (sheet.Cells[rowIndex, columnIndex].Style.WrapText)
                return true;

            if (sheet.Cells[rowIndex, columnIndex].Value.ToString() == "")
                return true;


            float textWidth = 0f;
            //calculate the length of cell value
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            // Italic takes precedence: a cell that is both italic and weight 700 is measured as
            // italic only, never bold-italic.
            if (sheet.Cells[rowIndex, columnIndex].Style.Font.Italic)
                fontStyle = System.Drawing.FontStyle.Italic;
            else if (sheet.Cells[rowIndex, columnIndex].Style.Font.Weight == 700)
                fontStyle = System.Drawing.FontStyle.Bold;

            // The stored size is divided by 20 before fontScale is applied; a size of 220 with
            // fontScale 1 gives an 11-point GDI+ font.
            float fontSize444 = sheet.Cells[rowIndex, columnIndex].Style.Font.Size / 20f * fontScale;
            string fontName = sheet.Cells[rowIndex, columnIndex].Style.Font.Name;
            System.Drawing.Font font;
            // If the named font can't be created, Arial is tried, then Courier; a failure on
            // Courier still propagates.
            try
            {
                font = new System.Drawing.Font(fontName, fontSize444, fontStyle);
            }
            catch
            {
                try
                {
                    font = new System.Drawing.Font("Arial", fontSize444, fontStyle);
                }
                catch
                {
                    font = new System.Drawing.Font("Courier", fontSize444, fontStyle);
                }

            }

            // The 1x1 bitmap only provides a Graphics to measure with; nothing is drawn on it.
            Bitmap bitmap4 = new Bitmap(1, 1);
            System.Drawing.Graphics graphics4 = System.Drawing.Graphics.FromImage(bitmap4);
            graphics4.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            System.Drawing.StringFormat format444 = new System.Drawing.StringFormat();


            string value455 = FormatCellText(sheet, rowIndex, columnIndex);


            // A single range covering the whole string makes regions[0] the bounding box of all
            // the text.
            format444.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, value455.Length) });
            System.Drawing.Region[] regions444 = graphics4.MeasureCharacterRanges(value455, font,
            new System.Drawing.Rectangle(0, 0, 1000, 1000), format444);


            System.Drawing.RectangleF bounds444 = regions444[0].GetBounds(graphics4);

            textWidth = bounds444.Width + 0f;
            foreach (System.Drawing.Region region444 in regions444)
                region444.Dispose();
            format444.Dispose();
            graphics4.Dispose();
            bitmap4.Dispose();
            font.Dispose();
            // Scaled by 33.75 and widthScale so it can be compared with the column width, which
            // also carries widthScale.
            textWidth = textWidth * 33.75f * widthScale; 


            double availableWidth = sheet.Columns[columnIndex].Width * widthScale;
            if (textWidth < availableWidth)
                return true;

            // Example with widthScale 1: text width 25, own column 10, next two columns 10 each
            // and empty. The first pass adds a column, giving 20 and spanCount 2. The second gives
            // 30 and spanCount 3. The third pass finds 25 < 30 and returns false with spanCount 3.
            spanCount = 1;
            // The scan stops before column 255; reaching it returns false with spanCount at its
            // last value.
            while (columnIndex + spanCount < 255)
            {
                // A value or merge in the next cell stops the spill, and spanCount then counts
                // only the columns already covered.
                if (sheet.Cells[rowIndex, columnIndex + spanCount].Value != null)
                    return false;

                if (sheet.Cells[rowIndex, columnIndex + spanCount].MergedRange != null)
                    return false;


                // Never true on the first pass, since the early return above already handled text
                // that fits. It ends the loop once the added columns cover the text.
                if (textWidth < availableWidth)
                    return false;



                availableWidth += sheet.Columns[columnIndex + spanCount].Width * widthScale;
                spanCount++;
            }
            return false;
     
        }

        /// <summary>
        /// Alignment depends only on the runtime type of the value: strings go left, and Double,
        /// Int32 and DateTime go right. Anything else gives None, and so do null or the
        /// empty-string check. The number format and cell style are not consulted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Align GetCellAlignment(ExcelCell cell)
        {
            if (cell.Value == null)
                return Align.None;

            if (cell.Value == "")
                return Align.None;

            // ALIGNMENT:
            System.TypeCode typeCode = System.Type.GetTypeCode(cell.Value.GetType());
            switch (typeCode)
            {
                case System.TypeCode.String:
                    return Align.Left;

                case System.TypeCode.Double:
                    return Align.Right;

                case System.TypeCode.Int32:
                    return Align.Right;

                case System.TypeCode.DateTime:
                    return Align.Right;

                default:
                    return Align.None;
                   
            }

        }
        
        /// <summary>
        /// IsContainedInCell uses this text to measure width. Int32 and Double values are formatted
        /// with the cell's NumberFormat, after padding and alignment tokens are stripped, in the
        /// invariant culture; other types use their own ToString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FormatCellText(ExcelWorksheet sheet, int rowIndex, int cellIndex)
        {
            string currencySymbolTag = string.Empty;

            if (sheet.Cells[rowIndex, cellIndex].Value == null)
            {
                // An empty cell that wraps returns the fixed text "111", otherwise null.
                // IsContainedInCell never gets here because it returns early on null values.
                if (sheet.Cells[rowIndex, cellIndex].Style.WrapText == true)
                    return "111";

                return null;
            }


            if (sheet.Cells[rowIndex, cellIndex].Value == "")
            {
                // Same rule for an empty string, except a non-wrapping cell gives "" rather than
                // null.
                if (sheet.Cells[rowIndex, cellIndex].Style.WrapText == true)
                    return "111";

                return "";
            }


            System.TypeCode typeCode = System.TypeCode.Empty;

            typeCode = System.Type.GetTypeCode(sheet.Cells[rowIndex, cellIndex].Value.GetType());

            currencySymbolTag = sheet.Cells[rowIndex, cellIndex].Style.NumberFormat;

            
            
            switch (typeCode)
            {
                case System.TypeCode.Int32:
                    {
                        // Text format "@" yields the literal "0" whatever the integer is.
                        if (currencySymbolTag == "@")
                        {
                            return "0";
                        }

                        if (currencySymbolTag == "General")
                        {
                            return ((int)sheet.Cells[rowIndex, cellIndex].Value).ToString();
                        }


                        if (sheet.Cells[rowIndex, cellIndex].Style.NumberFormat != null)
                        {
                            // The replacements run in this order. For example, "_(* #,##0_)" loses
                            // "_(*" and then "_)", leaving " #,##0", so 1234 formats as " 1,234".
                            currencySymbolTag = currencySymbolTag.Replace("_-* ", "");
                            currencySymbolTag = currencySymbolTag.Replace("_-", "");
                            currencySymbolTag = currencySymbolTag.Replace(" ?/?", "");
                            currencySymbolTag = currencySymbolTag.Replace("_([$", "");
                            currencySymbolTag = currencySymbolTag.Replace("]\\ *", "");
                            currencySymbolTag = currencySymbolTag.Replace("_(*", "");
                            currencySymbolTag = currencySymbolTag.Replace("_(", "");
                            currencySymbolTag = currencySymbolTag.Replace("_)", "");

                        }

           
                        // CultureInfo("") is the invariant culture, so separators don't follow the
                        // machine's settings. A null NumberFormat passes a null format, which .NET
                        // treats as general formatting.
                        return ((int)sheet.Cells[rowIndex, cellIndex].Value).ToString(currencySymbolTag, new System.Globalization.CultureInfo(""));

                    }
                   

                // Decimal ignores NumberFormat and formats with the current culture.
                case System.TypeCode.Decimal:
                    return sheet.Cells[rowIndex, cellIndex].Value.ToString();


                case System.TypeCode.Double:
                    {

                        // Unlike the Int32 branch, there is no special case for "@" here.
                        if (currencySymbolTag == "General")
                        {
                            return ((double)sheet.Cells[rowIndex, cellIndex].Value).ToString();
                           
                        }


                        // Same token stripping as the Int32 branch.
                        if (currencySymbolTag != null)
                        {//_* #,##0.00_-;\-_* #,##0.00_-;_* "-"??_-;_-@_-
                            currencySymbolTag = currencySymbolTag.Replace("_-* ", "");
                            currencySymbolTag = currencySymbolTag.Replace("_-", "");
                            currencySymbolTag = currencySymbolTag.Replace(" ?/?", "");
                            currencySymbolTag = currencySymbolTag.Replace("_([$", "");
                            currencySymbolTag = currencySymbolTag.Replace("]\\ *", "");
                            currencySymbolTag = currencySymbolTag.Replace("_(*", "");
                            currencySymbolTag = currencySymbolTag.Replace("_(", "");
                            currencySymbolTag = currencySymbolTag.Replace("_)", "");

                        }

              
                        double numericValue = (double)sheet.Cells[rowIndex, cellIndex].Value;
                        return numericValue.ToString(currencySymbolTag, new System.Globalization.CultureInfo(""));

                    }


                // DateTime ignores NumberFormat and uses the current culture's default pattern.
                case System.TypeCode.DateTime:
                    return ((System.DateTime)sheet.Cells[rowIndex, cellIndex].Value).ToString();


                case System.TypeCode.String:
                    return sheet.Cells[rowIndex, cellIndex].Value.ToString();

                default:
                    return sheet.Cells[rowIndex, cellIndex].Value.ToString();

            }

        }



        /// <summary>
        /// Finds the used area from row 0 and column 0 and returns through scale the factor that
        /// shrinks it onto the page inside the margins. lastRow and lastColumn receive the end
        /// bounds used for the sums. The method always returns true and leaves the StartRow,
        /// StartColumn and cache fields untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ComputePrintScale(
            ExcelWorksheet sheet,
            ref int lastRow,
            ref int lastColumn,
            ref float scale,
            float heightScale,
            float widthScale,
            float fontScale,
            CPageStyle pageStyle)
        {
            ////// let's consider the size of chart
            int pictureRow = -1;
            int pictureColumn = -1;
            // Each picture's bottom-right cell can push the end row and column outward, so images
            // past the last value are included.
            foreach (cyvera.Spreadsheet.ExcelPicture pic4 in sheet.Pictures)
            {
                // Unlike FitRowsToPage, no + 1 is added here.
                if (pictureRow < pic4.BottomRightCell.Row.Cells.FirstRowIndex)
                    pictureRow = pic4.BottomRightCell.Row.Cells.FirstRowIndex;
                if (pictureColumn < pic4.BottomRightCell.Column.Cells.FirstColumnIndex)
                    pictureColumn = pic4.BottomRightCell.Column.Cells.FirstColumnIndex;
            }




            // endRow starts at Rows.Count and the scan below never changes it; only pictures can
            // raise it.
            int rowCount = sheet.Rows.Count;
            int columnCount = sheet.CalculateMaxUsedColumns();
            int column = columnCount;
            int endColumn = columnCount;
            int endRow = rowCount;

            int row;
            // Each row is scanned from the right, and only its rightmost cell with a value is
            // considered; a merged cell met first ends that row. endColumn only grows when
            // overflow text reaches past it. For example, columnCount 5 and text in column 4 with
            // spanCount 3 set endColumn to 7.
            for (row = rowCount; row >= 0; row--)
            {
                for (column = columnCount; column >= 0; column--)
                {
                    int spanCount = 0;
                    // if it is not overlaped cell...
                    if (sheet.Cells[row, column].MergedRange != null)
                        break;
                    if (sheet.Cells[row, column].Value != null)
                    {
                        // Because || short-circuits, IsContainedInCell only runs for non-wrapping
                        // cells, and its spanCount only matters when it returns false.
                        if (sheet.Cells[row, column].Style.WrapText ||
                           IsContainedInCell(sheet, row, column, ref spanCount, widthScale, fontScale) ||
                            endColumn >= column + spanCount)
                            break;
                        else
                            endColumn = column + spanCount;
                        break;
                    }
                }

            }



            if (endRow < pictureRow)
                endRow = pictureRow;
            if (endColumn < pictureColumn)
                endColumn = pictureColumn;



            lastRow = endRow;
            lastColumn = endColumn;

            float totalHeight = 0;
            float totalWidth = 0;

            // Sums the heights of rows before lastRow and the widths of columns before lastColumn.
            // heightScale and widthScale are applied once, below.
            for (int i = 0; i < lastRow; i++) totalHeight += sheet.Rows[i].Height; for (int j = 0; j < lastColumn; j++) totalWidth += sheet.Columns[j].Width;

            // Fixed factors are applied before comparing with the page; a height total of 40 with
            // heightScale 1 becomes 40 * 15 * 23 = 13800.
            totalHeight = totalHeight * heightScale * 15 * 23;
            totalWidth = totalWidth * widthScale * (float)1.680444 * (float)1.32;
           

            // page size.
            float pageHeight = 0f;
            float pageWidth = 0f;

            // The page extent is the page size minus both margins, then multiplied by 20.
            pageHeight = pageStyle.PageSize.ulTxbOYx0B;
            pageWidth = pageStyle.PageSize.M2JxAGU3Uy;
            
            pageHeight -= pageStyle.PageMarginTop.IF3xNE3NLw;
            pageHeight -= pageStyle.PageMarginBottom.IF3xNE3NLw;
            pageWidth -= pageStyle.PageMarginLeft.IF3xNE3NLw;
            pageWidth -= pageStyle.PageMarginRight.IF3xNE3NLw;

            pageHeight *= 20;
            pageWidth *= 20;


            // This is float division: with lastRow 0 the height total is 0 and heightRatio becomes
            // positive infinity for a positive page height, so the width alone decides.
            float heightRatio = pageHeight / totalHeight;
            float widthRatio = pageWidth / totalWidth;


            // The smaller ratio wins so both dimensions fit: 0.7 and 0.9 give 0.7. Content smaller
            // than the page gives ratios above 1, which are capped to 1 so it is never enlarged.
            if (heightRatio < widthRatio)
                scale = heightRatio;
            else
                scale = widthRatio;

            if (scale > 1)
                scale = 1;

            return true;


        }



        /// <summary>
        /// Sizes the page to the content instead of shrinking it. It finds the end bounds from
        /// StartRow and StartColumn, appends row heights to RowHeights, writes height and width
        /// onto pageSize and sets scale to 1. The bounds come from its own scan only on the first
        /// call from the origin with an empty cache. The method always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool FitRowsToPage(
            ExcelWorksheet sheet,
            ref int lastRow,
            ref int lastColumn,
            ref float scale,
            CPageStyle.CPageSize pageSize,
            float heightScale,
            float widthScale,
            float fontScale,
            CPageStyle pageStyle)
        {
            ////// let's consider the size of chart
            int pictureRow = -1;
            int pictureColumn = -1;
            foreach (cyvera.Spreadsheet.ExcelPicture pic4 in sheet.Pictures)
            {
                // The + 1 turns picture cells into exclusive ends, like the loop limits below.
                if (pictureRow < pic4.BottomRightCell.Row.Cells.FirstRowIndex + 1)
                    pictureRow = pic4.BottomRightCell.Row.Cells.FirstRowIndex + 1;
                if (pictureColumn < pic4.BottomRightCell.Column.Cells.FirstColumnIndex + 1)
                    pictureColumn = pic4.BottomRightCell.Column.Cells.FirstColumnIndex + 1;
            }




            int rowCount = sheet.Rows.Count;
            int columnCount = sheet.CalculateMaxUsedColumns();
            int column = columnCount;
            int endColumn = columnCount;
            int endRow = rowCount;

            int row;
            // Same rightmost-value scan as ComputePrintScale, but bounded below by StartRow and
            // StartColumn.
            for (row = rowCount; row >= StartRow; row--)
            {
                for (column = columnCount; column >= StartColumn; column--)
                {
                    int spanCount = 0;
                    // if it is not overlaped cell...
                    if (sheet.Cells[row, column].MergedRange != null)
                        break;
 
                    if (sheet.Cells[row, column].Value != null)
                    {
                        if (sheet.Cells[row, column].Style.WrapText ||
                           IsContainedInCell(sheet, row, column, ref spanCount, widthScale, fontScale) ||
                            endColumn >= column + spanCount)
                            break;
                        else
                            endColumn = column + spanCount;
                        break;
                    }
                }

            }


            if (endRow < pictureRow)
                endRow = pictureRow;
            if (endColumn < pictureColumn)
                endColumn = pictureColumn;




            // Walks up from endRow to the first row with any value, merge or border in the scanned
            // columns. If that is a lower row, row becomes one past it: endRow 10, rows 10 to 6
            // blank and a border in row 5 give 6. If endRow itself is used, row stays endRow. With
            // no such row the loop ends at StartRow - 1.
            row = endRow;
            for (; row >= StartRow; row--)
            {
                for (column = endColumn; column >= StartColumn; column--)
                {

                    if (sheet.Cells[row, column].Value != null || sheet.Cells[row, column].MergedRange != null ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.Top].LineStyle != LineStyle.None ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.Left].LineStyle != LineStyle.None ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.Bottom].LineStyle != LineStyle.None ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.Right].LineStyle != LineStyle.None ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.DiagonalDown].LineStyle != LineStyle.None ||
                        sheet.Cells[row, column].Style.Borders[IndividualBorder.DiagonalUp].LineStyle != LineStyle.None)
                    {
                        break;
                    }
                }

                // column only stays at or above StartColumn when the inner loop broke on a
                // non-blank cell.
                if (column >= StartColumn)
                {
                    if (row == endRow)
                        break;
                    row++;
                    break;
                }

            }


            // Only the first call from the origin fills the cache. Every other call takes
            // CachedEndRow and CachedEndColumn, so its own scan results above are discarded.
            if (StartRow == 0 && CachedEndRow == -1 && StartColumn == 0 && CachedEndColumn == -1)
            {
                lastRow = row;
                lastColumn = endColumn;

                CachedEndRow = lastRow;
                CachedEndColumn = lastColumn;
            }
            else
            {
                lastRow = CachedEndRow;
                lastColumn = CachedEndColumn;
            }


            int firstHeightIndex = RowHeights.Count;
            // A row's height is the largest of its row height and the raw font sizes of its cells
            // up to lastColumn - 1; the size is not divided by 20 here. Cells in merged ranges
            // spanning several rows are skipped. When lastColumn <= StartColumn the inner loop
            // doesn't run, so the height is 0.
            for (int i = StartRow; i < lastRow; i++)
            {
                float height = 0;
                for (int j = StartColumn; j < lastColumn; j++)
                {

                    if (height < sheet.Rows[i].Height)
                        height = sheet.Rows[i].Height;

                    if (!(sheet.Cells[i, j].MergedRange != null && sheet.Cells[i, j].MergedRange.Merged == true && sheet.Cells[i, j].MergedRange.FirstRowIndex != sheet.Cells[i, j].MergedRange.LastRowIndex))
                    {
                        if (height < sheet.Cells[i, j].Style.Font.Size)
                            height = sheet.Cells[i, j].Style.Font.Size;
                    }
                }

                // RowHeights is appended to and never cleared here, so a second call adds rows
                // after the first; the totals below index from where this call's rows begin.
                RowHeights.Add(height);

            }



            float totalHeight = 0;
            float totalWidth = 0;

            // This call's entries start at firstHeightIndex, one per row from StartRow, so row i is
            // at index firstHeightIndex + i - StartRow.
            for (int i = StartRow; i < lastRow; i++) totalHeight += (float)RowHeights[firstHeightIndex + i - StartRow] * heightScale;
            for (int j = StartColumn; j < lastColumn; j++) totalWidth += sheet.Columns[j].Width * widthScale;


            // Content of fewer than two rows has its height total multiplied by 1.7.
            float heightFactor = 1;
            if (lastRow - StartRow < 2)
                heightFactor = (float)1.7;

            // Example with heights 300 and 255, heightScale 1 and top and bottom margin values of
            // 720 each: (555 + 1440) * 1.15 = 2294.25. The width is the scaled column total plus
            // the left and right margins, with no extra factor.
            pageSize.ulTxbOYx0B = (float)(totalHeight * heightFactor + pageStyle.PageMarginTop.IF3xNE3NLw + pageStyle.PageMarginBottom.IF3xNE3NLw) * (float)1.15;
            pageSize.M2JxAGU3Uy = (float)totalWidth + pageStyle.PageMarginLeft.IF3xNE3NLw + pageStyle.PageMarginRight.IF3xNE3NLw;
            // scale is fixed at 1 because the page itself was sized to fit the content.
            scale = 1;

            return true;


        }



        #endregion

    }
}
