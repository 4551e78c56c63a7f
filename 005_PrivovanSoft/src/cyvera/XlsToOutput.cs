/*
 * Converts spreadsheet bytes into RTF, into PDF by way of RTF, or into HTML, using the settings
 * held in the ExcelToPdf object s. The GetResult overloads read the input from a file or take it
 * as bytes, choose a converter from s.OutputFormat, and write the result to a file or hand back
 * bytes. They return 0 for success, 1 for a read failure, 2 for a write failure and 3 for a
 * conversion failure. Xls2ToRtf builds one RtfDocument with a section and a table for each
 * selected worksheet, and ConvertRtfToPdf turns those RTF bytes into PDF. File errors are stored
 * in ex instead of being thrown, and XLSX input is passed to an XlsXToOutput built from the same
 * settings.
 */
namespace cyvera
{
    using PrivovanSoft;
    using cyvera.Core;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Every public entry point reports its outcome as an int status code rather than throwing for
    /// file errors. Exceptions raised while opening or walking a workbook are not caught here,
    /// except in GetSheetCount, so they reach the caller.
    /// </summary>
    public class XlsToOutput
    {
        /// <summary>
        /// Holds the exception caught by the most recent failing the_Read, the_Write or write call.
        /// It is only ever assigned inside those catch blocks and is never reset, so after a later
        /// successful call it still holds the older exception.
        /// </summary>
        internal Exception ex = null;
        /// <summary>
        /// Shared settings object that supplies the output format, password, serial, sheet
        /// selection and page style. Xls2ToRtf also writes back into
        /// s.PageStyle.PageOrientation.Orientation, so that change outlives the call.
        /// </summary>
        internal PrivovanSoft.ExcelToPdf s = null;
        /// <summary>
        /// Helper for XLSX input, built from the same settings object. XlsXToRtf and, through it,
        /// XlsXToPdf forward their work here.
        /// </summary>
        private XlsXToOutput the_XlsXToOutput;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XlsToOutput(PrivovanSoft.ExcelToPdf S)
        {
            // Both this object and the XLSX helper keep a reference to the same settings instance,
            // so a change made through either one is seen by both.
            this.s = S;
            this.the_XlsXToOutput = new XlsXToOutput(S);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetResult(string inputFile, string outputFile)
        {
            byte[] outbytes = null;
            byte[] inbytes = null;
            if (the_Read(inputFile, ref inbytes) != 0)
            {
                return 1;
            }
            // Any nonzero code from the byte-level conversion is reported as 3, so the caller
            // cannot tell which conversion step failed.
            int hr = this.GetResult(inbytes, ref outbytes);
            if (hr != 0)
            {
                return 3;
            }
            // the_Write returns 1 for a null array and 2 for an exception, and both come out here
            // as 2. For example, if no worksheet produced a document, Xls2ToRtf returns 0 and
            // leaves outbytes null, so the write step fails and this method returns 2.
            if (the_Write(outputFile, outbytes) != 0)
            {
                return 2;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetResult(byte[] inputByte, string outputFile)
        {
            byte[] outbytes = null;
            int hr = this.GetResult(inputByte, ref outbytes);
            if (hr != 0)
            {
                return 3;
            }
            if (the_Write(outputFile, outbytes) != 0)
            {
                return 2;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetResult(string inputFile, ref byte[] outputByte)
        {
            byte[] inbytes = null;
            if (the_Read(inputFile, ref inbytes) != 0)
            {
                return 1;
            }
            int hr = this.GetResult(inbytes, ref outputByte);
            if (hr != 0)
            {
                return 3;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetResult(byte[] inputByte, ref byte[] outputByte)
        {
            int hr = -1;
            if (this.s.OutputFormat == PrivovanSoft.ExcelToPdf.eOutputFormat.Pdf)
            {
                hr = this.XlsToPdf(inputByte, ref outputByte);
            }
            if (this.s.OutputFormat == PrivovanSoft.ExcelToPdf.eOutputFormat.Word)
            {
                hr = this.Xls2ToRtf(inputByte, ref outputByte);
            }
            if (this.s.OutputFormat == PrivovanSoft.ExcelToPdf.eOutputFormat.Rtf)
            {
                hr = this.Xls2ToRtf(inputByte, ref outputByte);
            }
            if (hr != 0)
            {
                return 3;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int XlsToPdf(byte[] xlsByte, ref byte[] outputByte)
        {
            byte[] bytes = null;
            // A failed RTF step or a null result stops the conversion.
            int hr = this.Xls2ToRtf(xlsByte, ref bytes);
            if ((hr != 0) || (bytes == null))
            {
                return 3;
            }
            // The final code comes from ConvertRtfToPdf, which returns 0 whenever the converter
            // call returns without throwing.
            return this.ConvertRtfToPdf(bytes, ref outputByte);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int ConvertRtfToPdf(byte[] rtfBytes, ref byte[] pdfBytes)
        {
            PdfMetamorphosis pdfMetamorphosis = new PdfMetamorphosis();
            pdfMetamorphosis.UnicodeOptions.FontsDirectory = this.s.UnicodeOptions.FontsDirectory;
            pdfMetamorphosis.UnicodeOptions.DetectFontsDirectory = (PdfMetamorphosis.CUnicodeOptions.eUnicodeDetectFontsDirectory)this.s.UnicodeOptions.DetectFontsDirectory;
            pdfMetamorphosis.Serial = this.s.Serial;
            pdfBytes = pdfMetamorphosis.RtfToPdfConvertByte(rtfBytes);
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int XlsToHtml(byte[] xlsByte, ref string outputStr)
        {
            IWorkbook workbook;
            cyvera.Core.Worksheet worksheet;
            IRange range;
            CharClass charClass = new CharClass();
            CharClass charClass2 = new CharClass();
            Hashtable hashtable = new Hashtable();
            int[] numArray = new int[3];
            MemoryStream stream = new MemoryStream(xlsByte);
            // The workbook is opened with s.Password, and any exception from opening it propagates
            // to the caller.
            workbook = Factory.OpenWorkbook(stream, this.s.Password);
            charClass.Add("<html><head>\n");
            charClass.Add("<STYLE TYPE=\"text/css\">\n");
            charClass.Add("<!--");
            double num = 0.0;
            float num2 = 1f;
            int num3 = 1;
            // Worksheets are indexed from 1 up to and including Count.
            while (num3 <= workbook.Worksheets.Count)
            {
                // The table width sum starts again for each sheet, so each table's width attribute
                // covers only its own columns.
                num = 0.0;
                worksheet = (cyvera.Core.Worksheet)workbook.Worksheets[num3];
                range = worksheet.UsedRange;
                int row = range.Rows.Count;
                int column = range.Columns.Count;
                // Column widths are read from the first row of the used range. Each width becomes
                // ColumnWidth*7.1*num2+6.12; for example, width 8.43 gives 59.853+6.12=65.973,
                // which rounds to 66. num2 stays 1 throughout this method.
                for (int i = 1; i <= column; i++)
                {
                    num += Math.Round(range[1, i].ColumnWidth * 7.1 * num2 + 6.12);
                }
                // The fixed table layout, together with the col elements below, keeps the HTML
                // column widths equal to the computed pixel widths.
                charClass2.Add(string.Format("\n\n<table border=0 cellpadding=1 cellspacing=0 width={0} style='border-collapse:collapse;table-layout:fixed'>\n", Convert.ToInt32(num)));
                for (int j = 1; j <= column; j++)
                {
                    IRange range2 = range[1, j];
                    charClass2.Add(string.Format("<col width={0}>\n", Convert.ToInt32(range2.ColumnWidth * 7.1 * num2 + 6.12)));
                }
                // Rows and columns are indexed from 1 within the used range, so cell (1,1) is the
                // range's top-left cell, not necessarily A1.
                for (int k = 1; k <= row; k++)
                {
                    charClass2.Add("<tr>\n");
                    for (int m = 1; m <= column; m++)
                    {
                        object obj2 = null;
                        IRange cell = range[k, m];
                        string str = string.Empty;
                        bool isMergedDown = false;
                        // GetXfIndex takes zero-based coordinates, while IRange.Row and Column are
                        // 1-based, hence the subtraction.
                        numArray[0] = worksheet.GetXfIndex(cell.Row - 1, cell.Column - 1);
                        numArray[1] = -1;
                        numArray[2] = -1;
                        // A height is added only to the first cell of a row, and only when that
                        // row has a custom height. RowHeight in points times 1.333 gives the pixel
                        // height; for example, 15pt gives 19.995, which converts to 20.
                        if ((m == 1) && worksheet.GetRowsBlock().Rows.HasCustomHeight(cell.Row - 1))
                        {
                            str = string.Format(" height={0} style='height:{1}pt' \n", Convert.ToInt32(cell.RowHeight * 1.333), Format_wDouble(cell.RowHeight));
                        }
                        IRange item = cell;
                        // In a merged area only the top-left cell is emitted, carrying colspan and
                        // rowspan. Every other cell of the area sets isMergedDown and produces no
                        // td, which keeps the HTML grid aligned with the spans.
                        if (cell.MergeCells)
                        {
                            item = cell.MergeArea;
                            if ((cell.Row == item.Row) && (cell.Column == item.Column))
                            {
                                if (item.Columns.Count > 1)
                                {
                                    str = string.Format("{0} colspan={1} ", str, item.Columns.Count);
                                }
                                if (item.Rows.Count > 1)
                                {
                                    str = string.Format("{0} rowspan={1} ", str, item.Rows.Count);
                                }
                                // These convert the last column and last row of the merge to
                                // zero-based indexes. For merge B2:D3, Column=2 and
                                // Columns.Count=3 give 2+3-2=3, the zero-based index of column D;
                                // Row=2 and Rows.Count=2 give 2+2-2=2, the zero-based index of row
                                // 3.
                                numArray[1] = worksheet.GetXfIndex(item.Row - 1, (item.Column + item.Columns.Count) - 2);
                                numArray[2] = worksheet.GetXfIndex((item.Row + item.Rows.Count) - 2, item.Column - 1);
                            }
                            else
                            {
                                isMergedDown = true;
                            }
                        }
                        // The style key is the cell's format index. When a merge's edge cells use
                        // different formats, the key gains "r{right}b{bottom}", for example
                        // "15r17b15". When all three formats match, the edge indexes are reset to
                        // -1, so GetCellStyle takes every border from one format and the key stays
                        // short.
                        string str4 = numArray[0].ToString();
                        if (numArray[1] >= 0)
                        {
                            if ((numArray[0] != numArray[1]) || (numArray[0] != numArray[2]))
                            {
                                str4 = str4 + string.Format("r{0}b{1}", numArray[1], numArray[2]);
                            }
                            else
                            {
                                numArray[1] = -1;
                                numArray[2] = -1;
                            }
                        }
                        // Only cells not covered by a merge write output or register a style.
                        if (!isMergedDown)
                        {
                            obj2 = cell.Value;
                            // General alignment is resolved from the value's type: strings and
                            // chars align left, and everything else, including empty cells, aligns
                            // right.
                            if (cell.HorizontalAlignment == XlHAlign.xlHAlignGeneral)
                            {
                                str = str + " align=" + this.Align_ActualToOptimal(obj2) + " ";
                            }
                            // A CSS rule td.f<key> is generated the first time its key appears,
                            // and later cells with the same key only refer to that class.
                            if (!hashtable.ContainsKey(str4))
                            {
                                charClass.Add(this.GetCellStyle(worksheet, str4, numArray[0], numArray[1], numArray[2], item));
                                hashtable[str4] = true;
                            }
                            // FormatValue applies the cell's number format so that the HTML shows
                            // the displayed text rather than the raw value.
                            string text = cyvera.Core.Formater.FormatValue(obj2, cell.NumberFormat, true);
                            charClass2.Add(" <td");
                            // Empty cells get a textnotexist attribute, which marks them apart
                            // from cells whose formatted text is empty.
                            if (obj2 == null)
                            {
                                charClass2.Add(" textnotexist=\"true\"");
                            }
                            if (!isMergedDown)
                            {
                                charClass2.Add(" width=");
                                charClass2.Add(Convert.ToInt32(cell.ColumnWidth * 7.1 * num2 + 6.12).ToString());
                            }
                            charClass2.Add(str);
                            charClass2.Add(" class=f");
                            charClass2.Add(str4);
                            charClass2.Add(">");
                            // The formatted text is HTML-encoded, so characters such as < and & in
                            // cell values cannot break the markup.
                            charClass2.Add(WebUtility.HtmlEncode(text));
                            charClass2.Add("</td>\n");
                        }
                    }
                    charClass2.Add("</tr>\n\n");
                }
                charClass2.Add("</table>\n");
                // A page break follows every sheet except the last.
                if (num3 != workbook.Worksheets.Count)
                {
                    charClass2.Add("<p style=\"page-break-after: always\"></p> \n");
                }
                num3++;
            }
            charClass2.Add("</body></html>\n");
            charClass.Add("-->");
            charClass.Add("</STYLE>");
            charClass.Add("</head><body>");
            // The stylesheet buffer is closed only after every sheet has been processed, because
            // rules are added while the rows are walked; it is then placed before the body. The
            // method returns 0 whenever it completes.
            outputStr = charClass.CharToString() + charClass2.CharToString();
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Xls2ToRtf(byte[] xlsByte, ref byte[] outBytes)
        {
            MemoryStream stream;
            stream = new MemoryStream(xlsByte);
            try
            {
                IWorkbook workbook = Factory.OpenWorkbook(stream, this.s.Password);
                // Failure to open shows up as a null workbook, which is reported as 3.
                if (workbook == null)
                {
                    return 3;
                }
                // A nonempty text limits the output: the sheet loop stops at the second selected
                // sheet, and the document is rendered with render(true). PDF output clears the
                // text without the serial check.
                string text = "Converted by Trial version";
                if (this.s.OutputFormat == PrivovanSoft.ExcelToPdf.eOutputFormat.Pdf)
                {
                    text = "";
                }
                else
                {
                    // The serial check combines the first eleven characters of the serial
                    // arithmetically, using integer division, and compares the result with a fixed
                    // value; only a match clears the text. A serial shorter than eleven characters
                    // or a zero divisor throws, the empty catch swallows it, and the text stays
                    // set.
                    try
                    {
                        string serial = this.s.Serial;
                        if ((serial[0] * 7 + serial[10] * 13 / (serial[1] * 11 + 1) + serial[2] * 95 + serial[5] * 88 + serial[4] * 84 + serial[3] * 69 + serial[6] * 44 + serial[9] * 87 + serial[7] * 21 + serial[8] * 87) / (serial[0] * 85 - serial[1] * 89 + serial[2] * 45 - serial[3] * 85 - serial[4] * 56 + serial[5] * 129 - serial[6] * 75 + serial[7] * 94 - serial[8] * 88 + serial[9] * 110 - serial[10] * 78) == 2118)
                        {
                            text = "";
                        }
                    }
                    catch
                    {
                    }
                }
                // positive is the page scale, num the column-width factor, num2 the row and
                // picture factor, and num3 the font-size factor. All four are reset at the start
                // of each sheet.
                float positive = 1f;
                double num = 5.5;
                double num2 = 1.0;
                double num3 = 1.0;
                // convert carries the print-area bounds of the current sheet in its RowStart,
                // RowEnd, ColumnStart and ColumnEnd fields, which are overwritten for each sheet.
                XLSConvert convert = new XLSConvert(this.s);
                SupportMethods methods = new SupportMethods();
                // num4 is the 1-based position of every worksheet, counted whether or not it is
                // written, and num5 counts only the selected ones.
                int num4 = 0;
                int num5 = 0;
                cyvera.RtfWriter.RtfDocument document = null;
                foreach (cyvera.Core.Worksheet worksheet in workbook.Worksheets)
                {
                    num4++;
                    // Sheet selection is by position, matched against s.Sheets.SheetList.
                    if (methods.NeedWriteSheet(num4, this.s.Sheets.SheetList))
                    {
                        num5++;
                        // When text is set, the loop stops as soon as a second selected sheet is
                        // reached, so only the first selected sheet is written.
                        if ((text != "") && (num5 == 2))
                        {
                            break;
                        }
                        // The out parameters are passed in the order ColumnEnd, ColumnStart,
                        // RowEnd, RowStart. The table below is sized from these bounds, not from
                        // the used range.
                        methods.GetPrintArea(this.s, num4, out convert.ColumnEnd, out convert.ColumnStart, out convert.RowEnd, out convert.RowStart);
                        int num6 = 0;
                        int num7 = 0;
                        int num8 = 0;
                        int num9 = 0;
                        // num9 and num8 are passed by reference to CalculatePageSize and are later
                        // tested for zero to decide whether the sheet is skipped.
                        worksheet.GetUsedBounds(out num7, out num6, out num9, out num8);
                        IRange range = worksheet.UsedRange;
                        positive = 1f;
                        num = 5.5;
                        num2 = 1.0;
                        num3 = 1.0;
                        PrivovanSoft.ExcelToPdf.CPageStyle.CPageSize pageSize = new PrivovanSoft.ExcelToPdf.CPageStyle.CPageSize();
                        // CalculatePageSize fills pageSize from the sheet and the page style, and
                        // it can change num9, num8 and positive through their references.
                        convert.CalculatePageSize(worksheet, ref num9, ref num8, ref positive, pageSize, num2, num, num3, this.s.PageStyle);
                        cyvera.RtfWriter.PaperOrientation portrait = cyvera.RtfWriter.PaperOrientation.Portrait;
                        // When either configured page dimension is -1, the orientation is forced
                        // to automatic and stored back into the shared settings. Later sheets and
                        // later calls therefore also see automatic orientation.
                        if ((this.s.PageStyle.PageSize.Height == -1f) || (this.s.PageStyle.PageSize.Width == -1f))
                        {
                            this.s.PageStyle.PageOrientation.Orientation = 0;
                        }
                        // Orientation 0 follows the computed page shape, so a page wider than tall
                        // becomes landscape; 1 means portrait, -1 means landscape, and any other
                        // value falls back to portrait.
                        switch (this.s.PageStyle.PageOrientation.Orientation)
                        {
                            case 0:
                            {
                                if (pageSize.Width > pageSize.Height)
                                {
                                    portrait = cyvera.RtfWriter.PaperOrientation.Landscape;
                                }
                                else
                                {
                                    portrait = cyvera.RtfWriter.PaperOrientation.Portrait;
                                }
                                break;
                            }
                            case 1:
                            {
                                portrait = cyvera.RtfWriter.PaperOrientation.Portrait;
                                break;
                            }
                            case -1:
                            {
                                portrait = cyvera.RtfWriter.PaperOrientation.Landscape;
                                break;
                            }
                            default:
                            {
                                portrait = cyvera.RtfWriter.PaperOrientation.Portrait;
                                break;
                            }
                        }
                        // A sheet with no used rows or columns is skipped; the first sheet
                        // written creates the document.
                        if ((num9 == 0) || (num8 == 0))
                        {
                            continue;
                        }
                        // The configured page is rotated to match the chosen orientation, with the
                        // longer side as width for landscape and as height for portrait. For
                        // example, a configured page with height 792 and width 612 in landscape
                        // becomes height 612 and width 792.
                        float height = this.s.PageStyle.PageSize.Height;
                        float width = this.s.PageStyle.PageSize.Width;
                        if (portrait == cyvera.RtfWriter.PaperOrientation.Landscape)
                        {
                            if (height > width)
                            {
                                float num31 = height;
                                height = width;
                                width = num31;
                            }
                        }
                        else if (height < width)
                        {
                            float num32 = height;
                            height = width;
                            width = num32;
                        }
                        // If the page size is automatic, modes 0 to -5 keep scale 1 and the
                        // computed page size. A positive Best is a percentage: 80 gives 0.8, and
                        // the content area is scaled while the margins are added back. For
                        // example, height 800 with top and bottom margins of 50 becomes
                        // (800-100)*0.8+100=660.
                        if ((this.s.PageStyle.PageSize.Height == -1f) || (this.s.PageStyle.PageSize.Width == -1f))
                        {
                            switch ((int)this.s.PageStyle.PageScale.Best)
                            {
                                case 0:
                                case -1:
                                case -2:
                                case -3:
                                case -4:
                                case -5:
                                {
                                    positive = 1f;
                                    break;
                                }
                                default:
                                {
                                    positive = this.s.PageStyle.PageScale.Best / 100f;
                                    pageSize.Height = ((pageSize.Height - this.s.PageStyle.PageMarginTop.Value) - this.s.PageStyle.PageMarginBottom.Value) * positive + this.s.PageStyle.PageMarginTop.Value + this.s.PageStyle.PageMarginBottom.Value;
                                    pageSize.Width = ((pageSize.Width - this.s.PageStyle.PageMarginLeft.Value) - this.s.PageStyle.PageMarginRight.Value) * positive + this.s.PageStyle.PageMarginLeft.Value + this.s.PageStyle.PageMarginRight.Value;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With a fixed page, num37 is the ratio of usable page height to
                            // content height, and num38 the same for width. For example, a usable
                            // height of 700 against content of 1400 gives 0.5, which halves
                            // everything.
                            float num33 = (height - this.s.PageStyle.PageMarginTop.Value) - this.s.PageStyle.PageMarginBottom.Value;
                            float num34 = (pageSize.Height - this.s.PageStyle.PageMarginTop.Value) - this.s.PageStyle.PageMarginBottom.Value;
                            float num35 = (width - this.s.PageStyle.PageMarginLeft.Value) - this.s.PageStyle.PageMarginRight.Value;
                            float num36 = (pageSize.Width - this.s.PageStyle.PageMarginLeft.Value) - this.s.PageStyle.PageMarginRight.Value;
                            float num37 = num33 / num34;
                            float num38 = num35 / num36;
                            switch ((int)this.s.PageStyle.PageScale.Best)
                            {
                                // Mode 0 fits both directions by taking the smaller ratio, and it
                                // never enlarges the content beyond 1.
                                case 0:
                                {
                                    if (num37 < num38)
                                    {
                                        positive = num37;
                                    }
                                    else
                                    {
                                        positive = num38;
                                    }
                                    if (positive > 1f)
                                    {
                                        positive = 1f;
                                    }
                                    break;
                                }
                                // Mode -1 fits the width but only shrinks, mode -2 fits the width
                                // and may enlarge, mode -3 fits the height but only shrinks, and
                                // mode -4 fits the height and may enlarge.
                                case -1:
                                {
                                    if (num38 > 1f)
                                    {
                                        positive = 1f;
                                        break;
                                    }
                                    positive = num38;
                                    break;
                                }
                                case -2:
                                {
                                    positive = num38;
                                    break;
                                }
                                case -3:
                                {
                                    if (num37 > 1f)
                                    {
                                        positive = 1f;
                                        break;
                                    }
                                    positive = num37;
                                    break;
                                }
                                case -4:
                                {
                                    positive = num37;
                                    break;
                                }
                                // Mode -5 fits both directions like mode 0, but it has no cap at
                                // 1, so small content is enlarged to fill the page.
                                case -5:
                                {
                                    if (num37 < num38)
                                    {
                                        positive = num37;
                                        break;
                                    }
                                    positive = num38;
                                    break;
                                }
                                default:
                                {
                                    // Any other value of Best is a percentage. The pageSize values
                                    // computed here are overwritten just below by the configured
                                    // dimensions, so on this path only the scale takes effect.
                                    positive = this.s.PageStyle.PageScale.Best / 100f;
                                    pageSize.Height = ((pageSize.Height - this.s.PageStyle.PageMarginTop.Value) - this.s.PageStyle.PageMarginBottom.Value) * positive + this.s.PageStyle.PageMarginTop.Value + this.s.PageStyle.PageMarginBottom.Value;
                                    pageSize.Width = ((pageSize.Width - this.s.PageStyle.PageMarginLeft.Value) - this.s.PageStyle.PageMarginRight.Value) * positive + this.s.PageStyle.PageMarginLeft.Value + this.s.PageStyle.PageMarginRight.Value;
                                    break;
                                }
                            }
                            // On a fixed page the section always uses the configured,
                            // orientation-adjusted dimensions, whatever was computed above.
                            pageSize.Height = height;
                            pageSize.Width = width;
                        }
                        // These factors start from their base values for each sheet, so a sheet's
                        // scale applies to that sheet only.
                        num3 *= positive;
                        num *= positive;
                        num2 *= positive;
                        // The first written sheet creates the document and sets its margins from
                        // the page style once. Each later sheet adds a section with its own page
                        // size and orientation but keeps the document's margins.
                        if (document == null)
                        {
                            document = new cyvera.RtfWriter.RtfDocument(pageSize, portrait, cyvera.RtfWriter.Lcid.English);
                            document.Margins = new cyvera.RtfWriter.Margins(this.s.PageStyle.PageMarginTop.Value, this.s.PageStyle.PageMarginRight.Value, this.s.PageStyle.PageMarginBottom.Value, this.s.PageStyle.PageMarginLeft.Value);
                        }
                        else
                        {
                            cyvera.RtfWriter.RtfSect section = document.addSect();
                            section.PageSize = pageSize;
                            section.PageOrientation = portrait;
                        }
                        // The table has RowEnd-RowStart rows and ColumnEnd-ColumnStart columns, so
                        // both ends are exclusive. The starts are zero-based, which is why every
                        // Cells lookup below adds 1.
                        cyvera.RtfWriter.RtfTable table = document.addTable(convert.RowEnd - convert.RowStart, convert.ColumnEnd - convert.ColumnStart);
                        int num18 = convert.RowStart;
                        for (int num19 = 0; num19 < table.RowCount; num19++)
                        {
                            // For each table row, every shape anchored at this sheet row is placed
                            // as an image in the first cell of that row, with explicit position
                            // and size. The null check filters shapes whose list entry is null.
                            for (int num21 = 1; num21 <= worksheet.shapes.Count; num21++)
                            {
                                cyvera.Core.Escher.XLSPicture picture = (cyvera.Core.Escher.XLSPicture)worksheet.shapes[num21];
                                if ((picture != null) && (picture.Shape.ClientAnchor.Row1 == num18))
                                {
                                    cyvera.RtfWriter.RtfImage image = null;
                                    int count = picture.Shape.Container.DrawingGroup.BlipStore.Pictures.Values.Count;
                                    Hashtable pictures = null;
                                    if (count > 0)
                                    {
                                        pictures = picture.Shape.Container.DrawingGroup.BlipStore.Pictures;
                                        // Anchor columns and rows are zero-based and converted
                                        // with +1 for the convert helpers. Horizontal positions
                                        // are absolute: column position plus offset within the
                                        // column. The vertical start is only the offset within the
                                        // first row, and the end adds the distance from the first
                                        // anchor row to the last.
                                        int col = picture.Shape.ClientAnchor.Col1 + 1;
                                        int num10 = convert.GetColumnOffset(range, col, picture.Shape.ClientAnchor.Col1Offs) + convert.GetColumnPosition(range, col);
                                        int num11 = picture.Shape.ClientAnchor.Col2 + 1;
                                        int num12 = convert.GetColumnOffset(range, num11, picture.Shape.ClientAnchor.Col2Offs) + convert.GetColumnPosition(range, num11);
                                        int index = picture.Shape.ClientAnchor.Row1 + 1;
                                        int num13 = convert.GetRowOffset(range, index, picture.Shape.ClientAnchor.Row1Offs);
                                        int lastRow = picture.Shape.ClientAnchor.Row2 + 1;
                                        int num14 = convert.GetRowOffset(range, lastRow, picture.Shape.ClientAnchor.Row2Offs) + (convert.GetRowPosition(range, lastRow) - convert.GetRowPosition(range, index));
                                        // The blip store is searched for the picture whose
                                        // BlipID+1 equals the frame's PictureID, and its buffer is
                                        // added to the table as PNG.
                                        foreach (DictionaryEntry entry in pictures)
                                        {
                                            cyvera.Core.Escher.MSOPicture picture2 = (cyvera.Core.Escher.MSOPicture)entry.Value;
                                            MemoryStream imageStream = new MemoryStream();
                                            if (((cyvera.Core.Escher.MSOShapePictureFrame)picture.Shape).PictureID == (picture2.BlipID + 1))
                                            {
                                                imageStream.Write(picture2.Blip.Buff, 0, picture2.Blip.Buff.Length);
                                                image = table.cell(num19, 0).addImage(imageStream, cyvera.RtfWriter.ImageFileType.Png);
                                            }
                                            // Once image is set, it stays set for the rest of the
                                            // entries, so its size and position are assigned again
                                            // on each later entry with the same values. Width is
                                            // (x2-x1)*0.008*num-1; for example, a span of 1000
                                            // with num 5.5 gives 44-1=43.
                                            if (image != null)
                                            {
                                                image.KeepAspectRatio = false;
                                                image.Width = (num12 - num10) * 0.008f * (float)num - 1f;
                                                image.Heigth = (num14 - num13) * 0.04f * (float)num2 - 1f;
                                                image.XPos = num10 * 0.008f * (float)num + 1f;
                                                image.YPos = num13 * 0.04f * (float)num2 + 1f;
                                            }
                                            imageStream.Close();
                                        }
                                    }
                                }
                            }
                            // The row's height starts from the first column's cell height and can
                            // be cleared or raised by the cells in the loop below.
                            double num22 = worksheet.Cells[num18 + 1, 1].Height;
                            int num23 = convert.ColumnStart;
                            for (int num24 = 0; num24 < table.ColCount; num24++)
                            {
                                // Each of the four edges is copied when its line style is not
                                // none: the style is translated, and the border colour is
                                // registered in the document's colour table. xlContinuous maps to
                                // the RTF Thick style.
                                if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle != XlLineStyle.xlLineStyleNone)
                                {
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.DashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDashDotDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.DashDotDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDash)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.Dashed;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.Dotted;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlSlantDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.SlantDashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle == XlLineStyle.xlContinuous)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Style = cyvera.RtfWriter.BorderStyle.Thick;
                                    }
                                    table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Bottom].Color = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].Color.R, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].Color.G, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeBottom].Color.B));
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle != XlLineStyle.xlLineStyleNone)
                                {
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.DashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDashDotDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.DashDotDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDash)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.Dashed;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.Dotted;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlSlantDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.SlantDashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle == XlLineStyle.xlContinuous)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Style = cyvera.RtfWriter.BorderStyle.Thick;
                                    }
                                    table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Top].Color = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].Color.R, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].Color.G, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeTop].Color.B));
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle != XlLineStyle.xlLineStyleNone)
                                {
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.DashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDashDotDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.DashDotDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDash)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.Dashed;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.Dotted;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlSlantDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.SlantDashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle == XlLineStyle.xlContinuous)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Style = cyvera.RtfWriter.BorderStyle.Thick;
                                    }
                                    table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Right].Color = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].Color.R, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].Color.G, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeRight].Color.B));
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle != XlLineStyle.xlLineStyleNone)
                                {
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.DashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDashDotDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.DashDotDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDash)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.Dashed;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.Dotted;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlDouble)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.Double;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlSlantDashDot)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.SlantDashDot;
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle == XlLineStyle.xlContinuous)
                                    {
                                        table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Style = cyvera.RtfWriter.BorderStyle.Thick;
                                    }
                                    table.cell(num19, num24).Borders[cyvera.RtfWriter.Direction.Left].Color = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].Color.R, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].Color.G, worksheet.Cells[num18 + 1, num23 + 1].Borders[XlBordersIndex.xlEdgeLeft].Color.B));
                                }
                                // Text is written only for non-merged cells and for the top-left
                                // cell of a merge, so a merged value appears once.
                                if (worksheet.Cells[num18 + 1, num23 + 1].Value != null)
                                {
                                    bool flag4 = true;
                                    if ((worksheet.Cells[num18 + 1, num23 + 1].MergeArea != null) && worksheet.Cells[num18 + 1, num23 + 1].MergeCells)
                                    {
                                        if ((worksheet.Cells[num18 + 1, num23 + 1].MergeArea.Row != (num18 + 1)) || (worksheet.Cells[num18 + 1, num23 + 1].MergeArea.EntireColumn.Column != (num23 + 1)))
                                        {
                                            flag4 = false;
                                        }
                                    }
                                    if (flag4)
                                    {
                                        table.cell(num19, num24).addParagraph().Text = convert.GetCellText(worksheet, num18, num23);
                                    }
                                }
                                // Cell width is ColumnWidth*num*20. At scale 1, width 8.43 gives
                                // 8.43*5.5*20=927.3.
                                table.cell(num19, num24).Width = (float)(worksheet.Cells[num18 + 1, num23 + 1].ColumnWidth * num * 20.0);
                                // General alignment is decided by convert.GetAlignment from the
                                // value; explicit horizontal and vertical alignments are mapped
                                // one to one, and any style not listed keeps the table's default.
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignGeneral)
                                {
                                    table.cell(num19, num24).Alignment = convert.GetAlignment(worksheet.Cells[num18 + 1, num23 + 1].Value);
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignCenter)
                                {
                                    table.cell(num19, num24).Alignment = cyvera.RtfWriter.Align.Center;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignLeft)
                                {
                                    table.cell(num19, num24).Alignment = cyvera.RtfWriter.Align.Left;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignRight)
                                {
                                    table.cell(num19, num24).Alignment = cyvera.RtfWriter.Align.Right;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignDistributed)
                                {
                                    table.cell(num19, num24).Alignment = cyvera.RtfWriter.Align.Distributed;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].HorizontalAlignment == XlHAlign.xlHAlignJustify)
                                {
                                    table.cell(num19, num24).Alignment = cyvera.RtfWriter.Align.FullyJustify;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].VerticalAlignment == XlVAlign.xlVAlignBottom)
                                {
                                    table.cell(num19, num24).AlignmentVertical = cyvera.RtfWriter.AlignVertical.Bottom;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].VerticalAlignment == XlVAlign.xlVAlignCenter)
                                {
                                    table.cell(num19, num24).AlignmentVertical = cyvera.RtfWriter.AlignVertical.Middle;
                                }
                                if (worksheet.Cells[num18 + 1, num23 + 1].VerticalAlignment == XlVAlign.xlVAlignTop)
                                {
                                    table.cell(num19, num24).AlignmentVertical = cyvera.RtfWriter.AlignVertical.Top;
                                }
                                // The font and text colour are registered in the document's tables
                                // for every cell, including empty ones.
                                cyvera.RtfWriter.FontDescriptor font = document.createFont(worksheet.Cells[num18 + 1, num23 + 1].Font.Name);
                                cyvera.RtfWriter.ColorDescriptor color = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Font.Color.R, worksheet.Cells[num18 + 1, num23 + 1].Font.Color.G, worksheet.Cells[num18 + 1, num23 + 1].Font.Color.B));
                                cyvera.RtfWriter.RtfCharFormat defaultCharFormat = table.cell(num19, num24).DefaultCharFormat;
                                // Style flags such as bold, italic, underline, strike and sub- or
                                // superscript are applied only to cells that hold a value.
                                if (worksheet.Cells[num18 + 1, num23 + 1].Value != null)
                                {
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Subscript)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Sub);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Superscript)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Super);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Strikethrough)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Strike);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Italic)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Italic);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Underline == XlUnderlineStyle.xlUnderlineStyleSingle)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Underline);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Underline == XlUnderlineStyle.xlUnderlineStyleDouble)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.UnderlineDouble);
                                    }
                                    if (worksheet.Cells[num18 + 1, num23 + 1].Font.Bold)
                                    {
                                        defaultCharFormat.FontStyle.addStyle(cyvera.RtfWriter.FontStyleFlag.Bold);
                                    }
                                }
                                // A fill is written only when some ARGB component is nonzero. A
                                // pure black fill is written as colour (1,1,1) instead of (0,0,0).
                                if (((worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.A != 0) || (worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.R != 0)) || ((worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.G != 0) || (worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.B != 0)))
                                {
                                    if (((worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.R == 0) && (worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.G == 0)) && (worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.B == 0))
                                    {
                                        table.cell(num19, num24).BgColorCell = document.createColor(new cyvera.RtfWriter.Color(1, 1, 1)).getNumber();
                                    }
                                    else
                                    {
                                        table.cell(num19, num24).BgColorCell = document.createColor(new cyvera.RtfWriter.Color(worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.R, worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.G, worksheet.Cells[num18 + 1, num23 + 1].Interior.Color.B)).getNumber();
                                    }
                                }
                                defaultCharFormat.Font = font;
                                // Font size is multiplied by num3, so a sheet scaled to 0.5
                                // renders 10pt text at 5pt.
                                defaultCharFormat.FontSize = (float)(worksheet.Cells[num18 + 1, num23 + 1].Font.Size * num3);
                                defaultCharFormat.FgColor = color;
                                table.cell(num19, num24).DefaultCharFormat.copyFrom(defaultCharFormat);
                                // A wrapped cell with a value clears the row height, so no fixed
                                // height is set for that row. Otherwise the height is raised to at
                                // least the largest unscaled font size in the row.
                                if (worksheet.Cells[num18 + 1, num23 + 1].WrapText && (worksheet.Cells[num18 + 1, num23 + 1].Value != null))
                                {
                                    num22 = 0.0;
                                }
                                if ((num22 != 0.0) && (num22 < worksheet.Cells[num18 + 1, num23 + 1].Font.Size))
                                {
                                    num22 = worksheet.Cells[num18 + 1, num23 + 1].Font.Size;
                                }
                                num23++;
                            }
                            // The row height passed is the negative of num22*num2; for example, a
                            // 15pt row at scale 1 passes -15. A cleared height of 0 leaves the row
                            // height unset.
                            if (num22 != 0.0)
                            {
                                table.setRowHeight(num19, (float)-(num22 * num2));
                            }
                            num18++;
                        }
                        // Merging runs as a separate pass after every cell of the table has been
                        // filled.
                        int num16 = convert.RowStart;
                        int rowIndex = 0;
                        while (rowIndex < table.RowCount)
                        {
                            int colIndex = 0;
                            int num17 = convert.ColumnStart;
                            while (colIndex < table.ColCount)
                            {
                                if (((worksheet.Cells[num16 + 1, num17 + 1].MergeArea != null) && worksheet.Cells[num16 + 1, num17 + 1].MergeCells) && ((worksheet.Cells[num16 + 1, num17 + 1].MergeArea.Row == (num16 + 1)) && (worksheet.Cells[num16 + 1, num17 + 1].MergeArea.EntireColumn.Column == (num17 + 1))))
                                {
                                    // A merge anchor spans its sheet merge, clipped to the table.
                                    // For example, a 3-row merge starting two rows before the end
                                    // of the table is merged over only 2 rows.
                                    table.merge(rowIndex, colIndex, ((rowIndex + worksheet.Cells[num16 + 1, num17 + 1].MergeArea.Rows.Count) > table.RowCount) ? (table.RowCount - rowIndex) : worksheet.Cells[num16 + 1, num17 + 1].MergeArea.Rows.Count, ((colIndex + worksheet.Cells[num16 + 1, num17 + 1].MergeArea.Columns.Count) > table.ColCount) ? (table.ColCount - colIndex) : worksheet.Cells[num16 + 1, num17 + 1].MergeArea.Columns.Count);
                                }
                                else
                                {
                                    int num39 = 0;
                                    // Dividing by positive passes the unscaled factors; for
                                    // example, num/positive gives 5.5 back. When the text does not
                                    // fit, TextFitsInCell reports through num39 how many columns
                                    // to span, and the row is merged over that many columns,
                                    // clipped to the table's right edge.
                                    if (!convert.TextFitsInCell(worksheet, num16 + 1, num17 + 1, ref num39, num / positive, num3 / positive))
                                    {
                                        if ((colIndex + 1) + num39 > table.ColCount)
                                        {
                                            table.merge(rowIndex, colIndex, 1, table.ColCount - colIndex);
                                        }
                                        else
                                        {
                                            table.merge(rowIndex, colIndex, 1, num39);
                                        }
                                    }
                                }
                                colIndex++;
                                num17++;
                            }
                            rowIndex++;
                            num16++;
                        }
                    }
                }
                // If every sheet was skipped or unselected, document stays null, outBytes is left
                // untouched, and the method still returns 0.
                if (document != null)
                {
                    if (text == "")
                    {
                        // The RTF string is turned into bytes with the system default encoding, so
                        // the bytes depend on the machine's code page.
                        outBytes = Encoding.Default.GetBytes(document.render(false));
                    }
                    else
                    {
                        outBytes = Encoding.Default.GetBytes(document.render(true));
                    }
                }
            }
            finally
            {
                stream.Close();
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int XlsXToRtf(byte[] xlsxByte, ref byte[] outBytes)
        {
            return this.the_XlsXToOutput.XlsXToRtf(xlsxByte, ref outBytes);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int the_Read(string inputFile, ref byte[] bytearray)
        {
            try
            {
                FileStream fileStream = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                bytearray = new byte[fileStream.Length];
                fileStream.Read(bytearray, 0, (int)fileStream.Length);
                fileStream.Close();
            }
            catch (Exception exception)
            {
                this.ex = exception;
                return 1;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int the_Write(string outputFile, byte[] bytearray)
        {
            try
            {
                if (bytearray == null)
                {
                    return 1;
                }
                File.Delete(outputFile);
                FileStream stream = File.OpenWrite(outputFile);
                stream.Write(bytearray, 0, bytearray.Length);
                stream.Close();
            }
            catch (Exception exception)
            {
                this.ex = exception;
                return 2;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int write(string outputFile, string str)
        {
            try
            {
                StreamWriter writer = new StreamWriter(outputFile, false);
                writer.Write(str);
                writer.Close();
            }
            catch (Exception exception)
            {
                this.ex = exception;
                return 2;
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Format_wDouble(double d)
        {
            NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
            numberFormat.NumberDecimalSeparator = ".";
            numberFormat.NumberGroupSeparator = "";
            return d.ToString("#0.##", numberFormat);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Align_ActualToOptimal(object o)
        {
            TypeCode typeCode;
            if (o == null)
            {
                typeCode = TypeCode.Empty;
            }
            else
            {
                typeCode = Type.GetTypeCode(o.GetType());
            }
            switch (typeCode)
            {
                case TypeCode.Char:
                case TypeCode.String:
                {
                    return "left";
                }
            }
            return "right";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetCellStyle(cyvera.Core.Worksheet worksheet, string key, int xfIndex, int rightXfIndex, int bottomXfIndex, IRange area)
        {
            IRange range = area[1, 1];
            string text = " td.f" + key + " {font-family: " + WebUtility.HtmlEncode(range.Font.Name) + "; font-size: " + this.Format_wDouble(range.Font.Size) + "pt; padding:1px; ";
            if (range.Font.Bold)
            {
                text = text + "font-weight: bold; ";
            }
            if (range.Font.Italic)
            {
                text = text + "font-style: italic; ";
            }
            // Horizontal alignments not listed, such as general, add no text-align, so XlsToHtml's
            // per-cell align attribute decides them.
            switch (range.HorizontalAlignment)
            {
                case XlHAlign.xlHAlignLeft:
                {
                    text = text + "text-align: left; padding-right: 0; ";
                    break;
                }
                case XlHAlign.xlHAlignCenter:
                {
                    text = text + "text-align: center; ";
                    break;
                }
                case XlHAlign.xlHAlignRight:
                {
                    text = text + "text-align: right; padding-left: 0; ";
                    break;
                }
                case XlHAlign.xlHAlignJustify:
                {
                    text = text + "text-align: justify; ";
                    break;
                }
            }
            switch (range.VerticalAlignment)
            {
                case XlVAlign.xlVAlignBottom:
                {
                    text = text + "vertical-align: bottom; padding-top: 0; ";
                    break;
                }
                case XlVAlign.xlVAlignTop:
                {
                    text = text + "vertical-align: top; padding-bottom: 0; ";
                    break;
                }
                case XlVAlign.xlVAlignCenter:
                {
                    text = text + "vertical-align: middle; ";
                    break;
                }
            }
            // ColorTranslator.ToHtml writes a named colour where one exists and #RRGGBB otherwise.
            text = text + "color: " + ColorTranslator.ToHtml(range.Font.Color) + "; ";
            // The background colour is written only when the interior has a fill pattern, so the
            // colour of an unfilled cell is ignored.
            if (range.Interior.Pattern != XlPattern.xlPatternNone)
            {
                text = text + "background-color: " + ColorTranslator.ToHtml(range.Interior.Color) + "; ";
            }
            if (!range.WrapText)
            {
                text = text + "white-space: nowrap; ";
            }
            // num and range switch to the edge cells only for the bottom and right borders, so the
            // top and left borders always come from the anchor cell.
            int num = xfIndex;
            XlLineStyle borderLineStyle = worksheet.ParentBook.FormatTable.GetBorderLineStyle(num, XlBordersIndex.xlEdgeTop);
            if (borderLineStyle != XlLineStyle.xlLineStyleNone)
            {
                text = text + "border-top: " + this.Format_vDouble(worksheet.ParentBook.FormatTable.GetBorderWeight(num, XlBordersIndex.xlEdgeTop), borderLineStyle) + " " + this.LineStyle_ActualToOptimal(borderLineStyle) + " " + ColorTranslator.ToHtml(range.Borders[XlBordersIndex.xlEdgeTop].Color) + "; ";
            }
            borderLineStyle = worksheet.ParentBook.FormatTable.GetBorderLineStyle(num, XlBordersIndex.xlEdgeLeft);
            if (borderLineStyle != XlLineStyle.xlLineStyleNone)
            {
                text = text + "border-left: " + this.Format_vDouble(worksheet.ParentBook.FormatTable.GetBorderWeight(num, XlBordersIndex.xlEdgeLeft), borderLineStyle) + " " + this.LineStyle_ActualToOptimal(borderLineStyle) + " " + ColorTranslator.ToHtml(range.Borders[XlBordersIndex.xlEdgeLeft].Color) + "; ";
            }
            if (bottomXfIndex >= 0)
            {
                num = bottomXfIndex;
                range = area[area.Rows.Count, 1];
            }
            borderLineStyle = worksheet.ParentBook.FormatTable.GetBorderLineStyle(num, XlBordersIndex.xlEdgeBottom);
            if (borderLineStyle != XlLineStyle.xlLineStyleNone)
            {
                text = text + "border-bottom: " + this.Format_vDouble(worksheet.ParentBook.FormatTable.GetBorderWeight(num, XlBordersIndex.xlEdgeBottom), borderLineStyle) + " " + this.LineStyle_ActualToOptimal(borderLineStyle) + " " + ColorTranslator.ToHtml(range.Borders[XlBordersIndex.xlEdgeBottom].Color) + "; ";
            }
            if (rightXfIndex >= 0)
            {
                num = rightXfIndex;
                range = area[1, area.Columns.Count];
            }
            borderLineStyle = worksheet.ParentBook.FormatTable.GetBorderLineStyle(num, XlBordersIndex.xlEdgeRight);
            if (borderLineStyle != XlLineStyle.xlLineStyleNone)
            {
                text = text + "border-right: " + this.Format_vDouble(worksheet.ParentBook.FormatTable.GetBorderWeight(num, XlBordersIndex.xlEdgeRight), borderLineStyle) + " " + this.LineStyle_ActualToOptimal(borderLineStyle) + " " + ColorTranslator.ToHtml(range.Borders[XlBordersIndex.xlEdgeRight].Color) + "; ";
            }
            return (text + '}');
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string LineStyle_ActualToOptimal(XlLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case XlLineStyle.xlContinuous:
                {
                    return "solid";
                }
                case XlLineStyle.xlDash:
                {
                    return "dashed";
                }
                case XlLineStyle.xlDashDot:
                {
                    return "dashed";
                }
                case XlLineStyle.xlDashDotDot:
                {
                    return "dashed";
                }
                case XlLineStyle.xlDot:
                {
                    return "dotted";
                }
                case XlLineStyle.xlDouble:
                {
                    return "double";
                }
                case XlLineStyle.xlSlantDashDot:
                {
                    return "dashed";
                }
            }
            return string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Format_vDouble(XlBorderWeight d, XlLineStyle e)
        {
            float num = 0f;
            if (e == XlLineStyle.xlDouble)
            {
                num = 1.5f;
            }
            switch (d)
            {
                case XlBorderWeight.xlHairline:
                {
                    num += 0.1f;
                    break;
                }
                case XlBorderWeight.xlThin:
                {
                    num += 0.5f;
                    break;
                }
                case XlBorderWeight.xlMedium:
                {
                    num += 1.5f;
                    break;
                }
                case XlBorderWeight.xlThick:
                {
                    num += 2f;
                    break;
                }
            }
            return (this.Format_wDouble(num) + "pt");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int WriteLines(StringCollection lines, TextWriter writer)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                writer.WriteLine(lines[i]);
            }
            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal int XlsXToPdf(byte[] Abytes, ref byte[] outputByte)
        {
            byte[] bytes = null;
            this.XlsXToRtf(Abytes, ref bytes);
            return this.ConvertRtfToPdf(bytes, ref outputByte);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal int GetSheetCount(byte[] xlsxByte)
        {
            MemoryStream stream = new MemoryStream(xlsxByte);
            int count = 0;
            try
            {
                IWorkbook workbook = Factory.OpenWorkbook(stream, this.s.Password);
                count = workbook.Worksheets.Count;
            }
            catch
            {
            }
            finally
            {
                stream.Close();
            }
            return count;
        }
    }
}
