/*
 * Computes where a drawing sits, in points, relative to the table that contains its top-left
 * anchor. Cell positions become offsets by summing the column widths and row heights stored in
 * SheetData.sizesColsRows, from the table's first column or row up to the anchor, and the anchor's
 * EMU offsets are then added. The size comes either from the drawing's explicit size or from its
 * bottom-right anchor, measured against the same table. The file also maps border line styles to
 * document dash styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.ExcelToDocument.Classes;
using PrivovanSoft.ExcelToDocument.Helpers;
using Sautinsoft.ExcelToDocument.Models;
using eLineStyle = OfficeOpenXml.Drawing.eLineStyle;
using DLineDashStyle = PrivovanSoft.Document.Drawing.LineDashStyle;
using Rectangle = PrivovanSoft.Document.Drawing.Rectangle;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal class GraphicsHelper
    {
        ///
        /// Constructors
        ///
        public GraphicsHelper()
        {
        }
        ///
        /// Methods
        ///
        public static Rectangle GetPictureRect(ExcelDrawing draw, SheetData excelSheet)
        {
            double coordX;
            double coordY;
            // Holds a key of excelSheet.tables; -1 means that no table contains the anchor.
            var mergedCellNum = -1;

            double sizeX = 0;
            double sizeY = 0;

            coordX = draw.From.Column;
            coordY = draw.From.Row;

            // The zero-based anchor indexes are converted to one-based for the table lookup.
            mergedCellNum = GetTableNum(excelSheet.tables, (int)coordX + 1, (int)coordY + 1);
            // A drawing outside every table cannot be positioned, so the conversion stops with an
            // exception.
            if (mergedCellNum < 0) throw new Exception("Can't find table for picture: " + draw.Name);
            // Example: for a table starting at column 3 and an anchor in zero-based column 5, the
            // widths stored under keys 2, 3 and 4 are summed, which are the table's columns left
            // of the anchor. A zero anchor sums nothing.
            if (coordX == 0) coordX = 0;
            else coordX = LengthCells(excelSheet.sizesColsRows.Item1, excelSheet.tables[mergedCellNum].Start.Column - 1, (int)coordX - excelSheet.tables[mergedCellNum].Start.Column + 1);
            if (coordY == 0) coordY = 0;
            else coordY = LengthCells(excelSheet.sizesColsRows.Item2, excelSheet.tables[mergedCellNum].Start.Row - 1, (int)coordY - excelSheet.tables[mergedCellNum].Start.Row + 1);

            // The EMU offsets inside the anchor cell are added after the cell sums.
            coordX += EMUToPoints(draw.From.ColumnOff);
            coordY += EMUToPoints(draw.From.RowOff);

            // An explicit size takes precedence; otherwise the bottom-right anchor is measured
            // against the same table, and the size is the difference between the two points.
            if (draw.Size != null)
            {
                sizeX = EMUToPoints(draw.Size.Width);
                sizeY = EMUToPoints(draw.Size.Height);
            }
            else if (draw.To != null)
            {
                double x1;
                double y1;

                var x1cell = draw.To.Column;
                var y1cell = draw.To.Row;
                if (x1cell == 0) x1 = 0;
                else x1 = LengthCells(excelSheet.sizesColsRows.Item1, excelSheet.tables[mergedCellNum].Start.Column - 1, (int)x1cell - excelSheet.tables[mergedCellNum].Start.Column + 1);
                if (y1cell == 0) y1 = 0;
                else y1 = LengthCells(excelSheet.sizesColsRows.Item2, excelSheet.tables[mergedCellNum].Start.Row - 1, (int)y1cell - excelSheet.tables[mergedCellNum].Start.Row + 1);

                x1 += EMUToPoints(draw.To.ColumnOff);
                y1 += EMUToPoints(draw.To.RowOff);

                sizeX = x1 - coordX;
                sizeY = y1 - coordY;
            }
            else
            {
                throw new Exception("Invalid Picture whith Name: " + draw.Name);
            }
            return new Rectangle(coordX, coordY, sizeX, sizeY);
        }

        /// <summary>
        /// 360000 EMU make one centimetre, which is then converted to points; for example, 914400
        /// EMU is 2.54 cm, or 72 points.
        /// </summary>
        public static double EMUToPoints(double EMUcount) 
            => LengthUnitConverter.Convert(EMUcount / 360000, LengthUnit.Centimeter, LengthUnit.Point);

        /// <summary>
        /// Adds the values whose keys lie in [start, start + width); absent keys add nothing, and a
        /// width of zero or less gives 0.
        /// </summary>
        public static double LengthCells(Dictionary<int, double> dim, int start, int width) =>
            dim.Sum(x => (x.Key >= start && x.Key < width + start) ? x.Value : 0);

        /// <summary>
        /// Returns the key of the first table, in dictionary enumeration order, for which
        /// CellHelper.CheckInnerPoint accepts the one-based point, or -1 if none does.
        /// </summary>
        public static int GetTableNum(Dictionary<int, CellsRange> tables, int coordX, int coordY)
        {
            foreach (var table in tables)
            {
                if (CellHelper.CheckInnerPoint(table.Value, coordX, coordY))
                {
                    return table.Key;
                }
            }
            return -1;
        }

        /// <summary>
        /// Dash style conversion from Excel into Shape for borders
        /// </summary>
        /// <param name="excelBorderStyle">Excel border style to convert</param>
        public static DLineDashStyle ExcelBorderLineStyleToShapeDashStyle(eLineStyle? excelBorderStyle)
        {
            // Null or an unlisted style gives Solid; long and system variants map onto their short
            // dash counterpart.
            if (excelBorderStyle.HasValue)
            {
                switch (excelBorderStyle)
                {
                    case eLineStyle.Solid:
                        return DLineDashStyle.Solid;

                    case eLineStyle.Dot:
                    case eLineStyle.SystemDot:
                        return DLineDashStyle.Dot;

                    case eLineStyle.DashDot:
                    case eLineStyle.LongDashDot:
                    case eLineStyle.SystemDashDot:
                        return DLineDashStyle.DashDot;

                    case eLineStyle.LongDashDotDot:
                    case eLineStyle.SystemDashDotDot:
                        return DLineDashStyle.DashDotDot;

                    case eLineStyle.Dash:
                    case eLineStyle.LongDash:
                    case eLineStyle.SystemDash:
                        return DLineDashStyle.Dash;
                }
            }
            return DLineDashStyle.Solid;
        }
    }
}
