/*
 * Splits a worksheet's used area into a grid of pages, multiplying column widths and row heights
 * by the scale taken from options.C(). BuildRowMap groups consecutive columns while their scaled
 * widths fit within page.u(), and rows while their scaled heights fit within page.Z(). It then
 * pairs every row group with every column group into a CellBounds keyed by page number.
 */
namespace PrivovanSoft.Excel
{
    internal class ScaledPageLayout : WorksheetConverter
    {
        protected double scale = 1;

        internal ScaledPageLayout(DocumentContext context, MappingOptions options) : base(context, options)
        {
            scale = options.C();
        }
        /// <summary>
        /// It gets scaling or zoom of an Excel worksheet. Normal is 1.
        /// </summary>
        /// <returns></returns>
        internal override double GetScaleFactor() { return scale; }

        internal override System.Collections.Generic.Dictionary<int, CellBounds> BuildRowMap(ExcelWorksheet worksheet)
        {
            System.Collections.Generic.Dictionary<int, CellBounds> pages = new System.Collections.Generic.Dictionary<int, CellBounds>();

            CellBounds bounds = SheetMetrics.GetDrawingBounds(worksheet, this.Options.lej());
            System.Drawing.Size size = SheetMetrics.GetUsedSize(worksheet, this.Options.lej());
            System.Tuple < System.Collections.Generic.Dictionary<int, double>, 
               System.Collections.Generic.Dictionary<int, double>> sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, this.Options.lej(), 1d);

            PageMetrics page = HeaderFooterRenderer.GetPageBounds(this.Options, PageSetupFlag.None);

            // The split is greedy: the first column of each page always fits, and a column opens a
            // new page once the running width exceeds page.u() by 0.001 or more. With page.u() at
            // 100 and widths 40, 40, 40, the third column starts page two, and the first group
            // covers two columns.
            double usedWidth = 0;
            System.Collections.Generic.List<System.Tuple<int, int>> columns = new System.Collections.Generic.List<System.Tuple<int, int>>();
            int start = bounds.Z().Z();
            for (int i = 0; i < size.Width; i++)
            {
                double w = sizes.Item1[SheetMetrics.GetUsedRange(worksheet, this.Options.lej()).FirstColumnIndex + i - 1] * scale;
                if (i == 0 || usedWidth + w - page.u() < 0.001)
                {
                    usedWidth += w;
                    continue;
                }
                else
                {
                    usedWidth = w;
                    columns.Add(new System.Tuple<int, int>(start, i - 1 + bounds.Z().Z()));
                    start = i + bounds.Z().Z();
                }
            }

            // Closes the last, still open group; all indices are offset by bounds.Z().Z().
            if (start != size.Width + bounds.Z().Z())
                columns.Add(new System.Tuple<int, int>(start, size.Width + bounds.Z().Z() - 1));

            double usedHeight = 0;
            System.Collections.Generic.List<System.Tuple<int, int>> rows = new System.Collections.Generic.List<System.Tuple<int, int>>();
            start = bounds.Z().u();
            for (int i = 0; i < size.Height; i++)
            {
                double h = sizes.Item2[bounds.Z().u() + i - 1] * scale;
                // Rows break with no tolerance: a row fits only while the running height stays at
                // or below page.Z().
                if (i == 0 || usedHeight + h <= page.Z())
                {
                    usedHeight += h;
                    continue;
                }
                else
                {
                    usedHeight = h;
                    rows.Add(new System.Tuple<int, int>(start, i - 1 + bounds.Z().u()));
                    start = i + bounds.Z().u();
                }
            }
            if (start != size.Height + bounds.Z().u())
                rows.Add(new System.Tuple<int, int>(start, size.Height + bounds.Z().u() - 1));

            // Keys run across first. With 2 column groups and 3 row groups, row group 1 and column
            // group 0 give key 0 + 1 * 2 = 2.
            for (int j = 0; j < rows.Count; j++)
                for (int i = 0; i < columns.Count; i++)
                {
                    CellBounds cell = new CellBounds();
                    cell.Z(new CellPosition2(columns[i].Item1, rows[j].Item1));
                    cell.u(new CellPosition2(columns[i].Item2, rows[j].Item2));
                    pages.Add(i + j * columns.Count, cell);
                }
            
            return pages;
        }
    }
}
