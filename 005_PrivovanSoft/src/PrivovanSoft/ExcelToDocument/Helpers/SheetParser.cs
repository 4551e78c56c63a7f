/*
 * Fills a document table from one worksheet: preferred column widths go on the cells of the first
 * row, row heights on each row, and plain cell text goes in as grey runs. Each sizing method walks
 * the used range from SheetHelper.GetSheetDimension, cut to ColumnsToConvertLimit columns. It maps
 * sheet indexes to table indexes by subtracting the range start, so the table must already hold a
 * row and a cell for each sheet position.
 */
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.Drawing;
using System.Linq;
using System.Text;

namespace PrivovanSoft.ExcelToDocument.Helpers
{
    internal class SheetParser
    {
        private ExcelWorksheet sheet;
        /// <summary>
        /// Column cap passed to GetSheetDimension; columns past it are left out.
        /// </summary>
        private int columnsToConvertLimit = 1000;

        internal SheetParser(ExcelWorksheet sheet)
        {
            this.sheet = sheet;
        }

        internal int ColumnsToConvertLimit { get => columnsToConvertLimit; set => columnsToConvertLimit = value; }



        /// <summary>
        /// Any exception, including a first row with too few cells, ends the loop and is swallowed,
        /// so widths already set stay in place.
        /// </summary>
        internal void SetTableColumnsWidthByXlsx(PrivovanSoft.Document.Tables.Table table)
        {
            if (table.Rows.Count < 1)
            {
                return;
            }
            try
            {
                ExcelAddressBase dim = SheetHelper.GetSheetDimension(this.sheet, this.ColumnsToConvertLimit);
                for (int colIndex = dim.Start.Column; colIndex <= dim.End.Column; colIndex++)
                {
                    ExcelColumn column = this.sheet.Column(colIndex);
                    // Uses a fixed 7 where SheetHelper.GetColumnWidth uses MaxFontWidth, and does
                    // not truncate the pixels: width 8.43 gives (2158.08 + 18) / 256 * 7 ≈ 59.5
                    // px.
                    double widthOfColumn = LengthUnitConverter.Convert(((256 * column.Width + Math.Truncate(18.285714285714285)) / 256) * 7, LengthUnit.Pixel, LengthUnit.Point);
                    table.Rows[0].Cells[colIndex - dim.Start.Column].CellFormat.PreferredWidth = new PrivovanSoft.Document.Tables.TableWidth(widthOfColumn, TableWidthUnit.Point);
                }
            }
            catch (Exception)
            { }
        }

        internal void SetTableRowsHeightByXlsx(PrivovanSoft.Document.Tables.Table table)
        {
            try
            {
                ExcelAddressBase dim = SheetHelper.GetSheetDimension(this.sheet, this.ColumnsToConvertLimit);
                for (int rowIndex = dim.Start.Row; rowIndex <= dim.End.Row; rowIndex++)
                {
                    ExcelRow row = this.sheet.Row(rowIndex);
                    double height = LengthUnitConverter.Convert(row.Height * 1.33, LengthUnit.Pixel, LengthUnit.Point);
                    table.Rows[rowIndex - dim.Start.Row].RowFormat.Height = new TableRowHeight(row.Height, HeightRule.AtLeast);
                }
            }
            catch (Exception)
            { }
        }

        internal void SetTableCellsValueByXlsx(PrivovanSoft.Document.Tables.Table table)
        {
        }

        /// <summary>
        /// col and row are zero-based table positions, shifted by 1 onto the sheet's one-based
        /// cells. Only a cell that is not rich text and has a value gets a paragraph, so other
        /// cells stay empty.
        /// </summary>
        internal void SetCellValue(int col, int row, PrivovanSoft.Document.Tables.TableCell cell)
        {
            if (!sheet.Cells[row + 1, col + 1].IsRichText && sheet.Cells[row + 1, col + 1].Value != null)
            {
                var para = new Paragraph(cell.Document);
                var run = new Run(cell.Document, sheet.Cells[row + 1, col + 1].Value.ToString(), new CharacterFormat());
                run.CharacterFormat.FontColor = new PrivovanSoft.Document.Color(128, 128, 128);
                para.Inlines.Add(run);
                cell.Blocks.Add(para);
            }
        }
    }
}
