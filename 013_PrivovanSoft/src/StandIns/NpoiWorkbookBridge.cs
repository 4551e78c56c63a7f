// Stand-in for the workbook part of the missing XLS and XLSX readers and writers: it hands the
// document on to NPOI (which reads and writes both formats) and copies what the document model
// holds between NPOI's workbook and ExcelDocument.
using System;
using System.Collections;
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using PrivovanSoft.Excel;
using SkiaSharp;
using FillPattern = PrivovanSoft.Excel.FillPattern;
using LineStyle = PrivovanSoft.Excel.LineStyle;

internal static class NpoiWorkbookBridge
{
    /// <summary>EMUs in one point.</summary>
    private const double EmuPerPoint = 12700.0;

    /// <summary>
    /// Fills the (just reset) document from workbook: sheets, the active sheet, values and formulas,
    /// styles, merged ranges, column widths, row heights, hidden flags and pictures.
    /// </summary>
    internal static void Read(IWorkbook workbook, ExcelDocument document)
    {
        IFont defaultFont = workbook.GetFontAt(0);
        document.DefaultFontName = defaultFont.FontName;
        document.DefaultFontSize = defaultFont.FontHeight / 20.0;
        Dictionary<short, CellStyle> styles = new Dictionary<short, CellStyle>();
        for (int s = 0; s < workbook.NumberOfSheets; s++)
        {
            ISheet sheet = workbook.GetSheetAt(s);
            ExcelWorksheet worksheet = document.Worksheets.Add(sheet.SheetName);
            ReadSheet(workbook, sheet, worksheet, styles);
        }
        if (workbook.NumberOfSheets > 0)
        {
            int active = workbook.ActiveSheetIndex;
            if (active < 0 || active >= workbook.NumberOfSheets)
            {
                active = 0;
            }
            document.Worksheets.ActiveWorksheet = document.Worksheets[active];
        }
    }

    private static void ReadSheet(IWorkbook workbook, ISheet sheet, ExcelWorksheet worksheet, Dictionary<short, CellStyle> styles)
    {
        int lastColumn = -1;
        IEnumerator rows = sheet.GetRowEnumerator();
        while (rows.MoveNext())
        {
            IRow row = (IRow)rows.Current;
            ExcelRow excelRow = worksheet.Rows[row.RowNum];
            if (row.Height != sheet.DefaultRowHeight || row.ZeroHeight)
            {
                excelRow.Height = row.Height;
            }
            excelRow.Hidden = row.ZeroHeight;
            foreach (ICell cell in row.Cells)
            {
                lastColumn = Math.Max(lastColumn, cell.ColumnIndex);
                ReadCell(workbook, cell, worksheet.Cells[row.RowNum, cell.ColumnIndex], styles);
            }
        }
        for (int i = 0; i < sheet.NumMergedRegions; i++)
        {
            CellRangeAddress region = sheet.GetMergedRegion(i);
            lastColumn = Math.Max(lastColumn, region.LastColumn);
            worksheet.Cells.GetSubrange(region.FirstRow, region.FirstColumn, region.LastRow, region.LastColumn).Merged = true;
        }
        List<IPicture> pictures = GetPictures(sheet);
        foreach (IPicture picture in pictures)
        {
            lastColumn = Math.Max(lastColumn, picture.ClientAnchor.Col2);
        }
        // Widths and hidden flags for the columns up to the last one in use.
        for (int c = 0; c <= lastColumn + 1 && c < ExcelDocument.maxColumns; c++)
        {
            worksheet.Columns[c].Width = (int)sheet.GetColumnWidth(c);
            worksheet.Columns[c].Hidden = sheet.IsColumnHidden(c);
        }
        foreach (IPicture picture in pictures)
        {
            worksheet.Pictures.Add(ReadPicture(sheet, worksheet, picture));
        }
    }

