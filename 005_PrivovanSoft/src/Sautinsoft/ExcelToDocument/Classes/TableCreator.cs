using System;
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.ExcelToDocument.Classes;
using PrivovanSoft.ExcelToDocument.Helpers;
using System.Collections.Generic;

namespace Sautinsoft.ExcelToDocument.Classes
{
    /// <summary>
    /// Turns one table region of a worksheet into a fixed-size document table and joins merged
    /// ranges.
    /// </summary>
    internal class TableCreator : ITableCreator
    {
        protected DocumentCore _doc;
        protected ConvertOptions _options;

        internal TableCreator(DocumentCore doc, ConvertOptions options)
        {
            _doc = doc;
            _options = options;
        }

        public void CreateTable(ExcelWorksheet worksheet, Section section, CellsRange tableCellsRange, Tuple<Dictionary<int, double>, Dictionary<int, double>> colsRowsDim)
        {
            /// Mini stuct for work
            CellsRange mergedCell;

            /// Creates table
            Table table = new Table(_doc, tableCellsRange.End.Row - tableCellsRange.Start.Row + 1, tableCellsRange.End.Column - tableCellsRange.Start.Column + 1);
            // Auto-fit is turned off so the column widths and row heights copied from the sheet
            // are kept.
            table.TableFormat.AutomaticallyResizeToFitContents = false;

            int k;
            // Counts cells already removed from each table row, so later column indexes in that
            // row can be shifted left to find the surviving cell.
            int[] deleteCounter = new int[tableCellsRange.End.Row - tableCellsRange.Start.Row + 1];
            // Sizes are set while every row still has its full cell count; after merges remove
            // cells, column index j would no longer match the sheet column.
            SetTableCellsWidthHeight(table, tableCellsRange, colsRowsDim);

            // Each merged range is first clipped to the table region; a range that collapses to
            // one cell needs no merge.
            foreach (string excelRange in worksheet.MergedCells)
            {
                /// Create helpers object
                ExcelAddress mergedCellExcelAddress = new ExcelAddress(excelRange);
                mergedCell = TableHelper.GetMergedCellInTable(tableCellsRange, mergedCellExcelAddress);
                int columnSpan;
                int rowSpan;

                /// Number of columns and rows which must be merged
                columnSpan = mergedCell.End.Column - mergedCell.Start.Column;
                rowSpan = mergedCell.End.Row - mergedCell.Start.Row;

                if (columnSpan != 0 || rowSpan != 0)
                {
                    // Index of the merge's first cell, shifted by cells that earlier merges removed
                    // from its row.
                    int anchor = mergedCell.Start.Column - tableCellsRange.Start.Column - deleteCounter[mergedCell.Start.Row - tableCellsRange.Start.Row];
                    /// Merge columns 
                    if (columnSpan != 0)
                    {
                        /// Merge main cell to right
                        table.Rows[mergedCell.Start.Row - tableCellsRange.Start.Row].Cells[anchor].ColumnSpan
                            = mergedCell.End.Column - mergedCell.Start.Column + 1;

                        /// Delete cells from all rows that must be merged(by columns)
                        for (k = 0; k <= mergedCell.End.Row - mergedCell.Start.Row; k++)
                        {
                            /// Cycle for deleting cells on change index
                            int first = mergedCell.Start.Column - tableCellsRange.Start.Column - deleteCounter[mergedCell.Start.Row - tableCellsRange.Start.Row + k] + 1;
                            for (int i = 0; i < mergedCell.End.Column - mergedCell.Start.Column; i++)
                            {
                                // The cell right of the merge's first cell (after the cells earlier
                                // merges removed from this row) is removed repeatedly; each removal
                                // shifts the next one into that index. For a merge of columns 2 to
                                // 4, two cells are removed from every covered row.
                                table.Rows[mergedCell.Start.Row - tableCellsRange.Start.Row + k].Cells.RemoveAt(first);
                                deleteCounter[mergedCell.Start.Row - tableCellsRange.Start.Row + k]++;
                            }
                        }
                    }

                    /// Vertical merge
                    if (rowSpan != 0)
                    {
                        table.Rows[mergedCell.Start.Row - tableCellsRange.Start.Row].Cells[anchor].RowSpan
                            = mergedCell.End.Row - mergedCell.Start.Row + 1;
                    }
                }
            }

            /// Adds table to section
            section.Blocks.Add(table);
        }

        /// <summary>
        /// Row heights are exact and widths are in points; the dimension dictionaries are keyed by
        /// 1-based sheet row and column, hence the "- 1" offsets from 0-based table indexes.
        /// </summary>
        protected void SetTableCellsWidthHeight(Table table, CellsRange TableRange, Tuple<Dictionary<int, double>, Dictionary<int, double>> colsRowsDim)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows[i].RowFormat.Height = new TableRowHeight(colsRowsDim.Item2[i + TableRange.Start.Row - 1], HeightRule.Exact);

                for (int j = 0; j < table.Rows[i].Cells.Count; j++)
                {
                    table.Rows[i].Cells[j].CellFormat.PreferredWidth = new TableWidth(colsRowsDim.Item1[j + TableRange.Start.Column - 1], TableWidthUnit.Point);
                }
            }
        }
    }
}
