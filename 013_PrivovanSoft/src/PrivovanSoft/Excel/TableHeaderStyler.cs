/*
 * Applies banded table formatting, using SkiaSharp colors, to one row of a cell range per call.
 * Each method handles one color scheme. Row number 1 gets a header fill and thick border, even row
 * numbers get a band fill, and some schemes also fill odd rows or add thin edges. Only the cells
 * in range.FirstRowIndex are touched, so a whole table takes one call per row. Every write is
 * guarded by a None check, so existing formatting survives and, within one call, the first
 * assignment to a property wins.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel
{
    internal sealed partial class TableHeaderStyler
    {

        /// <summary>
        /// Gray scheme. The header fill is (165,165,165) with a thick white bottom. Even rows get
        /// the band (219,219,219) and odd rows get (237,237,237). Finally every side still unset
        /// gets a thin white edge.
        /// </summary>
        private static void ApplyGrayTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			// Cells are indexed as [row, column] below, and the row is always range.FirstRowIndex.
			// A range taller than one row therefore only has its top row styled.
			var worksheet = range.Z();
            // Header case. Since 1 is also odd, the odd-row branch further down runs for row 1 as
            // well, but it finds the header fill already present and leaves it.
            if (rowNumber == 1)
            {
                // Covers every column from FirstColumnIndex to LastColumnIndex inclusive. If the
                // first index exceeds the last, the loop runs zero times and nothing is changed.
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    // A fill is applied only where the cell has none, so a fill set earlier by the
                    // caller or by another style call is kept.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(165, 165, 165));
                    
                    // The thick bottom is set here, before the thin-border loop at the end. That
                    // loop skips sides that are no longer None, so the header keeps its thick
                    // edge. Reversing the order would leave the header with a thin bottom.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        // The color is set inside the same guard as the style, so a border that
                        // already existed keeps both its line style and its color.
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                    }
                }
            }
            // Even row numbers, including 0, get the darker band. For a negative odd number, C# %
            // yields -1, so neither this branch nor the odd one applies and the row gets no band
            // fill.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(219, 219, 219));
                }
            }
            // Odd row numbers get the lighter band. Row 1 also enters here, but each cell is
            // skipped because the header fill is already set.
            if (rowNumber % 2 == 1)
            {
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.SetSolid(new SKColor(237, 237, 237));
                }
            }
            //Cell borders.
            for (int type5 = range.FirstColumnIndex; type5 <= range.LastColumnIndex; type5++)
            {
                // Adds thin white edges on each side that is still None. For a header cell with no
                // prior formatting, the bottom is already Thick, so only the top, left and right
                // become Thin.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                }
                // The top edge follows the same rule. Any top style set before this call, even
                // Thin in another color, is left as it was.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 255, 255);
                }
                // The left and right edges are checked per cell. Adjacent cells in the row each
                // get their own facing edge, so the shared boundary is written on both cells.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineColor = new SKColor(255, 255, 255);
                }
            }
        }
        /// <summary>
        /// Gold scheme with the same flow as the gray method. The header fill is (255,192,0) with a
        /// thick white bottom, the even band is (255,230,153) and the odd band is (255,242,204).
        /// Thin white edges then go on any unset side.
        /// </summary>
        private static void ApplyGoldTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // For row 1 the header fill is applied first, so the odd-row branch below finds the
            // fill already set and changes nothing.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(255, 192, 0));
                    
                    // The thick white bottom must precede the thin loop, because the thin loop
                    // only fills sides that are still None.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                    }
                }
            }
            // Even numbers, including 0, take the stronger gold band. Negative odd numbers match
            // neither band, since % returns -1 for them.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(255, 230, 153));
                }
            }
            // Example: for rowNumber 3 with no prior fill, 3 % 2 is 1, so every cell in the row
            // gets (255,242,204).
            if (rowNumber % 2 == 1)
            {
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.SetSolid(new SKColor(255, 242, 204));
                }
            }
            //Cell borders.
            for (int type5 = range.FirstColumnIndex; type5 <= range.LastColumnIndex; type5++)
            {
                // Thin white edges on all four sides where none is set. A data row with no prior
                // borders ends up with Thin on every side.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineColor = new SKColor(255, 255, 255);
                }
            }
        }
        /// <summary>
        /// Blue scheme, structured like the gray and gold methods. The header fill is (91,155,213)
        /// with a thick white bottom, even rows get (189,215,238) and odd rows get (221,235,247).
        /// Thin white edges close any unset side.
        /// </summary>
        private static void ApplyBlueTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // Header handling runs first so that its fill and thick bottom claim those properties
            // before the band and thin-border passes.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(91, 155, 213));

                    // Only a bottom with LineStyle None is replaced. A header cell that already
                    // had a thin bottom keeps it and does not become thick.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                    }
                }
            }
            // Even row numbers use the deeper band, so rows 2, 4, 6 alternate with the odd-row
            // band on rows 3, 5, 7.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(189, 215, 238));
                }
            }
            // Row 1 satisfies this test as well, but its cells are already filled, so the header
            // color is not overwritten.
            if (rowNumber % 2 == 1)
            {
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.SetSolid(new SKColor(221, 235, 247));
                }
            }
            //Cell borders.
            for (int type5 = range.FirstColumnIndex; type5 <= range.LastColumnIndex; type5++)
            {
                // The closing pass sets thin white on each still-empty side. Its order after the
                // header block is what keeps the header's bottom thick.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineColor = new SKColor(255, 255, 255);
                }
            }
        }
        /// <summary>
        /// Green scheme, built like the other three white-edged schemes. The header fill is
        /// (112,173,71) with a thick white bottom, even rows get (198,224,180) and odd rows get
        /// (226,239,218). Thin white edges then fill in every unset side.
        /// </summary>
        private static void ApplyGreenTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // For the header row, the fill and thick bottom are written here first. Later passes
            // only touch properties that are still None.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(112, 173, 71));

                    // The thick bottom is set inside the same column loop as the header fill, so
                    // each header cell is finished before the next column.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                    }
                }
            }
            // Even row numbers, 0 included, get the stronger green. For rowNumber -3, % gives -1,
            // so no band is applied.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(198, 224, 180));
                }
            }
            // Odd rows get the paler green. For row 1 this is a no-op per cell because the header
            // fill is present.
            if (rowNumber % 2 == 1)
            {
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Fill.SetSolid(new SKColor(226, 239, 218));
                }
            }
            //Cell borders.
            for (int type5 = range.FirstColumnIndex; type5 <= range.LastColumnIndex; type5++)
            {
                // Every side left at None becomes thin white. Example: an odd row whose left edge
                // the caller had set to Thick keeps that edge, while the other three sides become
                // Thin.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 255, 255);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineColor = new SKColor(255, 255, 255);
                }
            }
        }
        /// <summary>
        /// Black scheme. The header is filled black with a thick black bottom, and even rows get
        /// (217,217,217) while odd data rows get no fill. When addThickBottomBorder is true a thick
        /// black bottom is added. Thin black edges then go on any unset side.
        /// </summary>
        private static void ApplyBlackTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // Header block. Its thick bottom is black, matching the fill, rather than the white
            // used by the gray, gold, blue and green schemes.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(0, 0, 0));

                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                }
            }
            // There is no odd-row branch in this scheme, so odd rows above 1 keep whatever fill
            // they had, or none.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(217, 217, 217));
                }
            }
            //Bottom border.
            if (addThickBottomBorder == true) 
            {
                // Runs only when addThickBottomBorder is true, and before the thin loop, so the
                // thick edge claims the bottom. For the header the bottom is already Thick from
                // the first block, so nothing changes there.
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                }
            }
            // Thin black on every side still None. For an even row with no prior borders, the flag
            // false gives fill 217 and four thin edges. The flag true gives the same, except the
            // bottom is Thick.
            for (int type5 = range.FirstColumnIndex; type5 <= range.LastColumnIndex; type5++)
            {
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                }
                // Top, left and right are never set thick by this method, so on data rows they end
                // up Thin unless the caller had already set them.
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Top].LineColor = new SKColor(0, 0, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Left].LineColor = new SKColor(0, 0, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, type5].Style.Borders[SingleBorder.Right].LineColor = new SKColor(0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Dark blue scheme. The header fill is (68,114,196) with thick black top and bottom edges,
        /// and even rows get (217,217,217). An optional thick black bottom follows. No thin-edge
        /// pass exists, so data rows only get a border when the flag is set.
        /// </summary>
        private static void ApplyDarkBlueTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // For the header, both the top and bottom edges become thick black where unset, while
            // left and right stay as they were.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(68, 114, 196));

                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                    // The thick top on the header sits alongside its thick bottom. A row above the
                    // table is not touched, so only this cell's own top edge is drawn.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineColor = new SKColor(0, 0, 0);
                    }
                    
                }
            }
            // Even row numbers, including 0, get the gray band. Odd data rows keep their existing
            // fill.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(217, 217, 217));
                }
            }
            //Bottom border.
            if (addThickBottomBorder == true)
            {
                // Applies only when the flag is true. Example: row 4 with the flag set and no
                // prior borders gets fill 217 and a thick black bottom, with no other edges.
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Orange scheme, identical in flow to the dark blue one. The header fill is (237,125,49)
        /// with thick black top and bottom, even rows get (217,217,217), and a thick black bottom
        /// is added when requested.
        /// </summary>
        private static void ApplyOrangeTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // Header cells get their fill and both thick edges in one column pass. Any of these
            // already set by the caller are kept.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(237, 125, 49));

                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                    // Only the top side is checked here. A header cell that already had a top
                    // border keeps its style and color.
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineColor = new SKColor(0, 0, 0);
                    }

                }
            }
            // Odd data rows receive no fill from this method. Banding comes only from the even
            // rows.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(217, 217, 217));
                }
            }
            //Bottom border.
            if (addThickBottomBorder == true)
            {
                // With the flag false, data rows in this scheme get no borders at all. With it
                // true, only the bottom edge is made thick.
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Gray boxed scheme. It uses the same header fill as the gray method, (165,165,165), but
        /// with thick black top and bottom instead of a thick white bottom. Even rows get
        /// (217,217,217), an optional thick black bottom follows, and no thin edges are added.
        /// </summary>
        private static void ApplyGrayBoxedTableStyle(CellRange range, int rowNumber, bool addThickBottomBorder)
        {
			var worksheet = range.Z();
            // Header case. Fill and borders are written only where they are None, so calling this
            // again on the same row changes nothing.
            if (rowNumber == 1)
            {
                for (int type2 = range.FirstColumnIndex; type2 <= range.LastColumnIndex; type2++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Fill.SetSolid(new SKColor(165, 165, 165));

                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                    if (worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type2].Style.Borders[SingleBorder.Top].LineColor = new SKColor(0, 0, 0);
                    }

                }
            }
            // Even rows only. Odd rows other than the header are left without a fill from this
            // method.
            if (rowNumber % 2 == 0)
            {
                for (int type3 = range.FirstColumnIndex; type3 <= range.LastColumnIndex; type3++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.FillStyle == FillStyle.None)
                        worksheet.Cells[range.FirstRowIndex, type3].Style.Fill.SetSolid(new SKColor(217, 217, 217));
                }
            }
            //Bottom border.
            if (addThickBottomBorder == true)
            {
                // The thick black bottom for data rows. For the header row it is already present
                // from the first block, so the guard skips it.
                for (int type4 = range.FirstColumnIndex; type4 <= range.LastColumnIndex; type4++)
                {
                    if (worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, type4].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                    }
                }
            }
        }
    }
}