    private static void ReadCell(IWorkbook workbook, ICell cell, ExcelCell excelCell, Dictionary<short, CellStyle> styles)
    {
        switch (cell.CellType)
        {
            case CellType.Formula:
                excelCell.Formula = "=" + cell.CellFormula;
                excelCell.Value = ReadValue(cell, cell.CachedFormulaResultType);
                break;
            case CellType.Blank:
                break;
            default:
                excelCell.Value = ReadValue(cell, cell.CellType);
                break;
        }
        if (cell.CellStyle != null && cell.CellStyle.Index != 0)
        {
            CellStyle style;
            if (!styles.TryGetValue(cell.CellStyle.Index, out style))
            {
                style = ReadStyle(workbook, cell.CellStyle, excelCell.GetWorksheet().GetDocument());
                styles.Add(cell.CellStyle.Index, style);
            }
            excelCell.Style = style;
        }
    }

    private static object ReadValue(ICell cell, CellType type)
    {
        switch (type)
        {
            case CellType.Numeric:
                if (DateUtil.IsCellDateFormatted(cell))
                {
                    return cell.DateCellValue;
                }
                return cell.NumericCellValue;
            case CellType.String:
                return cell.StringCellValue;
            case CellType.Boolean:
                return cell.BooleanCellValue;
            case CellType.Error:
                return FormulaError.ForInt(cell.ErrorCellValue).String;
            default:
                return null;
        }
    }

    /// <summary>
    /// A fill written without a pattern type (&lt;patternFill/&gt;) is no fill; NPOI can't give its pattern.
    /// </summary>
    private static NPOI.SS.UserModel.FillPattern ReadFillPattern(ICellStyle source)
    {
        try
        {
            return source.FillPattern;
        }
        catch (InvalidOperationException)
        {
            return NPOI.SS.UserModel.FillPattern.NoFill;
        }
    }

    /// <summary>
    /// A style of the document's own table, equal to the NPOI cell style.
    /// </summary>
    private static CellStyle ReadStyle(IWorkbook workbook, ICellStyle source, ExcelDocument document)
    {
        CellStyle style = new CellStyle(document.GetStyleTable());
        style.HorizontalAlignment = (HorizontalAlignmentStyle)(int)source.Alignment;
        if ((int)source.VerticalAlignment >= 0)
        {
            style.VerticalAlignment = (VerticalAlignmentStyle)(int)source.VerticalAlignment;
        }
        style.WrapText = source.WrapText;
        style.Indentation = source.Indention;
        style.Locked = source.IsLocked;
        // Format 0 is General, which the document keeps as no format.
        if (source.DataFormat != 0)
        {
            style.NumberFormat = source.GetDataFormatString();
            style.GetStyleData().formatId.value = source.DataFormat;
        }
        NPOI.SS.UserModel.FillPattern pattern = ReadFillPattern(source);
        if (pattern != NPOI.SS.UserModel.FillPattern.NoFill)
        {
            style.Fill.FillStyle = (FillPattern)(int)pattern;
            style.Fill.ForegroundColor = ToSkColor(workbook, source.FillForegroundColorColor, source.FillForegroundColor, SKColors.White);
            style.Fill.BackgroundColor = ToSkColor(workbook, source.FillBackgroundColorColor, source.FillBackgroundColor, SKColors.White);
        }
        IFont font = source.GetFont(workbook);
        style.Font.Name = font.FontName;
        style.Font.Size = font.FontHeight / 20.0;
        style.Font.Weight = font.IsBold ? 700 : 400;
        style.Font.Italic = font.IsItalic;
        style.Font.Strikeout = font.IsStrikeout;
        style.Font.UnderlineStyle = (UnderlineStyle)(int)font.Underline;
        XSSFFont xssfFont = font as XSSFFont;
        style.Font.Color = ToSkColor(workbook, xssfFont != null ? xssfFont.GetXSSFColor() : null, font.Color, SKColors.Black);
        SetBorder(workbook, style, SingleBorder.Top, source.BorderTop, source.TopBorderColor, BorderColor(source, NPOI.XSSF.UserModel.Extensions.BorderSide.TOP));
        SetBorder(workbook, style, SingleBorder.Bottom, source.BorderBottom, source.BottomBorderColor, BorderColor(source, NPOI.XSSF.UserModel.Extensions.BorderSide.BOTTOM));
        SetBorder(workbook, style, SingleBorder.Left, source.BorderLeft, source.LeftBorderColor, BorderColor(source, NPOI.XSSF.UserModel.Extensions.BorderSide.LEFT));
        SetBorder(workbook, style, SingleBorder.Right, source.BorderRight, source.RightBorderColor, BorderColor(source, NPOI.XSSF.UserModel.Extensions.BorderSide.RIGHT));
        // Folded into the table, so every cell with this style shares one record, and a style
        // equal to the default (as XLS gives cells without a style of their own) is the default.
        style.CompactStyle();
        return style;
    }

