/*
 * Turns worksheet cells into HTML tables styled with CSS classes. For a workbook with several
 * sheets it also writes a frameset start page and a tab strip. The chain for one sheet is: the
 * file overload opens a writer, the worksheet overload narrows to UsedRange, and the range
 * overload emits the page. That last overload fills two string collections, the head with its CSS
 * rules and the table body, and writes the head first. A CSS rule is added the first time its
 * format key is met. Every file is written with the Encoding field, which matches the charset in
 * the meta tags.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using System.Drawing;


namespace cyvera.Core{
    public class HTMLExport{
        
        private Formater rawFormater = new Formater();
        /// <summary>
        /// Code page 1251 is used by every StreamWriter in this class, and each page declares
        /// charset=windows-1251, so the two must be changed together.
        /// </summary>
        private Encoding Encoding = Encoding.GetEncoding(1251);
        
        /// <summary>
        /// The file is created or truncated before the worksheet is checked, so a null worksheet
        /// still leaves an empty file while the call returns -1.
        /// </summary>
        public int SaveAsHTML(Worksheet worksheet, string Filename){
            int ret = -1;
            using(StreamWriter writer = new StreamWriter(Filename, false, Encoding)){
                ret = this.SaveAsHTML(worksheet, (TextWriter) writer);
            }
            return ret;
        }

        /// <summary>
        /// Uses en-US with "." and no group separator so CSS values never get locale commas;
        /// "#0.##" keeps at most two decimals and drops trailing zeros, e.g. 7.504 gives "7.5" and
        /// 3.0 gives "3".
        /// </summary>
        private string FormatDouble(double a){
            NumberFormatInfo numberFormat = new CultureInfo("en-US", false).NumberFormat;
            numberFormat.NumberDecimalSeparator = ".";
            numberFormat.NumberGroupSeparator = "";
            return a.ToString("#0.##", numberFormat);
        }

        private int WriteLines(StringCollection sc, TextWriter writer){
            foreach (string i in sc){
                writer.WriteLine(i);
            }
            return 1;
        }

        /// <summary>
        /// Exports only UsedRange, so empty leading or trailing rows and columns outside it produce
        /// no table cells.
        /// </summary>
        public int SaveAsHTML(Worksheet worksheet, TextWriter writer){
            if (worksheet == null){
                return -1;
            }
            if (writer == null){
                return -1;
            }
            return this.SaveAsHTML(worksheet.UsedRange, writer);
        }

        /// <summary>
        /// CSS rules go into sc1 while rows go into sc2, because a rule is only known when its
        /// first cell is met; sc1 is closed and written before sc2 so the style block precedes the
        /// body.
        /// </summary>
        public int SaveAsHTML(CellRange range, TextWriter writer){
            int ret = 1;
            int[] arrFormatIds = new int[3];
            IRange rng = range;
            Worksheet sh = range.Sheet();
            StringCollection sc1 = new StringCollection();
            StringCollection sc2 = new StringCollection();
            Hashtable hts = new Hashtable();
            int lr = rng.Rows.Count;
            int lc = rng.Columns.Count;
            sh.Workbook.xflist.BuildReferred();
            sc1.Add("<html><head>");
            sc1.Add(" <meta http-equiv=Content-Type content=\"text/html; charset=windows-1251\">");
            sc1.Add("<STYLE TYPE=\"text/css\">");
            sc1.Add("<!--");
            // Column width in character units becomes pixels as width*7.1+6.12, rounded per column
            // before summing; e.g. 8.43 gives 65.973, rounded to 66.
            double width = 0.0;
            for (int i = 1; i <= lc; i++){
                width += Math.Round(rng[1, i].ColumnWidth * 7.1 + 6.12);
            }
            sc2.Add(string.Format("<table border=0 cellpadding=0 cellspacing=0 width={0} style='border-collapse:collapse;table-layout:fixed'>", Convert.ToInt32(width)));
            // Each col gets the unrounded pixel width converted to points by dividing by 1.333,
            // e.g. 65.973 gives "49.49"pt, while the width attribute is the pixel value rounded to
            // 66.
            for (int j = 1; j <= lc; j++){
                IRange cell = rng[1, j];
                sc2.Add(string.Format("<col width={0} style='width:{1}pt'>", Convert.ToInt32(cell.ColumnWidth * 7.1 + 6.12), FormatDouble((cell.ColumnWidth * 7.1 + 6.12) / 1.333)));
            }
            for (int k = 1; k <= lr; k++){
                sc2.Add("<tr>");
                for (int l = 1; l <= lc; l++){
                    object value = null;
                    IRange cell = rng[k, l];
                    string add = string.Empty;
                    bool MergeCells = false;
                    // IRange rows and columns are 1-based but GetXFIndex is 0-based, hence the -1.
                    // Slot 0 is the cell's own XF, and slots 1 and 2 are right and bottom edge XFs
                    // of a merge area, with -1 meaning unused.
                    arrFormatIds[0] = sh.GetXFIndex(cell.Row - 1, cell.Column - 1);
                    arrFormatIds[1] = -1;
                    arrFormatIds[2] = -1;
                    // A row height is added only on the first cell of a row and only when the
                    // sheet has a row entry for it; e.g. 15pt becomes height=20 (19.995 rounded).
                    if ((l == 1) && (sh.GetRowsInfo().rows.ContainsRow((cell.Row - 1)))){
                        add += string.Format(" height={0} style='height:{1}pt' ", Convert.ToInt32(cell.RowHeight * 1.333), FormatDouble(cell.RowHeight));
                    }
                    IRange m = cell;
                    // Only the top-left cell of a merge area emits a td with colspan/rowspan; the
                    // others set MergeCells and emit nothing, since the span covers them.
                    if (cell.MergeCells){
                        m = cell.MergeArea;
                        if ((cell.Row == m.Row) && (cell.Column == m.Column)){
                            if (m.Columns.Count > 1){
                                add = string.Format("{0}colspan={1} ", add, m.Columns.Count);
                            }
                            if (m.Rows.Count > 1){
                                add = string.Format("{0}rowspan={1} ", add, m.Rows.Count);
                            }
                            // Takes the XF of the area's top-right cell for the right border and
                            // of its bottom-left cell for the bottom border; e.g. for B2:D3 these
                            // are 0-based (1,3) and (2,1).
                            arrFormatIds[1] = sh.GetXFIndex(m.Row - 1, m.Column + m.Columns.Count - 2);
                            arrFormatIds[2] = sh.GetXFIndex(m.Row + m.Rows.Count - 2, m.Column - 1);
                        } else{
                            MergeCells = true;
                        }
                    }
                    // The key is the XF index, e.g. "15", or "15r17b18" when the edge cells
                    // differ; when they all match, slots 1 and 2 are reset to -1 so the rule
                    // reuses the top-left XF for every border.
                    string key = arrFormatIds[0].ToString();
                    if (arrFormatIds[1] >= 0){
                        if ((arrFormatIds[0] != arrFormatIds[1]) || (arrFormatIds[0] != arrFormatIds[2])){
                            key += string.Format("r{0}b{1}", arrFormatIds[1], arrFormatIds[2]);
                        } else{
                            arrFormatIds[1] = -1;
                            arrFormatIds[2] = -1;
                        }
                    }
                    if (!MergeCells){
                        value = cell.Value;
                        // With general alignment the td gets an align attribute from the value's
                        // type, left for text and right for everything else including empty cells.
                        if (cell.HorizontalAlignment == XlHAlign.xlHAlignGeneral){
                            add = add + this.GetTypeStyle(value) + " ";
                        }
                    }
                    if (!MergeCells){
                        // hts is local to this call, so each key's rule is emitted once per
                        // exported range, and a later call emits its rules again.
                        if (!hts.ContainsKey(key)){
                            sc1.Add(this.GetFormatStyle(sh, key, arrFormatIds[0], arrFormatIds[1], arrFormatIds[2], m));
                            hts[key] = true;
                        }
                        // The value is formatted with the cell's number format and the workbook's
                        // 1904-date flag, then HTML-encoded; class "f"+key matches the selector
                        // "td.f"+key built by GetFormatStyle.
                        string svalue = Formater.FormatValue(value, cell.NumberFormat, true, sh.workbook.date1904 != 0);
                        sc2.Add(string.Format(" <td {0} class=f{1}>{2}</td>", add, key, WebUtility.HtmlEncode(svalue)));
                    }
                }
                sc2.Add("</tr>");
            }
            sc2.Add("</table></body></html>");
            sc1.Add("-->");
            sc1.Add("</STYLE>");
            sc1.Add("</head><body>");
            this.WriteLines(sc1, writer);
            this.WriteLines(sc2, writer);
            return ret;
        }
        
        /// <summary>
        /// Double lines start at 1.5pt before the weight is added, so a thin double border is 2pt
        /// and a thin solid one 0.5pt; a weight not listed adds nothing.
        /// </summary>
        private string GetBorderWeightHTML(XlBorderWeight weight, XlLineStyle Line){
            float wt = 0.0f;
            if (Line == XlLineStyle.xlDouble){
                wt = 1.5f;
            }
            
            switch (weight){
                case XlBorderWeight.xlHairline:
                    wt += 0.1f;
                    break;
                case XlBorderWeight.xlThin:
                    wt += 0.5f;
                    break;
                case XlBorderWeight.xlMedium:
                    wt += 1.5f;
                    break;
                case XlBorderWeight.xlThick:
                    wt += 2.0f;
                    break;
            }
            return FormatDouble(wt) + "pt";
        }

        /// <summary>
        /// All dash variants map to "dashed"; any style not listed returns an empty string, leaving
        /// the CSS border with only a width and a color.
        /// </summary>
        private string GetBorderStyle(XlLineStyle Line){
            switch (Line){
                case XlLineStyle.xlContinuous:
                    return "solid";
                case XlLineStyle.xlDash:
                    return "dashed";
                case XlLineStyle.xlDashDot:
                    return "dashed";
                case XlLineStyle.xlDashDotDot:
                    return "dashed";
                case XlLineStyle.xlDot:
                    return "dotted";
                case XlLineStyle.xlDouble:
                    return "double";
                case XlLineStyle.xlSlantDashDot:
                    return "dashed";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Font, alignment, colors and wrapping come from the top-left cell of rng. Each border's
        /// line style and weight come from an XF index through workbook.borders, but its color
        /// comes from the cell's Borders. Top and left always use frmat.
        /// </summary>
        private string GetFormatStyle(Worksheet sh, string key, int frmat, int frmatR, int frmatB, IRange rng){
            IRange cell = rng[1, 1];
            string o = " td.f" + key + " {font-family: " + CssString(cell.Font.Name) + "; font-size: " + FormatDouble(cell.Font.Size) + "pt; padding:1px; ";
            if (cell.Font.Bold){
                o += "font-weight: bold; ";
            }
            if (cell.Font.Italic){
                o += "font-style: italic; ";
            }
            // Alignments not listed add no text-align here; general alignment is handled by the td
            // align attribute instead.
            switch (cell.HorizontalAlignment){
                case XlHAlign.xlHAlignLeft:
                    o += "text-align: left; padding-right: 0; ";
                    break;
                case XlHAlign.xlHAlignCenter:
                    o += "text-align: center; ";
                    break;
                case XlHAlign.xlHAlignRight:
                    o += "text-align: right; padding-left: 0; ";
                    break;
                case XlHAlign.xlHAlignJustify:
                    o += "text-align: justify; ";
                    break;
            }
            switch (cell.VerticalAlignment){
                case XlVAlign.xlVAlignBottom:
                    o += "vertical-align: bottom; padding-top: 0; ";
                    break;
                case XlVAlign.xlVAlignTop:
                    o += "vertical-align: top; padding-bottom: 0; ";
                    break;
                case XlVAlign.xlVAlignCenter:
                    o += "vertical-align: middle; ";
                    break;
            }
            o = o + "color: " + ColorTranslator.ToHtml(cell.Font.Color) + "; ";
            // A background color is written only when the interior has a pattern, so unfilled
            // cells stay transparent.
            if (cell.Interior.Pattern != XlPattern.xlPatternNone){
                o = o + "background-color: " + ColorTranslator.ToHtml(cell.Interior.Color) + "; ";
            }
            if (!cell.WrapText){
                o += "white-space: nowrap; ";
            }
            int XFIndex = frmat;
            XlLineStyle borderStyle = (XlLineStyle) sh.workbook.borders.GetBorderLineStyle(XFIndex, XlBordersIndex.xlEdgeTop);
            if (borderStyle != XlLineStyle.xlLineStyleNone){
                string m1 = o;
                o = m1 + "border-top: " + this.GetBorderWeightHTML((XlBorderWeight) sh.workbook.borders.GetBorderWeight(XFIndex, XlBordersIndex.xlEdgeTop), borderStyle) + " " + this.GetBorderStyle(borderStyle) + " " + ColorTranslator.ToHtml(cell.Borders[XlBordersIndex.xlEdgeTop].Color) + "; ";
            }
            borderStyle = (XlLineStyle) sh.workbook.borders.GetBorderLineStyle(XFIndex, XlBordersIndex.xlEdgeLeft);
            if (borderStyle != XlLineStyle.xlLineStyleNone){
                string m = o;
                o = m + "border-left: " + this.GetBorderWeightHTML((XlBorderWeight) sh.workbook.borders.GetBorderWeight(XFIndex, XlBordersIndex.xlEdgeLeft), borderStyle) + " " + this.GetBorderStyle(borderStyle) + " " + ColorTranslator.ToHtml(cell.Borders[XlBordersIndex.xlEdgeLeft].Color) + "; ";
            }
            // For a merge area the bottom border switches to the bottom-left cell's XF and color.
            // The right border below then switches to the top-right cell, since the caller sets
            // frmatR and frmatB together.
            if (frmatB >= 0){
                XFIndex = frmatB;
                cell = rng[rng.Rows.Count, 1];
            }
            borderStyle = (XlLineStyle) sh.workbook.borders.GetBorderLineStyle(XFIndex, XlBordersIndex.xlEdgeBottom);
            if (borderStyle != XlLineStyle.xlLineStyleNone){
                string m2 = o;
                o = m2 + "border-bottom: " + this.GetBorderWeightHTML((XlBorderWeight) sh.workbook.borders.GetBorderWeight(XFIndex, XlBordersIndex.xlEdgeBottom), borderStyle) + " " + this.GetBorderStyle(borderStyle) + " " + ColorTranslator.ToHtml(cell.Borders[XlBordersIndex.xlEdgeBottom].Color) + "; ";
            }
            if (frmatR >= 0){
                XFIndex = frmatR;
                cell = rng[1, rng.Columns.Count];
            }
            borderStyle = (XlLineStyle) sh.workbook.borders.GetBorderLineStyle(XFIndex, XlBordersIndex.xlEdgeRight);
            if (borderStyle != XlLineStyle.xlLineStyleNone){
                string m3 = o;
                o = m3 + "border-right: " + this.GetBorderWeightHTML((XlBorderWeight) sh.workbook.borders.GetBorderWeight(XFIndex, XlBordersIndex.xlEdgeRight), borderStyle) + " " + this.GetBorderStyle(borderStyle) + " " + ColorTranslator.ToHtml(cell.Borders[XlBordersIndex.xlEdgeRight].Color) + "; ";
            }
            o = string.Concat(o, '}');
            return o;
        }
        
        /// <summary>
        /// Wraps the font name in double quotes and writes ", \, &lt;, &gt;, &amp; and control
        /// characters as CSS hex escapes ended by a space, e.g. A"B becomes "A\22 B"; null yields
        /// "".
        /// </summary>
        private string CssString(string s){
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s ?? string.Empty){
                if (c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || char.IsControl(c)){
                    sb.AppendFormat("\\{0:x} ", (int) c);
                } else{
                    sb.Append(c);
                }
            }
            sb.Append('"');
            return sb.ToString();
        }

        private string GetTypeStyle(object a){
            TypeCode typeCode;
            if (a == null){
                typeCode = TypeCode.Empty;
            } else{
                typeCode = Type.GetTypeCode(a.GetType());
            }
            if ((typeCode == TypeCode.Char) || (typeCode == TypeCode.String)){
                return "align=left";
            }
            return "align=right";
        }

        /// <summary>
        /// The frameset loads the active sheet's page in a frame named frSheet above a 39-pixel tab
        /// strip. Links use only the folder name, so this file must sit beside the ".files" folder;
        /// e.g. an active sheet with Index 3 maps to Sheet003.htm.
        /// </summary>
        private int WriteStartFile(Workbook workbook, string FileName){
            int ret = -1;
            using (StreamWriter wt = new StreamWriter(FileName, false, Encoding)){
                ret = 1;
                string si = Path.GetFileNameWithoutExtension(FileName) + ".files";
                wt.WriteLine("<html>");
                wt.WriteLine("<head>");
                wt.WriteLine(" <meta http-equiv=Content-Type content=\"text/html; charset=windows-1251\">");
                wt.WriteLine("</head>");
                wt.WriteLine("<frameset rows=\"*,39\" border=0 width=0 frameborder=no framespacing=0>");
                wt.WriteLine("<frame src=\"{0}/Sheet{1:000}.htm\" name=\"frSheet\">", si, workbook.ActiveSheet.Index);
                wt.WriteLine("<frame src=\"{0}/tabstrip.htm\" name=\"frTabs\" marginwidth=0 marginheight=0>", si);
                wt.WriteLine("<noframes>");
                wt.WriteLine("<body>");
                wt.WriteLine("<p>This page uses the frames. Your browser does not support frames.</p>");
                wt.WriteLine("</body>");
                wt.WriteLine("</noframes>");
                wt.WriteLine("</frameset>");
                wt.WriteLine("</html>");
            }
            return ret;
        }

        /// <summary>
        /// One link cell per worksheet, numbered from 1 with three digits to match the page names,
        /// targets the frSheet frame named in the start file; sheet names are HTML-encoded.
        /// </summary>
        private int WriteTabs(Workbook workbook, string fileName){
            int ret = -1;
            using(StreamWriter writer = new StreamWriter(fileName, false, Encoding)){

                ret = 1;
                int ln = workbook.Worksheets.Count;
                writer.WriteLine("<html>");
                writer.WriteLine("<head>");
                writer.WriteLine(" <meta http-equiv=Content-Type content=\"text/html; charset=windows-1251\">");
                writer.WriteLine("<style>");
                writer.WriteLine("<!--");
                writer.WriteLine("A {");
                writer.WriteLine("    text-decoration:none;");
                writer.WriteLine("    color:#000000;");
                writer.WriteLine("    font-size:9pt;");
                writer.WriteLine("}");
                writer.WriteLine("-->");
                writer.WriteLine("</style>");
                writer.WriteLine("</head>");
                writer.WriteLine("<body topmargin=0 leftmargin=0 bgcolor=\"#808080\">");
                writer.WriteLine("<table border=0 cellspacing=1>");
                writer.WriteLine(" <tr>");
                for (int i = 1; i <= ln; i++){
                    writer.WriteLine("<td bgcolor=\"#FFFFFF\" nowrap><b><small><small>&nbsp;<a href=\"Sheet{0:000}.htm\" target=\"frSheet\"><font face=\"Arial\" color=\"#000000\">{1}</font></a>&nbsp;</small></small></b></td>", i, WebUtility.HtmlEncode(workbook.Worksheets[i].Name));
                }
                writer.WriteLine(" </tr>");
                writer.WriteLine("</table>");
                writer.WriteLine("</body>");
                writer.WriteLine("</html>");
            }
            return ret;
        }

        /// <summary>
        /// No worksheets returns -1 and writes nothing. One worksheet writes a single page at
        /// FileName. With more, the tab strip and sheet pages go into the folder before the start
        /// page, and only the start page's result is returned.
        /// </summary>
        public int SaveAsHTML(Workbook workbook, string FileName){
            int ret = -1;
            int count = workbook.Worksheets.Count;
            if (count == 1){
                ret = this.SaveAsHTML(workbook.worksheets[1], FileName);
            } else if (count > 1){
                FileInfo fi = new FileInfo(FileName);
                // E.g. C:\out\Book.htm gives the folder C:\out\Book.files; paths are joined with
                // backslashes.
                string path = fi.DirectoryName + @"\" + Path.GetFileNameWithoutExtension(FileName) + ".files";
                if (!Directory.Exists(path)){
                    Directory.CreateDirectory(path);
                }
                this.WriteTabs(workbook, path + @"\tabstrip.htm");
                for (int i = 1; i <= count; i++){
                    this.SaveAsHTML(workbook.worksheets[i], string.Format(@"{0}\Sheet{1:000}.htm", path, i));
                }
                ret = this.WriteStartFile(workbook, FileName);
            }
            return ret;
        }

    }
}