    private static IColor BorderColor(ICellStyle style, NPOI.XSSF.UserModel.Extensions.BorderSide side)
    {
        XSSFCellStyle xssfStyle = style as XSSFCellStyle;
        return xssfStyle != null ? xssfStyle.GetBorderColor(side) : null;
    }

    private static void SetBorder(IWorkbook workbook, CellStyle style, SingleBorder border, BorderStyle lineStyle, short colorIndex, IColor color)
    {
        if (lineStyle != BorderStyle.None)
        {
            style.Borders.SetBorders(CellBorder.ToMultipleBorders(border), ToSkColor(workbook, color, colorIndex, SKColors.Black), (LineStyle)(int)lineStyle);
        }
    }

    /// <summary>
    /// An RGB colour, from the colour itself where the format keeps one, else from the palette.
    /// </summary>
    private static SKColor ToSkColor(IWorkbook workbook, IColor color, short index, SKColor automatic)
    {
        XSSFColor xssfColor = color as XSSFColor;
        if (xssfColor != null)
        {
            byte[] rgb = xssfColor.RGB;
            if (rgb != null && rgb.Length >= 3)
            {
                return new SKColor(rgb[0], rgb[1], rgb[2]);
            }
        }
        HSSFWorkbook hssfWorkbook = workbook as HSSFWorkbook;
        if (hssfWorkbook != null)
        {
            NPOI.HSSF.Util.HSSFColor paletteColor = hssfWorkbook.GetCustomPalette().GetColor(index);
            if (paletteColor != null && index != NPOI.HSSF.Util.HSSFColor.Automatic.Index)
            {
                byte[] rgb = paletteColor.GetTriplet();
                return new SKColor(rgb[0], rgb[1], rgb[2]);
            }
        }
        return automatic;
    }

    private static List<IPicture> GetPictures(ISheet sheet)
    {
        List<IPicture> pictures = new List<IPicture>();
        XSSFSheet xssfSheet = sheet as XSSFSheet;
        if (xssfSheet != null)
        {
            XSSFDrawing drawing = xssfSheet.GetDrawingPatriarch();
            if (drawing != null)
            {
                foreach (XSSFShape shape in drawing.GetShapes())
                {
                    if (shape is XSSFPicture)
                    {
                        pictures.Add((XSSFPicture)shape);
                    }
                }
            }
        }
        HSSFSheet hssfSheet = sheet as HSSFSheet;
        if (hssfSheet != null && hssfSheet.DrawingPatriarch != null)
        {
            foreach (HSSFShape shape in ((HSSFPatriarch)hssfSheet.DrawingPatriarch).Children)
            {
                if (shape is HSSFPicture)
                {
                    pictures.Add((HSSFPicture)shape);
                }
            }
        }
        return pictures;
    }

    private static ExcelPicture ReadPicture(ISheet sheet, ExcelWorksheet worksheet, IPicture picture)
    {
        IClientAnchor anchor = picture.ClientAnchor;
        bool emu = sheet is XSSFSheet;
        AnchorCell topLeft = new AnchorCell(worksheet.Columns[anchor.Col1], worksheet.Rows[anchor.Row1],
            emu ? anchor.Dx1 : FromHssfColumnOffset(worksheet, anchor.Col1, anchor.Dx1), emu ? anchor.Dy1 : FromHssfRowOffset(worksheet, anchor.Row1, anchor.Dy1));
        AnchorCell bottomRight = new AnchorCell(worksheet.Columns[anchor.Col2], worksheet.Rows[anchor.Row2],
            emu ? anchor.Dx2 : FromHssfColumnOffset(worksheet, anchor.Col2, anchor.Dx2), emu ? anchor.Dy2 : FromHssfRowOffset(worksheet, anchor.Row2, anchor.Dy2));
        float left = (float)(ColumnsWidth(worksheet, anchor.Col1) + topLeft.ColumnOffset / EmuPerPoint);
        float top = (float)(RowsHeight(worksheet, anchor.Row1) + topLeft.RowOffset / EmuPerPoint);
        float right = (float)(ColumnsWidth(worksheet, anchor.Col2) + bottomRight.ColumnOffset / EmuPerPoint);
        float bottom = (float)(RowsHeight(worksheet, anchor.Row2) + bottomRight.RowOffset / EmuPerPoint);
        return new ExcelPicture(picture.PictureData.Data, ToPictureFormat(picture.PictureData.SuggestFileExtension()), topLeft, bottomRight, new SKRect(left, top, right, bottom));
    }

    /// <summary>
    /// Width in points of the columns before column: a character is 7 pixels, 0.75 pt each.
    /// </summary>
    private static double ColumnsWidth(ExcelWorksheet worksheet, int column)
    {
        double width = 0;
        for (int c = 0; c < column; c++)
        {
            width += ColumnWidthPoints(worksheet, c);
        }
        return width;
    }

    private static double ColumnWidthPoints(ExcelWorksheet worksheet, int column)
    {
        return worksheet.Columns[column].Width / 256.0 * 7 * 0.75;
    }

    private static double RowHeightPoints(ExcelWorksheet worksheet, int row)
    {
        return worksheet.Rows[row].Height / 20.0;
    }

    private static double RowsHeight(ExcelWorksheet worksheet, int row)
    {
        double height = 0;
        for (int r = 0; r < row; r++)
        {
            height += RowHeightPoints(worksheet, r);
        }
        return height;
    }

    /// <summary>
    /// XLS offsets are 1/1024 of the column width and 1/256 of the row height.
    /// </summary>
    private static double FromHssfColumnOffset(ExcelWorksheet worksheet, int column, int dx)
    {
        return dx / 1024.0 * ColumnWidthPoints(worksheet, column) * EmuPerPoint;
    }

    private static double FromHssfRowOffset(ExcelWorksheet worksheet, int row, int dy)
    {
        return dy / 256.0 * RowHeightPoints(worksheet, row) * EmuPerPoint;
    }

    private static ExcelPictureFormat ToPictureFormat(string extension)
    {
        switch ((extension ?? string.Empty).ToLowerInvariant())
        {
            case "jpeg":
            case "jpg":
                return ExcelPictureFormat.Jpeg;
            case "png":
                return ExcelPictureFormat.Png;
            case "gif":
                return ExcelPictureFormat.Gif;
            case "tif":
            case "tiff":
                return ExcelPictureFormat.Tiff;
            case "emf":
                return ExcelPictureFormat.Emf;
            case "wmf":
                return ExcelPictureFormat.Wmf;
            case "bmp":
            case "dib":
                return ExcelPictureFormat.Bmp;
            default:
                return ExcelPictureFormat.Unknown;
        }
    }

    private static PictureType ToPictureType(ExcelPictureFormat format)
    {
        switch (format)
        {
            case ExcelPictureFormat.Jpeg:
                return PictureType.JPEG;
            case ExcelPictureFormat.Gif:
                return PictureType.GIF;
            case ExcelPictureFormat.Tiff:
                return PictureType.TIFF;
            case ExcelPictureFormat.Emf:
                return PictureType.EMF;
            case ExcelPictureFormat.Wmf:
                return PictureType.WMF;
            case ExcelPictureFormat.Bmp:
                return PictureType.BMP;
            default:
                return PictureType.PNG;
        }
    }

    /// <summary>
    /// Writes the document's sheets that filter lets through into workbook.
    /// </summary>
    internal static void Write(ExcelDocument document, IWorkbook workbook, SheetFilter filter)
    {
        IFont defaultFont = workbook.NumberOfFonts > 0 ? workbook.GetFontAt(0) : workbook.CreateFont();
        defaultFont.FontName = document.DefaultFontName;
        defaultFont.FontHeight = document.DefaultFontSize * 20;
        Dictionary<CellFormatInfo, ICellStyle> styles = new Dictionary<CellFormatInfo, ICellStyle>();
        int active = 0;
        for (int s = 0; s < document.Worksheets.Count; s++)
        {
            if (!filter.Includes(s))
            {
                continue;
            }
            ExcelWorksheet worksheet = document.Worksheets[s];
            if (worksheet == document.Worksheets.ActiveWorksheet)
            {
                active = workbook.NumberOfSheets;
            }
            WriteSheet(worksheet, workbook, workbook.CreateSheet(worksheet.Name), styles);
        }
        if (workbook.NumberOfSheets > 0)
        {
            workbook.SetActiveSheet(active);
            workbook.SetSelectedTab(active);
        }
    }

    private static void WriteSheet(ExcelWorksheet worksheet, IWorkbook workbook, ISheet sheet, Dictionary<CellFormatInfo, ICellStyle> styles)
    {
        for (int c = 0; c < worksheet.Columns.Count; c++)
        {
            ExcelColumn column = worksheet.Columns[c];
            if (column.Width != ExcelColumn.DefaultWidth)
            {
                sheet.SetColumnWidth(c, Math.Min(column.Width, 255 * 256));
            }
            if (column.Hidden)
            {
                sheet.SetColumnHidden(c, true);
            }
        }
        for (int r = 0; r < worksheet.Rows.Count; r++)
        {
            ExcelRow excelRow = worksheet.Rows[r];
            ExcelCellCollection cells = excelRow.GetCells();
            IRow row = null;
            if (excelRow.Height != ExcelRow.DefaultHeight || excelRow.Hidden)
            {
                row = sheet.CreateRow(r);
                if (excelRow.Height != ExcelRow.DefaultHeight)
                {
                    row.Height = (short)excelRow.Height;
                }
                row.ZeroHeight = excelRow.Hidden;
            }
            for (int c = 0; c < cells.Count; c++)
            {
                ExcelCell excelCell = cells[c];
                CellRange merged = excelCell.MergedRange;
                // A merged value is written once, into the top-left cell; the style goes to all.
                bool owner = merged == null || (merged.FirstRowIndex == r && merged.FirstColumnIndex == c);
                object value = owner ? excelCell.Value : null;
                string formula = owner ? excelCell.Formula : null;
                bool styled = merged != null ? !merged.IsStyleDefault : !excelCell.IsStyleDefault;
                if (value == null && formula == null && !styled)
                {
                    continue;
                }
                if (row == null)
                {
                    row = sheet.CreateRow(r);
                }
                ICell cell = row.CreateCell(c);
                if (formula != null)
                {
                    cell.SetCellFormula(formula.StartsWith("=") ? formula.Substring(1) : formula);
                }
                WriteValue(cell, value);
                if (styled || value is DateTime)
                {
                    cell.CellStyle = GetStyle(workbook, excelCell.Style, value is DateTime, styles);
                }
            }
        }
        foreach (CellRange2 range in worksheet.GetMergedRanges())
        {
            sheet.AddMergedRegion(new CellRangeAddress(range.FirstRowIndex, range.LastRowIndex, range.FirstColumnIndex, range.LastColumnIndex));
        }
        if (worksheet.Pictures.Count > 0)
        {
            var drawing = sheet.CreateDrawingPatriarch();
            foreach (ExcelPicture picture in worksheet.Pictures)
            {
                int index = workbook.AddPicture(picture.ImageBytes, ToPictureType(picture.PictureFormat));
                drawing.CreatePicture(GetAnchor(worksheet, workbook, sheet, picture), index);
            }
        }
    }

    private static void WriteValue(ICell cell, object value)
    {
        if (value == null || value is DBNull)
        {
            return;
        }
        if (value is string || value is char || value is System.Text.StringBuilder || value is RichText)
        {
            cell.SetCellValue(value.ToString());
        }
        else if (value is bool)
        {
            cell.SetCellValue((bool)value);
        }
        else if (value is DateTime)
        {
            cell.SetCellValue((DateTime)value);
        }
        else if (value.GetType().IsEnum)
        {
            cell.SetCellValue(value.ToString());
        }
        else
        {
            cell.SetCellValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// One NPOI style for each record of the document's style table.
    /// </summary>
    private static ICellStyle GetStyle(IWorkbook workbook, CellStyle style, bool isDate, Dictionary<CellFormatInfo, ICellStyle> styles)
    {
        CellFormatInfo record = style.GetStyleData();
        ICellStyle target;
        if (styles.TryGetValue(record, out target))
        {
            return target;
        }
        target = workbook.CreateCellStyle();
        target.Alignment = (NPOI.SS.UserModel.HorizontalAlignment)(int)style.HorizontalAlignment;
        target.VerticalAlignment = (NPOI.SS.UserModel.VerticalAlignment)(int)style.VerticalAlignment;
        target.WrapText = style.WrapText;
        target.Indention = (short)style.Indentation;
        target.IsLocked = style.Locked;
        string numberFormat = style.NumberFormat;
        if (string.IsNullOrEmpty(numberFormat) && isDate)
        {
            numberFormat = BuiltinFormats.GetBuiltinFormat(14);
        }
        if (!string.IsNullOrEmpty(numberFormat))
        {
            target.DataFormat = workbook.CreateDataFormat().GetFormat(numberFormat);
        }
        if (style.Fill.FillStyle != FillPattern.None)
        {
            target.FillPattern = (NPOI.SS.UserModel.FillPattern)(int)style.Fill.FillStyle;
            SetFillColors(workbook, target, style.Fill.ForegroundColor, style.Fill.BackgroundColor);
        }
        IFont font = workbook.CreateFont();
        font.FontName = style.Font.Name;
        font.FontHeight = style.Font.Size * 20;
        font.IsBold = style.Font.Weight >= 600;
        font.IsItalic = style.Font.Italic;
        font.IsStrikeout = style.Font.Strikeout;
        font.Underline = (FontUnderlineType)(int)style.Font.UnderlineStyle;
        SetFontColor(workbook, font, style.Font.Color);
        target.SetFont(font);
        WriteBorder(workbook, target, style.Borders[SingleBorder.Top], NPOI.XSSF.UserModel.Extensions.BorderSide.TOP);
        WriteBorder(workbook, target, style.Borders[SingleBorder.Bottom], NPOI.XSSF.UserModel.Extensions.BorderSide.BOTTOM);
        WriteBorder(workbook, target, style.Borders[SingleBorder.Left], NPOI.XSSF.UserModel.Extensions.BorderSide.LEFT);
        WriteBorder(workbook, target, style.Borders[SingleBorder.Right], NPOI.XSSF.UserModel.Extensions.BorderSide.RIGHT);
        styles.Add(record, target);
        return target;
    }

    private static void SetFillColors(IWorkbook workbook, ICellStyle target, SKColor foreground, SKColor background)
    {
        XSSFCellStyle xssfStyle = target as XSSFCellStyle;
        if (xssfStyle != null)
        {
            xssfStyle.SetFillForegroundColor(ToXssfColor(foreground));
            xssfStyle.SetFillBackgroundColor(ToXssfColor(background));
            return;
        }
        target.FillForegroundColor = ToPaletteIndex(workbook, foreground);
        target.FillBackgroundColor = ToPaletteIndex(workbook, background);
    }

    private static void SetFontColor(IWorkbook workbook, IFont font, SKColor color)
    {
        XSSFFont xssfFont = font as XSSFFont;
        if (xssfFont != null)
        {
            xssfFont.SetColor(ToXssfColor(color));
            // XSSFFont.SetColor keeps only the RGB bytes: the alpha byte is put back.
            xssfFont.GetCTFont().GetColorArray(0).SetRgb(new byte[] { color.Alpha, color.Red, color.Green, color.Blue });
            return;
        }
        font.Color = ToPaletteIndex(workbook, color);
    }

    private static void WriteBorder(IWorkbook workbook, ICellStyle target, CellBorder border, NPOI.XSSF.UserModel.Extensions.BorderSide side)
    {
        if (border.LineStyle == LineStyle.None)
        {
            return;
        }
        BorderStyle lineStyle = (BorderStyle)(int)border.LineStyle;
        XSSFCellStyle xssfStyle = target as XSSFCellStyle;
        short index = xssfStyle != null ? (short)0 : ToPaletteIndex(workbook, border.LineColor);
        switch (side)
        {
            case NPOI.XSSF.UserModel.Extensions.BorderSide.TOP:
                target.BorderTop = lineStyle;
                target.TopBorderColor = index;
                break;
            case NPOI.XSSF.UserModel.Extensions.BorderSide.BOTTOM:
                target.BorderBottom = lineStyle;
                target.BottomBorderColor = index;
                break;
            case NPOI.XSSF.UserModel.Extensions.BorderSide.LEFT:
                target.BorderLeft = lineStyle;
                target.LeftBorderColor = index;
                break;
            default:
                target.BorderRight = lineStyle;
                target.RightBorderColor = index;
                break;
        }
        if (xssfStyle != null)
        {
            xssfStyle.SetBorderColor(side, ToXssfColor(border.LineColor));
        }
    }

    /// <summary>
    /// Written as ARGB, as XLSX keeps colours: without the alpha byte a reader takes the first
    /// byte as alpha, and black text ("000000") comes out transparent.
    /// </summary>
    private static XSSFColor ToXssfColor(SKColor color)
    {
        return new XSSFColor(new byte[] { color.Alpha, color.Red, color.Green, color.Blue });
    }

    /// <summary>
    /// XLS keeps colours in a palette of 56: the nearest one is used.
    /// </summary>
    private static short ToPaletteIndex(IWorkbook workbook, SKColor color)
    {
        return ((HSSFWorkbook)workbook).GetCustomPalette().FindSimilarColor(color.Red, color.Green, color.Blue).Indexed;
    }

    /// <summary>
    /// Anchor of a picture; offsets are EMUs in XLSX and parts of the cell in XLS.
    /// </summary>
    private static IClientAnchor GetAnchor(ExcelWorksheet worksheet, IWorkbook workbook, ISheet sheet, ExcelPicture picture)
    {
        IClientAnchor anchor = workbook.GetCreationHelper().CreateClientAnchor();
        AnchorCell topLeft = picture.TopLeftCell;
        AnchorCell bottomRight = picture.BottomRightCell ?? new AnchorCell(worksheet.Columns[topLeft.Column.Index + 1], worksheet.Rows[topLeft.Row.Index + 1], 0, 0);
        bool emu = sheet is XSSFSheet;
        anchor.Col1 = topLeft.Column.Index;
        anchor.Row1 = topLeft.Row.Index;
        anchor.Col2 = bottomRight.Column.Index;
        anchor.Row2 = bottomRight.Row.Index;
        anchor.Dx1 = emu ? (int)topLeft.ColumnOffset : ToHssfOffset(topLeft.ColumnOffset / EmuPerPoint / ColumnWidthPoints(worksheet, anchor.Col1) * 1024, 1023);
        anchor.Dy1 = emu ? (int)topLeft.RowOffset : ToHssfOffset(topLeft.RowOffset / EmuPerPoint / RowHeightPoints(worksheet, anchor.Row1) * 256, 255);
        anchor.Dx2 = emu ? (int)bottomRight.ColumnOffset : ToHssfOffset(bottomRight.ColumnOffset / EmuPerPoint / ColumnWidthPoints(worksheet, anchor.Col2) * 1024, 1023);
        anchor.Dy2 = emu ? (int)bottomRight.RowOffset : ToHssfOffset(bottomRight.RowOffset / EmuPerPoint / RowHeightPoints(worksheet, anchor.Row2) * 256, 255);
        anchor.AnchorType = AnchorType.MoveAndResize;
        return anchor;
    }

    private static int ToHssfOffset(double value, int maximum)
    {
        if (double.IsNaN(value) || value < 0)
        {
            return 0;
        }
        return (int)Math.Min(value, maximum);
    }
}
