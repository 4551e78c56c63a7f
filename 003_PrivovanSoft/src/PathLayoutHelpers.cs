/*
 * Turns the vector shapes, raster tiles and positioned words held by a SkiaRenderer into page
 * structure. Dense clusters of shapes are rasterized into RasterTiles with SkiaSharp, neighbouring
 * tiles in the image list are composited into larger ones, and thin shapes beside words become
 * runs of cloned spacer words. Clusters of thin lines become Grids whose CellLayout cells take the
 * upright and rotated items inside them. BuildHierarchy splits an ElementList into rows and
 * columns by gaps, builds TextLineBoxes from words and packs them into LayoutBlocks, which
 * AssignBlockIndices gathers into ObjectRecords. Many steps edit the renderer's lists in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal static class PathLayoutHelpers
{
    /// <summary>
    /// Decides whether two CellAlignment values match, in tiers. If first.klo() holds, only
    /// second.klo() matters. Otherwise both klp() results must be the very same reference, and when
    /// that shared reference is non-null the kln() sequences decide element by element. With both
    /// klp() null, each side must produce three values through u(out, out, out), and every pair
    /// must differ by less than 0.015: 0.500 against 0.510 matches, while 0.500 against 0.520 does
    /// not.
    /// </summary>
    public static bool GeometriesEqual(CellAlignment first, CellAlignment second)
    {
        if (first.klo())
        {
            return second.klo();
        }
        // The (object) casts make this a reference comparison, so two separate klp() instances
        // never count as equal here, even with equal contents.
        if ((object)first.klp() != (object)second.klp())
        {
            return false;
        }
        if (first.klp() != null)
        {
            return first.kln().SequenceEqual(second.kln());
        }
        // If u(...) yields false for either side, the method falls through to false.
        if (first.u(out var firstRed, out var firstGreen, out var firstBlue) && second.u(out var secondRed, out var secondGreen, out var secondBlue))
        {
            return Math.Abs(firstRed - secondRed) < 0.015 && Math.Abs(firstGreen - secondGreen) < 0.015 && Math.Abs(firstBlue - secondBlue) < 0.015;
        }
        return false;
    }

    /// <summary>
    /// Splits source into clusters by chained proximity: an element joins a cluster when
    /// candidate.Z(member, tolerance) holds for any member already in it, so A–B and B–C links put
    /// A, B and C together even when A and C alone would fail the test. Each cluster is seeded with
    /// source[0], and every placed element's index goes to source.lko, so the caller's collection
    /// is changed by the call. The result holds one ElementCollection3 per cluster.
    /// </summary>
    private static ElementCollection3 ClusterElements(ElementCollection3 source, double tolerance)
    {
        ElementCollection3 clusters = new ElementCollection3();
        while (source.lkj() > 0)
        {
            ElementCollection3 cluster = new ElementCollection3();
            clusters.Z((Element2)cluster);
            cluster.Z(source[0]);
            source.lko(0);
            // start and end bound the members added in the previous pass; only those are compared
            // with what is left in source, so each member serves as current exactly once. The
            // do-loop ends when a pass adds nothing new or source has nothing left.
            int start = 0;
            do
            {
                int end = cluster.lkj();
                for (int i = start; i < end; i++)
                {
                    int j = 0;
                    Element3 current = cluster[i] as Element3;
                    // j is not advanced after lko(j), so index j is examined again; only a
                    // rejected candidate moves j forward.
                    while (j < source.lkj())
                    {
                        Element3 candidate = source[j] as Element3;
                        if (candidate.Z(current, tolerance))
                        {
                            cluster.Z((Element2)candidate);
                            source.lko(j);
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
                start = end;
            }
            while (start < cluster.lkj() && source.lkj() > 0);
            // EaFgZ runs once per cluster, after its membership is final.
            cluster.EaFgZ();
        }
        return clusters;
    }

    /// <summary>
    /// Rasterizes a cluster of Element3 shapes into one RasterTile. The canvas covers the cluster's
    /// M() by t() extent plus the largest shape u() as padding, scaled by 200/72: an extent of 72
    /// by 36 with a largest u() of 2 gives 74/72*200 = 205.6 and 38/72*200 = 105.6, truncated to a
    /// 205 by 105 bitmap. Returns null when the cluster has no Element3 or either pixel size is
    /// exactly zero; once created, the bitmap is disposed in the finally block.
    /// </summary>
    private static RasterTile RenderVectorTile(ElementCollection3 cluster)
    {
        Element3[] shapes = cluster.lkg().OfType<Element3>().ToArray();
        if (shapes.Length == 0)
        {
            return null;
        }
        // Half of this padding lands on each side of the cluster: the canvas offsets below and the
        // tile bounds set after drawing both use strokeWidth / 2.
        double strokeWidth = shapes.Max(shape => shape.u());
        double width = cluster.M() + strokeWidth;
        double height = cluster.t() + strokeWidth;
        // The same 200/72 factor is used by MergeRasterTiles, so tiles from both paths share one
        // pixel-per-unit ratio.
        double pixelWidth = width / 72d * 200d;
        double pixelHeight = height / 72d * 200d;
        if (pixelWidth == 0.0 || pixelHeight == 0.0)
        {
            return null;
        }
        SKBitmap bitmap = new SKBitmap((int)pixelWidth, (int)pixelHeight, SKColorType.Rgba8888, SKAlphaType.Unpremul);
        try
        {
            using (ShaderCache shaderCache = new ShaderCache())
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                // Clearing to transparent leaves every pixel that no shape touches with zero
                // alpha.
                canvas.Clear(SKColors.Transparent);
                // The negative y scale maps larger cluster y values to smaller pixel rows, so the
                // canvas is flipped vertically relative to the cluster's coordinates.
                AffineMatrix matrix = new AffineMatrix(pixelWidth / width, 0.0, 0.0, -pixelHeight / height, 0.0, 0.0);
                // The offsets are the negated cluster Z() and u(), each shifted by half the
                // padding; the tile bounds set below subtract the same half padding, so both use
                // one margin.
                matrix.Z(-((Element2)cluster).Z() + strokeWidth / 2.0, -((Element2)cluster).u() - strokeWidth / 2.0);
                canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(matrix));
                // cluster.b() is called before drawing, and shapes are painted in the order lkg()
                // then yields, each draw landing on top of earlier ones.
                cluster.b();
                foreach (Element3 shape in cluster.lkg())
                {
                    using SKPath path = SkiaConversions.ToSkiaPolygons(shape.Z(), !shape.ipz());
                    // ipz() picks the paint style: true draws an antialiased stroke and skips the
                    // fill code through continue; the same flag, inverted, was passed to
                    // ToSkiaPolygons just above.
                    if (shape.ipz())
                    {
                        using SKPaint strokePaint = new SKPaint();
                        strokePaint.IsAntialias = true;
                        strokePaint.Style = SKPaintStyle.Stroke;
                        // Both branches pass the shape's iqa() and iqb() to the same ShaderCache,
                        // which lives for the whole cluster.
                        shaderCache.ApplyPaint(strokePaint, shape.iqa(), shape.iqb());
                        // ApplyStrokeStyle receives u(), the same per-shape value the tile padding
                        // was sized from, along with the shape's other settings.
                        SkiaConversions.ApplyStrokeStyle(strokePaint, shape.u(), shape.iqc(), shape.iqd(), shape.C(), shape.iqe(), true);
                        canvas.DrawPath(path, strokePaint);
                        continue;
                    }
                    using SKPaint fillPaint = new SKPaint();
                    fillPaint.Style = SKPaintStyle.Fill;
                    // Even-odd filling turns a loop nested inside another into a hole; this fill
                    // paint keeps SkiaSharp's default of no antialiasing, unlike the stroke paint.
                    path.FillType = SKPathFillType.EvenOdd;
                    shaderCache.ApplyPaint(fillPaint, shape.iqa(), shape.iqb());
                    canvas.DrawPath(path, fillPaint);
                }
            }
            // bitmap.Bytes is read here, before the finally block disposes the SKBitmap.
            RasterTile tile = new RasterTile(new BitmapDescriptor(bitmap.Bytes, bitmap.Width, bitmap.Height, true, false, default(ImageFormat?)));
            // The tile's box starts half a padding before the cluster's Z() and y() and is a full
            // padding larger in both extents, matching the area the canvas was sized for.
            tile.Z(BoundingBox.Z(((Element2)cluster).Z() - strokeWidth / 2.0, ((Element2)cluster).y() - strokeWidth / 2.0, cluster.M() + strokeWidth, cluster.t() + strokeWidth));
            tile.Z(cluster.ibs());
            return tile;
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    /// <summary>
    /// Composites a run of RasterTiles into one new tile spanning the group's absolute M() by t(),
    /// scaled by 200/72. A zero pixel size returns null. If any tile's descriptor reports
    /// IsVisible(), the bitmap is Rgba8888 on a transparent background; otherwise Rgb888x on white,
    /// and the same flag is stored in the new BitmapDescriptor. The result takes the group's ibr()
    /// and the smallest ibs() among the parts.
    /// </summary>
    private static RasterTile MergeRasterTiles(ElementCollection3 group)
    {
        double width = Math.Abs(group.M());
        double height = Math.Abs(group.t());
        double pixelWidth = width / 72d * 200d;
        double pixelHeight = height / 72d * 200d;
        if (pixelWidth == 0.0 || pixelHeight == 0.0)
        {
            return null;
        }
        bool isTransparent = group.lkg().Any(element => ((RasterTile)element).Z().IsVisible());
        SKBitmap bitmap = new SKBitmap((int)pixelWidth, (int)pixelHeight, isTransparent ? SKColorType.Rgba8888 : SKColorType.Rgb888x, SKAlphaType.Unpremul);
        try
        {
            using (SKPaint paint = new SKPaint())
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(isTransparent ? SKColors.Transparent : SKColors.White);
                // group.b() is called before the draw loop, so tiles are painted in the resulting
                // lkg() order, later tiles over earlier ones.
                group.b();
                // Positive y scale, unlike RenderVectorTile: the per-tile offset group.u() -
                // item.u() grows the pixel row as item.u() falls below group.u(); with group.u()
                // 100 and item.u() 80 the tile starts 20 units, about 55.6 pixels, into the
                // bitmap.
                AffineMatrix matrix = new AffineMatrix(pixelWidth / width, 0.0, 0.0, pixelHeight / height, 0.0, 0.0);
                foreach (RasterTile item in group.lkg())
                {
                    // Tiles whose descriptor has zero Width() or Height() are skipped; the others
                    // are converted to an SKBitmap, which is disposed right after drawing.
                    if (item.Z().Width() != 0 && item.Z().Height() != 0)
                    {
                        SKBitmap tileBitmap = SkiaConversions.ToSkiaBitmap(item.Z());
                        try
                        {
                            // The tile matrix stretches the unit square to the tile's M() by t()
                            // and offsets it from the group's Z() and u(); combining it with
                            // matrix adds the pixel scaling.
                            AffineMatrix tileMatrix = new AffineMatrix(item.M(), 0.0, 0.0, item.t(), ((Element2)item).Z() - ((Element2)group).Z(), ((Element2)group).u() - item.u());
                            tileMatrix *= matrix;
                            canvas.SetMatrix(SkiaConversions.ToSkiaMatrix(tileMatrix));
                            // The destination is the unit rectangle (0,0,1,1); all placement and
                            // scaling come from the canvas matrix set just above.
                            canvas.DrawBitmap(tileBitmap, SKRect.Create(0f, 0f, 1f, 1f), paint);
                        }
                        finally
                        {
                            if (tileBitmap != null)
                            {
                                ((IDisposable)tileBitmap).Dispose();
                            }
                        }
                    }
                }
            }
            RasterTile tile = new RasterTile(new BitmapDescriptor(bitmap.Bytes, bitmap.Width, bitmap.Height, isTransparent, false, default(ImageFormat?)));
            tile.Z(group.ibr());
            // The smallest ibs() of the parts is the same minimum MergeTextRuns computes when
            // checking a run against the other lists.
            tile.Z(group.lkg().Min(element => element.ibs()));
            return tile;
        }
        finally
        {
            if (bitmap != null)
            {
                ((IDisposable)bitmap).Dispose();
            }
        }
    }

    /// <summary>
    /// Appends clones of template to target covering a span of length remaining from start, in
    /// pieces step long, each given alignment, isMerged, shading and right padding. A remainder
    /// shorter than step is folded into the last piece: start 10, step 4, remaining 10 gives pieces
    /// whose Z and C receive 10 and 14, then 14 and 20; remaining 3 gives one piece of 3. A step of
    /// zero or less appends nothing, which also keeps the loop from spinning with remaining never
    /// shrinking.
    /// </summary>
    public static void AppendSegments(List<Element2> target, TableCellFormat2 template, double start, double step, double remaining, Alignment alignment, bool isMerged, CellAlignment shading, double padding)
    {
        if (step <= 0.0)
        {
            return;
        }
        while (remaining > 0.0)
        {
            TableCellFormat2 segment = TableCellFormat2.Clone(template);
            target.Add(segment);
            segment.SetAlignment(alignment);
            segment.SetIsMerged(isMerged);
            segment.SetShading(shading);
            segment.SetRightPadding(padding);
            // remaining is reduced before the piece's bounds are set, so the piece learns here
            // whether it is last and must absorb the leftover.
            remaining -= step;
            if (remaining < step)
            {
                step += remaining;
                remaining = 0.0;
            }
            ((Element2)segment).Z(start);
            ((Element2)segment).C(((Element2)segment).Z() + step);
            // start moves by the piece's final step, so consecutive pieces meet end to start.
            start += step;
        }
    }

    /// <summary>
    /// Sort comparison giving ascending Left() order, used for BuildGrid's vertical spans.
    /// </summary>
    private static int CompareByLeft(AxisSpan first, AxisSpan second)
    {
        return first.Left().CompareTo(second.Left());
    }

    /// <summary>
    /// The negation gives descending Right() order; BuildGrid sorts its horizontal spans with it
    /// before sweeping them into row tracks.
    /// </summary>
    private static int CompareByRightDescending(AxisSpan first, AxisSpan second)
    {
        return -first.Right().CompareTo(second.Right());
    }

    /// <summary>
    /// Deletes grid row row and repairs the cell list. Unless it is the first row, the row before
    /// it gets its Z set to its own kmv() plus the removed row's kmv(). Cells are matched on
    /// Column2 and ColumnSpan, which BuildGrid fills with the row index and the number of rows
    /// spanned: a cell covering the row shrinks by one and is dropped at zero, and a cell starting
    /// after it moves back one. Column2 1 with ColumnSpan 3 spans rows 1 to 3; removing row 2
    /// leaves ColumnSpan 2.
    /// </summary>
    private static void RemoveRow(Grid grid, List<CellLayout> cells, int row)
    {
        if (row > 0)
        {
            Document3 previous = grid.Z()[row - 1];
            previous.Z(previous.kmv() + grid.Z()[row].kmv());
        }
        grid.Z().RemoveAt(row);
        int index = 0;
        while (index < cells.Count)
        {
            CellLayout cell = cells[index];
            // Range test over Column2 to Column2 + ColumnSpan - 1, inclusive at both ends.
            if (cell.Column2() <= row && cell.Column2() + cell.ColumnSpan() - 1 >= row)
            {
                cell.ColumnSpan(cell.ColumnSpan() - 1);
                if (cell.ColumnSpan() <= 0)
                {
                    cells.RemoveAt(index);
                    // continue without index++, because RemoveAt shifted the next cell into this
                    // index.
                    continue;
                }
            }
            else if (cell.Column2() > row)
            {
                cell.Column2(cell.Column2() - 1);
            }
            index++;
        }
    }

    /// <summary>
    /// Deletes grid column column and repairs the cells as RemoveRow does, here on Row2 and
    /// RowSpan, which BuildGrid fills with the column index and the number of columns spanned.
    /// Before removal, the removed column's Offset from row 0, the track-start difference BuildGrid
    /// stores there, is added to the column before it in every row; column 0 has no predecessor and
    /// passes its Offset to nothing.
    /// </summary>
    private static void RemoveColumn(Grid grid, List<CellLayout> cells, int column)
    {
        if (column > 0)
        {
            double offset = grid[0, column].Offset();
            for (int i = 0; i < grid.Z().Count; i++)
            {
                ItemPlacement placement = grid[i, column - 1];
                placement.Offset(placement.Offset() + offset);
            }
        }
        // The column is taken out of each row's kmu() list, which BuildGrid indexes by column.
        foreach (Document3 row in grid.Z())
        {
            row.kmu().RemoveAt(column);
        }
        int index = 0;
        while (index < cells.Count)
        {
            CellLayout cell = cells[index];
            if (cell.Row2() <= column && cell.Row2() + cell.RowSpan() - 1 >= column)
            {
                cell.RowSpan(cell.RowSpan() - 1);
                if (cell.RowSpan() <= 0)
                {
                    cells.RemoveAt(index);
                    continue;
                }
            }
            else if (cell.Row2() > column)
            {
                cell.Row2(cell.Row2() - 1);
            }
            index++;
        }
    }

    /// <summary>
    /// Draws a horizontal boundary between row and row + 1, moving to lower columns from column. In
    /// BuildGrid's setup a cell's RightBorder is its edge on rows[row + 1] and BottomBorder its
    /// edge on rows[row], so one new ZoomState goes to the row cell's RightBorder and the row + 1
    /// cell's BottomBorder. It returns at once at a column whose row-cell RightBorder is already
    /// set, and otherwise runs through the first column where both cells have a TopBorder, their
    /// edge on the lower-index column track.
    /// </summary>
    private static void ExtendHorizontalBorderLeft(Grid grid, int row, int column)
    {
        ZoomState border = new ZoomState();
        ItemPlacement upper;
        ItemPlacement lower;
        do
        {
            upper = grid[row, column];
            lower = grid[row + 1, column];
            if (upper.RightBorder() != null)
            {
                return;
            }
            lower.BottomBorder(border);
            upper.RightBorder(border);
            column--;
        }
        while (upper.TopBorder() == null || lower.TopBorder() == null);
    }

    /// <summary>
    /// Mirror of ExtendHorizontalBorderLeft moving to higher columns; it assigns the same pair of
    /// borders and runs through the first column where both cells have a LeftBorder, their edge on
    /// the higher-index column track.
    /// </summary>
    private static void ExtendHorizontalBorderRight(Grid grid, int row, int column)
    {
        ZoomState border = new ZoomState();
        ItemPlacement upper;
        ItemPlacement lower;
        do
        {
            upper = grid[row, column];
            lower = grid[row + 1, column];
            if (upper.RightBorder() != null)
            {
                return;
            }
            lower.BottomBorder(border);
            upper.RightBorder(border);
            column++;
        }
        while (upper.LeftBorder() == null || lower.LeftBorder() == null);
    }

    /// <summary>
    /// Draws a vertical boundary between column and column + 1, moving to lower rows. A cell's
    /// LeftBorder is its edge on columns[column + 1] and TopBorder its edge on columns[column], so
    /// the new ZoomState goes to the column cell's LeftBorder and the column + 1 cell's TopBorder.
    /// An already set LeftBorder ends it at once; otherwise it runs through the first row where
    /// both cells have a BottomBorder, their edge on the lower-index row track.
    /// </summary>
    private static void ExtendVerticalBorderUp(Grid grid, int row, int column)
    {
        ZoomState border = new ZoomState();
        ItemPlacement left;
        ItemPlacement right;
        do
        {
            left = grid[row, column];
            right = grid[row, column + 1];
            if (left.LeftBorder() != null)
            {
                return;
            }
            right.TopBorder(border);
            left.LeftBorder(border);
            row--;
        }
        while (left.BottomBorder() == null || right.BottomBorder() == null);
    }

    /// <summary>
    /// Mirror of ExtendVerticalBorderUp moving to higher rows; it runs through the first row where
    /// both cells have a RightBorder, their edge on the higher-index row track.
    /// </summary>
    private static void ExtendVerticalBorderDown(Grid grid, int row, int column)
    {
        ZoomState border = new ZoomState();
        ItemPlacement left;
        ItemPlacement right;
        do
        {
            left = grid[row, column];
            right = grid[row, column + 1];
            if (left.LeftBorder() != null)
            {
                return;
            }
            right.TopBorder(border);
            left.LeftBorder(border);
            row++;
        }
        while (left.RightBorder() == null || right.RightBorder() == null);
    }

    /// <summary>
    /// Joins neighbouring rows of a group whose kind is ElementKind.Vertical; other kinds return
    /// false. A Horizontal row and its neighbour are tested with Z(neighbour, gap, distance),
    /// distance being the earlier row's y() minus the later row's u(). On success both rows'
    /// children are flattened one level (Vertical children contribute their own children), a
    /// None-kind neighbour is kept whole, the combined list is re-split with SplitIntoColumns,
    /// every resulting child is marked Vertical, and the neighbour's index goes to group.lko.
    /// Returns true if any pair merged.
    /// </summary>
    private static bool MergeAdjacentColumns(ElementList group, double gap)
    {
        if (((ElementCollection3)group).Z() != ElementKind.Vertical)
        {
            return false;
        }
        bool result = false;
        int index = 0;
        // Forward pass: after a merge the loop continues without index++, so the grown row is
        // tested against whatever now sits at index + 1.
        while (index < group.lkj() - 1)
        {
            ElementList current = group.lkg()[index] as ElementList;
            if (((ElementCollection3)current).Z() == ElementKind.Horizontal)
            {
                ElementList next = group.lkg()[index + 1] as ElementList;
                double distance = ((Element2)current).y() - ((Element2)next).u();
                if (current.Z(next, gap, distance))
                {
                    List<Element2> items = new List<Element2>();
                    foreach (ElementList item in current.lkg())
                    {
                        if (((ElementCollection3)item).Z() == ElementKind.Vertical)
                        {
                            items.AddRange(item.lkg());
                        }
                        else
                        {
                            items.Add(item);
                        }
                    }
                    if (((ElementCollection3)next).Z() == ElementKind.None)
                    {
                        items.Add(next);
                    }
                    else
                    {
                        foreach (ElementList item in next.lkg())
                        {
                            if (((ElementCollection3)item).Z() == ElementKind.Vertical)
                            {
                                items.AddRange(item.lkg());
                            }
                            else
                            {
                                items.Add(item);
                            }
                        }
                    }
                    current.Z(items);
                    SplitIntoColumns(current, gap);
                    foreach (ElementList item in current.lkg())
                    {
                        ((ElementCollection3)item).Z(ElementKind.Vertical);
                    }
                    group.lko(index + 1);
                    result = true;
                    continue;
                }
            }
            index++;
        }
        // Backward pass over the same pairs, joining each Horizontal row with the row before it;
        // the merged row is current, and the earlier row's index goes to lko as in the forward
        // pass.
        for (index = group.lkj() - 1; index > 0; index--)
        {
            ElementList current = group.lkg()[index] as ElementList;
            if (((ElementCollection3)current).Z() != ElementKind.Horizontal)
            {
                continue;
            }
            ElementList previous = group.lkg()[index - 1] as ElementList;
            double distance = ((Element2)previous).y() - ((Element2)current).u();
            if (!current.Z(previous, gap, distance))
            {
                continue;
            }
            List<Element2> items = new List<Element2>();
            foreach (ElementList item in current.lkg())
            {
                if (((ElementCollection3)item).Z() == ElementKind.Vertical)
                {
                    items.AddRange(item.lkg());
                }
                else
                {
                    items.Add(item);
                }
            }
            if (((ElementCollection3)previous).Z() == ElementKind.None)
            {
                items.Add(previous);
            }
            else
            {
                foreach (ElementList item in previous.lkg())
                {
                    if (((ElementCollection3)item).Z() == ElementKind.Vertical)
                    {
                        items.AddRange(item.lkg());
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
            }
            current.Z(items);
            SplitIntoColumns(current, gap);
            foreach (ElementList item in current.lkg())
            {
                ((ElementCollection3)item).Z(ElementKind.Vertical);
            }
            group.lko(index - 1);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Folds short columns of a ColumnSet into a neighbour until one column is left or none
    /// qualifies. A column qualifies when it holds at least one TextLineBox and either exactly one,
    /// or all of them have LineIndex() of 6 or less; two lines at LineIndex 3 and 9 do not qualify.
    /// The first column can only join the next one and the last only the previous, while a middle
    /// one tries the closer side first. column.Z(neighbour) must accept the pairing; column then
    /// keeps both sets of items, rebuilt into lines.
    /// </summary>
    private static void AbsorbNarrowColumns(ElementList columnSet)
    {
        int i = 0;
        while (i < columnSet.lkj() && columnSet.lkj() > 1)
        {
            ElementList column = columnSet.lkg()[i] as ElementList;
            bool singleLine = true;
            bool shortLines = true;
            int lineCount = 0;
            foreach (Element2 item in column.lkg())
            {
                TextLineBox line = item as TextLineBox;
                if (line != null)
                {
                    // shortLines stays true only while every line seen has LineIndex() at most 6;
                    // singleLine is true only while exactly one line has been seen. The scan stops
                    // as soon as both are false.
                    shortLines &= line.LineIndex() <= 6;
                    lineCount++;
                    singleLine = lineCount == 1;
                }
                if (!(singleLine | shortLines))
                {
                    break;
                }
            }
            // Skips columns with no TextLineBox, or with several lines one of which exceeds
            // LineIndex() 6; the outer loop also ends once one column remains.
            if (!(singleLine | shortLines) || lineCount == 0)
            {
                i++;
                continue;
            }
            ElementList neighbour = null;
            if (i == 0)
            {
                ElementList next = columnSet.lkg()[i + 1] as ElementList;
                if (column.Z(next))
                {
                    neighbour = next;
                }
            }
            else if (i == columnSet.lkj() - 1)
            {
                ElementList previous = columnSet.lkg()[i - 1] as ElementList;
                if (column.Z(previous))
                {
                    neighbour = previous;
                    // i-- moves i to the previous column's slot, so the RemoveAt below targets the
                    // neighbour.
                    i--;
                }
            }
            else
            {
                ElementList previous = columnSet.lkg()[i - 1] as ElementList;
                ElementList next = columnSet.lkg()[i + 1] as ElementList;
                // Middle column: next.Z() - column.C() is compared with column.Z() - previous.C(),
                // and the side with the smaller value is tried first. With column Z 100 and C 150,
                // previous C 90 and next Z 155, 5 is less than 10, so next is tried before
                // previous.
                if (((Element2)next).Z() - ((Element2)column).C() < ((Element2)column).Z() - ((Element2)previous).C())
                {
                    if (column.Z(next))
                    {
                        neighbour = next;
                    }
                    else if (column.Z(previous))
                    {
                        neighbour = previous;
                        i--;
                    }
                }
                else if (column.Z(previous))
                {
                    neighbour = previous;
                    i--;
                }
                else if (column.Z(next))
                {
                    neighbour = next;
                }
            }
            if (neighbour == null)
            {
                i++;
                continue;
            }
            // This RemoveAt plus the assignment below leaves column at the lower index of the pair
            // with the neighbour gone: when the neighbour is next, column is removed and then
            // overwrites next's shifted slot; when it is previous, i already points at it.
            columnSet.lkg().RemoveAt(i);
            ElementList merged = new ElementList((ElementCollection3)null, GroupKind.Plain);
            merged.lkg().AddRange(column.lkg());
            merged.lkg().AddRange(neighbour.lkg());
            column.lkg().Clear();
            // The combined items, column's first and then the neighbour's, are re-split into rows
            // with no minimum gap using EaFgD() bottoms. Each row whose first item is a
            // TextLineBox becomes one new TextLineBox holding the words of all its lines; any
            // other row contributes only its first item.
            if (SplitIntoRows(merged, 0.0, false))
            {
                foreach (ElementList row in merged.lkg())
                {
                    if (row.lkg()[0] is TextLineBox)
                    {
                        TextLineBox combined = new TextLineBox(column);
                        column.lkg().Add(combined);
                        foreach (TextLineBox part in row.lkg())
                        {
                            combined.lkg().AddRange(part.lkg());
                            part.lkg().Clear();
                        }
                        ((ElementCollection3)combined).C(true);
                        combined.Recalculate();
                    }
                    else
                    {
                        column.lkg().Add(row.lkg()[0]);
                    }
                    row.lkg().Clear();
                }
            }
            else
            {
                // When SplitIntoRows finds a single row, the contents of every item go into one
                // combined TextLineBox.
                TextLineBox combined = new TextLineBox(column);
                column.lkg().Add(combined);
                foreach (ElementList row in merged.lkg())
                {
                    combined.lkg().AddRange(row.lkg());
                    row.lkg().Clear();
                }
                ((ElementCollection3)combined).C(true);
                combined.Recalculate();
            }
            merged.lkg().Clear();
            column.u(false);
            column.EaFgZ();
            // i is not advanced, so the enlarged column is examined again and may absorb another
            // neighbour.
            columnSet.lkg()[i] = column;
        }
    }

    /// <summary>
    /// Splits group's children into bands by u() against a running limit; a child's bottom is y()
    /// when useBottom is set, otherwise EaFgD(). A child whose u() is at or above limit stays in
    /// the current band and lowers limit to the smaller bottom; otherwise it opens a new band when
    /// limit - u() is at least minGap, or else stays and limit becomes its own bottom. With limit
    /// 500 and u() 495, a minGap of 3 opens a band and a minGap of 10 does not. Only more than one
    /// band replaces the children and returns true.
    /// </summary>
    private static bool SplitIntoRows(ElementList group, double minGap, bool useBottom)
    {
        if (group.lkj() == 0)
        {
            return false;
        }
        List<Element2> rows = new List<Element2>();
        group.u(false);
        // MaxValue makes the first child open a band unless it is a Grid taken alone, since any
        // finite u() lies below it by more than any minGap.
        double limit = double.MaxValue;
        ElementList current = null;
        for (int i = 0; i < group.lkj(); i++)
        {
            Element2 element = group.lkg()[i];
            double top = element.u();
            double bottom = (useBottom ? element.y() : element.EaFgD());
            if (top >= limit)
            {
                limit = Math.Min(limit, bottom);
            }
            else
            {
                // A Grid gets a band to itself when it is the last child or the next child's u()
                // is below its y(); limit resets to MaxValue so the following child opens a fresh
                // band, and continue keeps the Grid out of current.
                if (element is Grid && (i == group.lkj() - 1 || group.lkg()[i + 1].u() < element.y()))
                {
                    ElementList single = new ElementList((ElementCollection3)group, GroupKind.Plain);
                    ((ElementCollection3)single).Z(element);
                    rows.Add(single);
                    limit = double.MaxValue;
                    continue;
                }
                if (limit - top >= minGap)
                {
                    current = new ElementList((ElementCollection3)group, GroupKind.Plain);
                    rows.Add(current);
                }
                limit = bottom;
            }
            ((ElementCollection3)current).Z(element);
        }
        // With one band, group's children are not replaced and the method returns false.
        if (rows.Count > 1)
        {
            group.Z(rows);
            foreach (Element2 row in group.lkg())
            {
                row.EaFgZ();
            }
            ((ElementCollection3)group).Z(ElementKind.Vertical);
            group.u(false);
            group.EaFgZ();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Column counterpart of SplitIntoRows: after group.C(true), limit tracks the largest C() in
    /// the current column. A child whose Z() is at or below limit joins and may raise limit;
    /// otherwise a gap Z() - limit of at least minGap opens a column, or else the child joins and
    /// limit becomes its C(). With limit 200, a child at Z() 215 opens a column for minGap 10 but
    /// not for 20. Grids stand alone when the next child's Z() is past their C(). Two or more
    /// columns mark the group Horizontal.
    /// </summary>
    private static bool SplitIntoColumns(ElementList group, double minGap)
    {
        if (group.lkj() == 0)
        {
            return false;
        }
        List<Element2> columns = new List<Element2>();
        group.C(true);
        double limit = double.MinValue;
        ElementList current = null;
        for (int i = 0; i < group.lkj(); i++)
        {
            Element2 element = group.lkg()[i];
            if (element.Z() <= limit)
            {
                limit = Math.Max(limit, element.C());
            }
            else
            {
                if (element is Grid && (i == group.lkj() - 1 || group.lkg()[i + 1].Z() > element.C()))
                {
                    ElementList single = new ElementList((ElementCollection3)group, GroupKind.Plain);
                    ((ElementCollection3)single).Z(element);
                    columns.Add(single);
                    limit = double.MinValue;
                    continue;
                }
                if (element.Z() - limit >= minGap)
                {
                    current = new ElementList((ElementCollection3)group, GroupKind.Plain);
                    columns.Add(current);
                }
                limit = element.C();
            }
            ((ElementCollection3)current).Z(element);
        }
        if (columns.Count > 1)
        {
            group.Z(columns);
            foreach (Element2 column in group.lkg())
            {
                column.EaFgZ();
            }
            ((ElementCollection3)group).Z(ElementKind.Horizontal);
            group.C(true);
            group.EaFgZ();
            group.ifz();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Groups the TextLineBoxes of group into LayoutBlocks in three phases. First each line gets
    /// spacer words from InsertSpacing and a Top() value; then consecutive lines with compatible
    /// Top() values are gathered into runs, which are cut into blocks by testing left, centred and
    /// right alignment line by line; finally each block's y() is tuned by bisection. ColumnSet
    /// children are processed recursively in place. The lines leave group.lkg(), and the blocks are
    /// appended after the remaining children before group.u(false).
    /// </summary>
    private static void BuildLayoutBlocks(ElementList group, Func<EmbeddedFont, double> fontSize)
    {
        for (int i = 0; i < group.lkg().Count; i++)
        {
            if (!(group.lkg()[i] is TextLineBox line))
            {
                continue;
            }
            InsertSpacing(line, fontSize);
            double next;
            // next is the u() of the following sibling; past the last child it is 0.0 for a Page
            // group and the group's own y() otherwise.
            if (i < group.lkg().Count - 1)
            {
                next = group.lkg()[i + 1].u();
            }
            else if (group.lke() == GroupKind.Page)
            {
                next = 0.0;
            }
            else
            {
                next = ((Element2)group).y();
            }
            // Top() becomes the gap to next plus BreakWord().t(), divided by
            // BreakWord().GetMarginRight(): y() 700, next 690, t() 2 and GetMarginRight() 10 give
            // (700 - 690 + 2) / 10 = 1.2.
            line.Top((((Element2)line).y() - next + ((Element2)line.BreakWord()).t()) / line.BreakWord().GetMarginRight());
            // The ratio is kept when it is not below 0.85 (NaN included), unless the line has two
            // or more words that all HasOnlySpaces(). Lines below 0.85, and such all-space lines,
            // get Top() overwritten with next minus the line's u().
            if (!(line.Top() < 0.85))
            {
                if (line.lkg().Count <= 1)
                {
                    continue;
                }
                if (!line.lkg().All(word => ((TableCellFormat2)word).HasOnlySpaces()))
                {
                    continue;
                }
            }
            line.Top(next - ((Element2)line).u());
        }
        List<LayoutBlock> blocks = new List<LayoutBlock>();
        int index = 0;
        while (index < group.lkj())
        {
            Element2 element = group.lkg()[index];
            // A ColumnSet's y() is set to the next sibling's u(), or 0.0 when it is last, before
            // each column gets the same treatment recursively; index++ at the loop end steps past
            // it.
            if (element is ElementList columns && columns.lke() == GroupKind.ColumnSet)
            {
                ((Element2)columns).y(index < group.lkg().Count - 1 ? group.lkg()[index + 1].u() : 0.0);
                foreach (ElementList column in columns.lkg())
                {
                    BuildLayoutBlocks(column, fontSize);
                    column.EaFgZ();
                }
                columns.EaFgZ();
            }
            else if (element is TextLineBox first)
            {
                List<TextLineBox> lines = new List<TextLineBox>();
                double ratio = first.Top();
                // Three kinds of run. A ratio above 1.5, or an IsSimple() line, stands alone, with
                // a ratio above 1.5 reset to 1.0 on both the line and the block.
                if (ratio > 1.5 || first.IsSimple())
                {
                    if (ratio > 1.5)
                    {
                        first.Top(1.0);
                        ratio = 1.0;
                    }
                    lines.Add(first);
                    group.lkg().RemoveAt(index);
                }
                else if (ratio < 0.0)
                {
                    lines.Add(first);
                    group.lkg().RemoveAt(index);
                    while (index < group.lkj() && group.lkg()[index] is TextLineBox candidate && !candidate.IsSimple() && !candidate.StartsWithAlphaNumeric())
                    {
                        if (candidate.Top() < 0.0 && Math.Abs(ratio - candidate.Top()) <= 0.1)
                        {
                            lines.Add(candidate);
                            group.lkg().RemoveAt(index);
                            continue;
                        }
                        if (candidate.Top() > 0.0 && Math.Abs(((Element2)candidate).t() + ratio) <= 0.1)
                        {
                            lines.Add(candidate);
                            group.lkg().RemoveAt(index);
                        }
                        break;
                    }
                }
                else
                {
                    // Ordinary ratios: ratio tracks the smallest and maxRatio the largest Top()
                    // accepted. A lower value must be at least 0.85 and within 0.15 of maxRatio; a
                    // higher one more than 0.15 above ratio is still added, with Top() set to the
                    // midpoint of maxRatio and ratio, and ends the run. From ratio 1.0 and
                    // maxRatio 1.05, a line at 1.1 raises maxRatio, while a line at 1.3 joins with
                    // Top() 1.025 and closes the run.
                    lines.Add(first);
                    group.lkg().RemoveAt(index);
                    double maxRatio = ratio;
                    while (index < group.lkj() && group.lkg()[index] is TextLineBox candidate && !candidate.IsSimple() && !candidate.StartsWithAlphaNumeric())
                    {
                        if (candidate.Top() < ratio)
                        {
                            if (candidate.Top() < 0.85 || maxRatio - candidate.Top() > 0.15)
                            {
                                break;
                            }
                            ratio = candidate.Top();
                        }
                        else if (candidate.Top() > maxRatio)
                        {
                            if (candidate.Top() - ratio > 0.15)
                            {
                                candidate.Top((maxRatio + ratio) / 2.0);
                                lines.Add(candidate);
                                group.lkg().RemoveAt(index);
                                break;
                            }
                            maxRatio = candidate.Top();
                        }
                        lines.Add(candidate);
                        group.lkg().RemoveAt(index);
                    }
                }
                // The run is cut into blocks; each block starts with the next unused line and
                // takes the run's final ratio as its y().
                int lineIndex = 0;
                while (lineIndex < lines.Count)
                {
                    LayoutBlock block = new LayoutBlock(group);
                    block.y(ratio);
                    blocks.Add(block);
                    TextLineBox previous = lines[lineIndex++];
                    block.Z(((Element2)previous).Z());
                    block.lkg().Add(previous);
                    bool leftAligned = true;
                    bool centered = true;
                    bool rightAligned = true;
                    double leftLimit = double.MaxValue;
                    double left = ((Element2)previous).Z();
                    // Each alignment hypothesis keeps its own state: left keeps a start and an
                    // extent, centre a midpoint and the widest MeasureGap(), right the trailing
                    // edge and a start bound; trailing holds the largest GetTrailingWordEnd()
                    // seen.
                    double leftExtent = ((Element2)previous).C() - previous.MeasureTrailingSpace();
                    double centerLimit = double.MaxValue;
                    double maxWidth = previous.MeasureGap();
                    double center = ((Element2)previous).Z() + maxWidth / 2.0;
                    double rightLimit = double.MinValue;
                    double rightStart = ((Element2)previous).Z();
                    double right = ((Element2)previous).C() - previous.MeasureTrailingSpace();
                    double trailing = previous.GetTrailingWordEnd();
                    int rightCount = 1;
                    for (; lineIndex < lines.Count; lineIndex++)
                    {
                        TextLineBox current = lines[lineIndex];
                        // A line whose FirstWord() IsContentEmpty() ends the block before it, and
                        // it then starts the next block.
                        if (current.FirstWord().IsContentEmpty())
                        {
                            break;
                        }
                        double width = current.MeasureGap();
                        double trailingSpace = current.MeasureTrailingSpace();
                        bool stillLeft = false;
                        bool stillCentered = false;
                        bool stillRight = false;
                        // previous.Bottom is set to previous.M() plus
                        // current.MeasureLeadingSpace(); all three tests below use it as a bound,
                        // and the value stays on the line for the final per-line adjustment.
                        previous.Bottom(previous.M() + current.MeasureLeadingSpace());
                        trailing = Math.Max(trailing, current.GetTrailingWordEnd());
                        // Left test: for the second line, the larger of its C() minus trailing
                        // space and leftExtent must stay below min(leftLimit, left +
                        // previous.Bottom()), and left moves to this line's Z(); later lines must
                        // start within 1.5 of left and keep max(left + width, leftExtent) below
                        // that limit.
                        if (leftAligned)
                        {
                            stillLeft = true;
                            double limit = Math.Min(leftLimit, left + previous.Bottom());
                            if (block.lkj() == 1)
                            {
                                double extent = Math.Max(((Element2)current).C() - trailingSpace, leftExtent);
                                if (extent < limit)
                                {
                                    left = ((Element2)current).Z();
                                    leftExtent = extent;
                                    leftLimit = limit;
                                }
                                else
                                {
                                    stillLeft = false;
                                }
                            }
                            else if (Math.Abs(left - ((Element2)current).Z()) > 1.5)
                            {
                                stillLeft = false;
                            }
                            else
                            {
                                double extent = Math.Max(left + width, leftExtent);
                                if (extent < limit)
                                {
                                    leftExtent = extent;
                                    leftLimit = limit;
                                }
                                else
                                {
                                    stillLeft = false;
                                }
                            }
                        }
                        // Centre test: the line's midpoint Z() + width / 2 must be within 1.5 of
                        // the first line's, and its width below min(centerLimit,
                        // previous.Bottom()); midpoints 200 and 201.2 pass, 200 and 202 do not.
                        if (centered)
                        {
                            stillCentered = true;
                            if (Math.Abs(center - (((Element2)current).Z() + width / 2.0)) > 1.5)
                            {
                                stillCentered = false;
                            }
                            else
                            {
                                double limit = Math.Min(centerLimit, previous.Bottom());
                                if (width < limit)
                                {
                                    maxWidth = Math.Max(maxWidth, width);
                                    centerLimit = limit;
                                }
                                else
                                {
                                    stillCentered = false;
                                }
                            }
                        }
                        // Right test: C() minus trailing space must be within 1.5 of the first
                        // line's, then min(right - width, rightStart) must stay above
                        // max(rightLimit, right - previous.Bottom()). rightCount counts the lines
                        // that passed, the first included.
                        if (rightAligned)
                        {
                            stillRight = true;
                            if (Math.Abs(right - (((Element2)current).C() - trailingSpace)) > 1.5)
                            {
                                stillRight = false;
                            }
                            else
                            {
                                double lower = Math.Max(rightLimit, right - previous.Bottom());
                                double upper = Math.Min(right - width, rightStart);
                                if (upper > lower)
                                {
                                    rightStart = upper;
                                    rightLimit = lower;
                                    rightCount++;
                                }
                                else
                                {
                                    stillRight = false;
                                }
                            }
                        }
                        // The line joins when any hypothesis still holds; a hypothesis that failed
                        // on it stays off for the rest of the block.
                        if (!(stillLeft || stillCentered || stillRight))
                        {
                            break;
                        }
                        leftAligned = stillLeft;
                        centered = stillCentered;
                        rightAligned = stillRight;
                        block.lkg().Add(current);
                        previous = current;
                    }
                    if (block.lkj() > 1)
                    {
                        // Justify needs left alignment plus either right alignment over more than
                        // two lines, or right alignment that matched at least two lines and all
                        // but at most one before failing. Four left-aligned lines whose first
                        // three were also right-aligned give rightCount 3 >= 3, so Justify.
                        if (leftAligned && ((rightAligned && rightCount > 2) || (!rightAligned && rightCount > 1 && rightCount >= block.lkj() - 1)))
                        {
                            block.u(left);
                            block.C(leftExtent);
                            block.Z(Direction.Justify);
                        }
                        else if (rightAligned)
                        {
                            block.Z(Direction.Right);
                            block.u(rightStart - trailing);
                            block.C(right);
                            foreach (TextLineBox blockLine in block.lkg())
                            {
                                if (block.u() - 3.0 < right - blockLine.Bottom())
                                {
                                    blockLine.Bottom(right - blockLine.Bottom() - (block.u() - 3.0));
                                }
                                else
                                {
                                    blockLine.Bottom(0.0);
                                }
                            }
                        }
                        else
                        {
                            // Left with fewer than three lines, then centred, then left as the
                            // fallback; a centred block starts at center - maxWidth / 2, and its Z
                            // and u both take that value.
                            if (leftAligned && block.lkj() < 3)
                            {
                                block.Z(Direction.Left);
                                block.u(left);
                                block.C(leftExtent + trailing);
                            }
                            else if (centered)
                            {
                                block.Z(Direction.Center);
                                double halfWidth = maxWidth / 2.0;
                                block.u(center - halfWidth);
                                block.Z(block.u());
                                block.C(center + halfWidth + trailing);
                            }
                            else
                            {
                                block.Z(Direction.Left);
                                block.u(left);
                                block.C(leftExtent + trailing);
                            }
                            // Per-line adjustment against the block's C() + 3: position is the
                            // block's Z() for the first line and its u() for the rest, and a
                            // line's Bottom() becomes how far position + Bottom() falls short of
                            // C() + 3, or 0.
                            double position = block.Z();
                            foreach (TextLineBox blockLine in block.lkg())
                            {
                                if (position + blockLine.Bottom() < block.C() + 3.0)
                                {
                                    blockLine.Bottom(block.C() + 3.0 - (position + blockLine.Bottom()));
                                }
                                else
                                {
                                    blockLine.Bottom(0.0);
                                }
                                position = block.u();
                            }
                        }
                    }
                    else
                    {
                        // A single-line block spans from left to the group's C(), and a y() above
                        // 1.0 is clamped to 1.0 on both the block and its line.
                        block.u(left);
                        block.C(((Element2)group).C());
                        if (block.y() > 1.0)
                        {
                            block.y(1.0);
                            (block.lki() as TextLineBox).Top(1.0);
                        }
                    }
                    // When irx().ContainerWord() IsContentEmpty(), irx's last index goes to lko;
                    // irx().Bottom is zeroed either way.
                    if (block.irx().ContainerWord().IsContentEmpty())
                    {
                        block.irx().lko(block.irx().lkj() - 1);
                    }
                    block.irx().Bottom(0.0);
                }
                // The run's lines were removed from group.lkg(), so index already names the next
                // unvisited child and continue skips index++.
                lines.Clear();
                continue;
            }
            index++;
        }
        foreach (LayoutBlock block in blocks)
        {
            // Blocks whose y() is zero, negative or NaN only get EaFgZ.
            if (!(block.y() > 0.0))
            {
                block.EaFgZ();
                continue;
            }
            // Bisection on y() between the smallest and largest Top() of the block's lines,
            // calling EaFgZ after each guess, until irx().u() equals target, its value before the
            // search, or the interval is under 0.005. A u() below target lowers the upper bound
            // and one above raises the lower bound: from 1.0 and 1.2 the guesses run 1.1, then
            // 1.05 or 1.15. Lines sharing one Top() stop at once with that value.
            if (block.lkj() > 1)
            {
                double minRatio = double.MaxValue;
                double maxRatio = double.MinValue;
                foreach (TextLineBox blockLine in block.lkg())
                {
                    minRatio = Math.Min(minRatio, blockLine.Top());
                    maxRatio = Math.Max(maxRatio, blockLine.Top());
                }
                double target = ((Element2)block.irx()).u();
                while (true)
                {
                    if (maxRatio - minRatio < 0.005)
                    {
                        block.y(minRatio);
                        block.EaFgZ();
                        break;
                    }
                    block.y((minRatio + maxRatio) / 2.0);
                    block.EaFgZ();
                    if (((Element2)block.irx()).u() < target)
                    {
                        maxRatio = block.y();
                        continue;
                    }
                    if (((Element2)block.irx()).u() > target)
                    {
                        minRatio = block.y();
                        continue;
                    }
                    break;
                }
            }
            else
            {
                // A single-line block takes irw().Top() as its y().
                block.y(block.irw().Top());
                block.EaFgZ();
            }
        }
        group.lkg().AddRange(blocks);
        blocks.Clear();
        group.u(false);
    }

    /// <summary>
    /// Wraps each TextLineBox of group in its own LayoutBlock without alignment analysis: the
    /// line's Top() and the block's y() both become -t() of the line, the block's Z and u take the
    /// line's Z(), and its C the line's C(). ColumnSet children are handled recursively within each
    /// column. The lines leave group.lkg() and the blocks are appended at its end.
    /// </summary>
    private static void BuildSingleLineBlocks(ElementList group)
    {
        List<LayoutBlock> blocks = new List<LayoutBlock>();
        for (int i = 0; i < group.lkj(); i++)
        {
            Element2 element = group.lkg()[i];
            if (element is ElementList columns && columns.lke() == GroupKind.ColumnSet)
            {
                foreach (Element2 column in columns.lkg())
                {
                    BuildSingleLineBlocks((ElementList)column);
                }
                continue;
            }
            if (!(element is TextLineBox line))
            {
                continue;
            }
            LayoutBlock block = new LayoutBlock(group);
            double ratio;
            line.Top(ratio = -((Element2)line).t());
            block.y(ratio);
            block.Z(((Element2)line).Z());
            block.u(((Element2)line).Z());
            block.C(((Element2)line).C());
            block.lkg().Add(line);
            block.EaFgZ();
            blocks.Add(block);
            group.lkg().RemoveAt(i);
            // i-- offsets the RemoveAt so the child that moved into slot i is not skipped.
            i--;
        }
        group.lkg().AddRange(blocks);
        blocks.Clear();
        group.u(false);
    }

    /// <summary>
    /// Adds spacer words to a line. Between consecutive words, the gap from previous C() to current
    /// Z() is measured against spaceWidth, fontSize(previous.GetBorder()) times
    /// previous.GetTopPadding(). A gap of at least 0.75 spaceWidth is filled through AppendSegments
    /// when neither word HasOnlySpaces(), and a gap holding more than three whole spaceWidths is
    /// filled regardless. With spaceWidth 4, a gap of 3.5 between real words gets one piece of 3.5,
    /// 14 beside a blank word truncates to 3 and stays empty, and 16 gets four pieces of 4.
    /// </summary>
    private static void InsertSpacing(TextLineBox line, Func<EmbeddedFont, double> fontSize)
    {
        if (line.lkg().Count == 0)
        {
            return;
        }
        List<Element2> segments = new List<Element2>();
        TableCellFormat2 previous = (TableCellFormat2)line.lkg()[0];
        for (int i = 1; i < line.lkg().Count; i++)
        {
            TableCellFormat2 current = (TableCellFormat2)line.lkg()[i];
            bool blank = current.HasOnlySpaces() || previous.HasOnlySpaces();
            double gap = ((Element2)current).Z() - ((Element2)previous).C();
            double spaceWidth = fontSize(previous.GetBorder()) * previous.GetTopPadding();
            if (!blank && gap >= spaceWidth * 0.75 || (int)(gap / spaceWidth) > 3)
            {
                AppendSegments(segments, previous, ((Element2)previous).C(), spaceWidth, gap, Alignment.None, false, CellAlignment.fpc, 1.0);
            }
            previous = current;
        }
        TableCellFormat2 last = line.ContainerWord();
        // lastChar is the final element of last.GetParent().krc(), or -1 when that is empty.
        int lastChar = ((last.GetParent().krc().Length == 0) ? -1 : last.GetParent().krc()[last.GetParent().krc().Length - 1]);
        // When neither CharClass.D nor CharClass.k accepts lastChar, a clone of the last word is
        // appended right after it, one space width of the last word long, with no alignment and
        // not merged, and the line is recalculated.
        if (!CharClass.D(lastChar) && !CharClass.k(lastChar))
        {
            TableCellFormat2 tail = TableCellFormat2.Clone(last);
            line.lkg().Add(tail);
            tail.SetAlignment(Alignment.None);
            tail.SetIsMerged(false);
            tail.SetShading(last.GetShading());
            tail.SetRightPadding(last.GetRightPadding());
            ((Element2)tail).Z(((Element2)last).C());
            ((Element2)tail).C(((Element2)tail).Z() + fontSize(last.GetBorder()) * last.GetTopPadding());
            line.Recalculate();
        }
        // Gap spacers are appended after the tail, and C(true) is called on the line only when
        // there are any.
        if (segments.Count != 0)
        {
            line.lkg().AddRange(segments);
            ((ElementCollection3)line).C(true);
        }
    }

    /// <summary>
    /// Builds TextLineBoxes in target from the TableCellFormat2 words of source, after setting
    /// other children aside. After source.u(), runs of consecutive words with exactly equal
    /// GetMarginBottom() form baseline groups, which after C(true) are cut into lines wherever
    /// GetTopPadding() changes. Lines are then matched against earlier accepted ones: with no host
    /// a line is accepted, with one host the words it CanAccept() join it and the rest become
    /// leftovers. Set-aside elements go into target or overflow depending on target.Z over their
    /// band.
    /// </summary>
    private static void BuildTextLines(ElementList source, ElementList target, int rotation, ElementCollection3 overflow, Func<EmbeddedFont, double> fontSize)
    {
        List<Element2> others = new List<Element2>();
        int index = 0;
        while (index < source.lkg().Count)
        {
            if (!(source.lkg()[index] is TableCellFormat2))
            {
                others.Add(source.lkg()[index]);
                source.lkg().RemoveAt(index);
            }
            else
            {
                index++;
            }
        }
        // bounds is taken before source.u() and reused for every set-aside element's band.
        BoundingBox bounds = source.ibr();
        ElementList lines = new ElementList();
        source.u();
        int i = 0;
        while (i < source.lkg().Count)
        {
            ElementList baselineGroup = new ElementList((ElementCollection3)null, GroupKind.Plain);
            double baseline = (source.lkg()[i] as TableCellFormat2).GetMarginBottom();
            do
            {
                baselineGroup.lkg().Add(source.lkg()[i]);
                i++;
            }
            while (i < source.lkg().Count && (source.lkg()[i] as TableCellFormat2).GetMarginBottom() == baseline);
            baselineGroup.C(true);
            TableCellFormat2 previous = null;
            TextLineBox line = null;
            foreach (TableCellFormat2 word in baselineGroup.lkg())
            {
                // A new line starts at the first word and wherever GetTopPadding() differs from
                // the previous word's; the line's Z gets that word's GetMarginBottom().
                if (line == null || word.GetTopPadding() != previous.GetTopPadding())
                {
                    line = new TextLineBox(null);
                    lines.lkg().Add(line);
                    ((ElementList)line).Z(word.GetMarginBottom());
                }
                previous = word;
                line.lkg().Add(previous);
            }
        }
        foreach (Element2 item in lines.lkg())
        {
            ((TextLineBox)item).Recalculate();
        }
        ElementList leftovers = new ElementList();
        List<TextLineBox> accepted = new List<TextLineBox>();
        lines.C();
        List<Element2> fitting = new List<Element2>();
        List<Element2> rest = new List<Element2>();
        foreach (TextLineBox candidate in lines.lkg())
        {
            bool crossesSeveral = false;
            TextLineBox host = null;
            foreach (TextLineBox existing in accepted)
            {
                // The test compares candidate Left() with existing Right() and candidate Right()
                // with existing Left(); a candidate meeting it for a second accepted line goes
                // whole to leftovers.
                if (candidate.Left() > existing.Right() && candidate.Right() < existing.Left())
                {
                    if (host != null)
                    {
                        crossesSeveral = true;
                        break;
                    }
                    host = existing;
                }
            }
            if (crossesSeveral)
            {
                ((ElementCollection3)candidate).Z((ElementCollection3)null);
                ((ElementCollection3)leftovers).Z((Element2)candidate);
                continue;
            }
            if (host == null)
            {
                accepted.Add(candidate);
                continue;
            }
            // With exactly one host, words the host CanAccept() join it and it is recalculated;
            // the others form a new TextLineBox in leftovers. fitting and rest are reused and
            // cleared for each candidate.
            foreach (TableCellFormat2 word in candidate.lkg())
            {
                if (host.CanAccept(word))
                {
                    fitting.Add(word);
                }
                else
                {
                    rest.Add(word);
                }
            }
            if (fitting.Count > 0)
            {
                host.lkg().AddRange(fitting);
                host.Recalculate();
            }
            if (rest.Count > 0)
            {
                TextLineBox split = new TextLineBox(null);
                split.lkg().AddRange(rest);
                split.Recalculate();
                ((ElementCollection3)leftovers).Z((Element2)split);
            }
            fitting.Clear();
            rest.Clear();
        }
        foreach (TextLineBox line in accepted)
        {
            ((ElementCollection3)line).C(true);
            target.lkg().Add(line);
        }
        // Leftovers are placed only when overflow exists: each gets spacing, BuildSingleLineBlocks
        // wraps them and AssignBlockIndices records them into overflow. maxGap double.MinValue
        // makes every finite gap exceed it, so each leftover block gets its own ObjectRecord.
        if (leftovers.lkj() > 0 && overflow != null)
        {
            foreach (TextLineBox line in leftovers.lkg())
            {
                ((ElementCollection3)line).C(true);
                InsertSpacing(line, fontSize);
            }
            BuildSingleLineBlocks(leftovers);
            AssignBlockIndices(leftovers, rotation, double.MinValue, overflow);
        }
        foreach (Element2 other in others)
        {
            // The band takes bounds.jmh() and bounds.U() with the element's y() and t(); when
            // target.Z over it returns 0 the element joins target, otherwise it goes to overflow
            // if there is one.
            BoundingBox area = BoundingBox.Z(bounds.jmh(), other.y(), bounds.U(), other.t());
            if (target.Z((List<Element2>)null, area, true, true) == 0)
            {
                ((ElementCollection3)target).Z(other);
            }
            else if (overflow != null)
            {
                overflow.Z(other);
            }
        }
    }

    /// <summary>
    /// Tries to read a table from a cluster of line shapes. Each shape's iqf() spans are sorted
    /// into horizontal and vertical lists and swept into row and column tracks, merging within 3.5.
    /// The tracks define a grid of ItemPlacements whose edge slots are filled from the tracks;
    /// same-styled interior edges are cleared, some edges extended, cells merged across absent
    /// edges and empty rows and columns removed. Finally the renderer's upright, 90 and 270 items
    /// are distributed into cells. Returns null when the structure is too small or the upright
    /// content does not fit the cells.
    /// </summary>
    private static Grid BuildGrid(ElementCollection3 cluster, SkiaRenderer renderer, ElementCollection3 overflow, Func<EmbeddedFont, double> fontSize)
    {
        List<AxisSpan> horizontal = new List<AxisSpan>();
        List<AxisSpan> vertical = new List<AxisSpan>();
        foreach (Element3 shape in cluster.lkg())
        {
            // Spans of length 3.5 or more also add two spans built from just their Start() and
            // End() to the other axis list, so they can open tracks on that axis.
            foreach (AxisSpan span in shape.iqf())
            {
                if (span.Kind() == ElementKind.Horizontal)
                {
                    horizontal.Add(span);
                    if (span.Length() >= 3.5)
                    {
                        vertical.Add(new AxisSpan(span.Start(), ElementKind.Vertical));
                        vertical.Add(new AxisSpan(span.End(), ElementKind.Vertical));
                    }
                }
                else
                {
                    vertical.Add(span);
                    if (span.Length() >= 3.5)
                    {
                        horizontal.Add(new AxisSpan(span.Start(), ElementKind.Horizontal));
                        horizontal.Add(new AxisSpan(span.End(), ElementKind.Horizontal));
                    }
                }
            }
        }
        if (horizontal.Count == 0 || vertical.Count == 0)
        {
            return null;
        }
        List<SegmentTrack> rows = new List<SegmentTrack>();
        // Horizontal sweep in descending Right(): a span with Right() at or below rowLimit opens a
        // track at its Right() and sets rowLimit 3.5 lower. Only spans with an Owner() are added
        // to tracks, each lowering rowLimit to the track start minus GetMaxExtent() when smaller.
        // With a small GetMaxExtent(), Right() values 500, 499 and 480 give two tracks: 499 stays
        // above 496.5 while 480 does not.
        horizontal.Sort(CompareByRightDescending);
        SegmentTrack rowTrack = null;
        double rowLimit = double.MaxValue;
        foreach (AxisSpan span in horizontal)
        {
            if (span.Right() <= rowLimit)
            {
                rowLimit = span.Right() - 3.5;
                rowTrack = new SegmentTrack(span.Right(), ElementKind.Horizontal);
                rows.Add(rowTrack);
            }
            if (span.Owner() != null)
            {
                rowTrack.AddSegment(span);
                rowLimit = Math.Min(rowLimit, rowTrack.GetStartCoordinate() - rowTrack.GetMaxExtent());
            }
        }
        List<SegmentTrack> columns = new List<SegmentTrack>();
        // Vertical sweep in ascending Left(): a span with Left() at or past columnLimit opens a
        // track at its Center() with limit Left() + 3.5; owned spans re-centre the track at
        // columnStart + GetMaxExtent() / 2 and may push the limit to columnStart + GetMaxExtent().
        // Left() values 100, 102 and 110 give two tracks.
        vertical.Sort(CompareByLeft);
        SegmentTrack columnTrack = null;
        double columnLimit = double.MinValue;
        double columnStart = 0.0;
        foreach (AxisSpan span in vertical)
        {
            if (span.Left() >= columnLimit)
            {
                columnLimit = span.Left() + 3.5;
                columnStart = span.Left();
                columnTrack = new SegmentTrack(span.Center(), ElementKind.Vertical);
                columns.Add(columnTrack);
            }
            if (span.Owner() != null)
            {
                columnTrack.AddSegment(span);
                columnTrack.SetStartCoordinate(columnStart + columnTrack.GetMaxExtent() / 2.0);
                columnLimit = Math.Max(columnLimit, columnStart + columnTrack.GetMaxExtent());
            }
        }
        horizontal.Clear();
        vertical.Clear();
        // Cells lie between adjacent tracks: 3 row tracks and 4 column tracks give a 2 by 3 grid.
        // A single track on either axis, or a 1 by 1 grid, is rejected.
        int rowCount = rows.Count - 1;
        int columnCount = columns.Count - 1;
        if (rowCount < 1 || columnCount < 1 || (rowCount == 1 && columnCount == 1))
        {
            return null;
        }
        Grid grid = new Grid(rowCount, columnCount);
        List<Element3> covering = new List<Element3>();
        for (int row = 0; row < rowCount; row++)
        {
            Document3 gridRow = grid.Z()[row];
            SegmentTrack top = rows[row];
            SegmentTrack bottom = rows[row + 1];
            // Row Z gets the difference of the two row track starts; Offset gets the difference of
            // the two column track starts.
            gridRow.Z(top.GetStartCoordinate() - bottom.GetStartCoordinate());
            for (int column = 0; column < columnCount; column++)
            {
                ItemPlacement placement = gridRow.kmu()[column];
                SegmentTrack leftTrack = columns[column];
                SegmentTrack rightTrack = columns[column + 1];
                placement.Offset(rightTrack.GetStartCoordinate() - leftTrack.GetStartCoordinate());
                // covering is shared by all columns of the row and cleared only after it, so each
                // ToggleOverlaps call updates the set left by earlier columns. The member with the
                // highest ibs() supplies Order, and also Mode and Scale from iqa() and iqb() when
                // it passes b().
                leftTrack.ToggleOverlaps(covering, bottom.GetStartCoordinate(), top.GetStartCoordinate() - top.GetMaxExtent());
                Element3 topmost = null;
                foreach (Element3 candidate in covering)
                {
                    if (topmost == null || topmost.ibs() < candidate.ibs())
                    {
                        topmost = candidate;
                    }
                }
                if (topmost != null)
                {
                    if (topmost.b())
                    {
                        placement.Mode(topmost.iqa());
                        placement.Scale(topmost.iqb());
                    }
                    placement.Order(topmost.ibs());
                }
                else
                {
                    // With nothing covering, the owner of a blocking segment on the row track, or
                    // failing that on the left column track, supplies Mode and Scale; otherwise
                    // CellAlignment.fpc and 1.0 apply.
                    AxisSpan blocking = top.FindBlockingSegment(leftTrack.GetStartCoordinate(), rightTrack.GetStartCoordinate(), bottom.GetStartCoordinate(), top.GetStartCoordinate() - top.GetMaxExtent());
                    if (blocking == null)
                    {
                        blocking = leftTrack.FindBlockingSegment(bottom.GetStartCoordinate(), top.GetStartCoordinate() - top.GetMaxExtent(), leftTrack.GetStartCoordinate(), rightTrack.GetStartCoordinate());
                    }
                    if (blocking != null)
                    {
                        placement.Mode(blocking.Owner().iqa());
                        placement.Scale(blocking.Owner().iqb());
                    }
                    else
                    {
                        placement.Mode(CellAlignment.fpc);
                        placement.Scale(1.0);
                    }
                }
                // Edge slots: TopBorder is the edge on columns[column], LeftBorder on
                // columns[column + 1], BottomBorder on rows[row] and RightBorder on rows[row + 1].
                // A shared edge reuses the neighbour's object, so one ZoomState serves both cells,
                // and the grid's outer edges get a fresh ZoomState when FindFreeSlot returns null.
                if (column > 0)
                {
                    placement.TopBorder(gridRow.kmu()[column - 1].LeftBorder());
                }
                else
                {
                    placement.TopBorder(leftTrack.FindFreeSlot(bottom.GetStartCoordinate(), top.GetStartCoordinate() - top.GetMaxExtent(), placement.Mode(), placement.Scale()));
                    if (placement.TopBorder() == null)
                    {
                        placement.TopBorder(new ZoomState());
                    }
                }
                placement.LeftBorder(rightTrack.FindFreeSlot(bottom.GetStartCoordinate(), top.GetStartCoordinate() - top.GetMaxExtent(), placement.Mode(), placement.Scale()));
                if (column == columnCount - 1 && placement.LeftBorder() == null)
                {
                    placement.LeftBorder(new ZoomState());
                }
                if (row > 0)
                {
                    placement.BottomBorder(grid[row - 1, column].RightBorder());
                }
                else
                {
                    placement.BottomBorder(top.FindFreeSlot(leftTrack.GetStartCoordinate() + leftTrack.GetMaxExtent() / 2.0, rightTrack.GetStartCoordinate() - rightTrack.GetMaxExtent() / 2.0, placement.Mode(), placement.Scale()));
                    if (placement.BottomBorder() == null)
                    {
                        placement.BottomBorder(new ZoomState());
                    }
                }
                placement.RightBorder(bottom.FindFreeSlot(leftTrack.GetStartCoordinate() + leftTrack.GetMaxExtent() / 2.0, rightTrack.GetStartCoordinate() - rightTrack.GetMaxExtent() / 2.0, placement.Mode(), placement.Scale()));
                if (row == rowCount - 1 && placement.RightBorder() == null)
                {
                    placement.RightBorder(new ZoomState());
                }
            }
            covering.Clear();
        }
        // Clears interior vertical edges whose Section() and Scale() equal the Mode() and Scale()
        // of the cells on both sides; with the edge gone, the cell-building loop below can join
        // the two cells.
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 1; column < columnCount; column++)
            {
                ItemPlacement left = grid[row, column - 1];
                ItemPlacement right = grid[row, column];
                if (left.Mode() == right.Mode() && left.Scale() == right.Scale() && left.LeftBorder() != null && right.TopBorder() != null && left.Mode() == left.LeftBorder().Section() && left.Scale() == left.LeftBorder().Scale() && left.LeftBorder().Section() == right.TopBorder().Section() && left.LeftBorder().Scale() == right.TopBorder().Scale())
                {
                    left.LeftBorder((ZoomState)null);
                    right.TopBorder((ZoomState)null);
                }
            }
        }
        // Same clearing for horizontal edges between cells in consecutive rows.
        for (int column = 0; column < columnCount; column++)
        {
            for (int row = 1; row < rowCount; row++)
            {
                ItemPlacement upper = grid[row - 1, column];
                ItemPlacement lower = grid[row, column];
                if (upper.Mode() == lower.Mode() && upper.Scale() == lower.Scale() && upper.RightBorder() != null && lower.BottomBorder() != null && upper.Mode() == upper.RightBorder().Section() && upper.Scale() == upper.RightBorder().Scale() && upper.RightBorder().Section() == lower.BottomBorder().Section() && upper.RightBorder().Scale() == lower.BottomBorder().Scale())
                {
                    upper.RightBorder((ZoomState)null);
                    lower.BottomBorder((ZoomState)null);
                }
            }
        }
        // In the first and last rows, an absent vertical edge between two columns is drawn down or
        // up when the outer horizontal edges on its two sides differ: one present and one absent,
        // or not Equals.
        for (int column = 0; column < columnCount - 1; column++)
        {
            ItemPlacement current = grid[0, column];
            ItemPlacement next = grid[0, column + 1];
            if (current.LeftBorder() == null && (((current.BottomBorder() != null) ^ (next.BottomBorder() != null)) || (current.BottomBorder() != null && !current.BottomBorder().Equals(next.BottomBorder()))))
            {
                ExtendVerticalBorderDown(grid, 0, column);
            }
            current = grid[rowCount - 1, column];
            next = grid[rowCount - 1, column + 1];
            if (current.LeftBorder() == null && (((current.RightBorder() != null) ^ (next.RightBorder() != null)) || (current.RightBorder() != null && !current.RightBorder().Equals(next.RightBorder()))))
            {
                ExtendVerticalBorderUp(grid, rowCount - 1, column);
            }
        }
        // At each interior corner where the vertical edges in row and row + 1 are both absent: if
        // exactly one of the two horizontal edges meeting the corner exists, the vertical edge is
        // drawn both up and down; if both exist but differ, only downward from row + 1.
        for (int row = 0; row < rowCount - 1; row++)
        {
            for (int column = 0; column < columnCount - 1; column++)
            {
                ItemPlacement current = grid[row, column];
                ItemPlacement diagonal = grid[row + 1, column + 1];
                if (current.LeftBorder() == null && diagonal.TopBorder() == null)
                {
                    if ((current.RightBorder() != null) ^ (diagonal.BottomBorder() != null))
                    {
                        ExtendVerticalBorderUp(grid, row, column);
                        ExtendVerticalBorderDown(grid, row + 1, column);
                    }
                    else if (current.RightBorder() != null && !current.RightBorder().Equals(diagonal.BottomBorder()))
                    {
                        ExtendVerticalBorderDown(grid, row + 1, column);
                    }
                }
            }
        }
        // In the first and last columns, an absent horizontal edge between two rows is drawn
        // across when the outer vertical edges of the two cells differ.
        for (int row = 0; row < rowCount - 1; row++)
        {
            ItemPlacement current = grid[row, 0];
            ItemPlacement next = grid[row + 1, 0];
            if (current.RightBorder() == null && (((current.TopBorder() == null) ^ (next.TopBorder() == null)) || (current.TopBorder() != null && !current.TopBorder().Equals(next.TopBorder()))))
            {
                ExtendHorizontalBorderRight(grid, row, 0);
            }
            current = grid[row, columnCount - 1];
            next = grid[row + 1, columnCount - 1];
            if (current.RightBorder() == null && (((current.LeftBorder() == null) ^ (next.LeftBorder() == null)) || (current.LeftBorder() != null && !current.LeftBorder().Equals(next.LeftBorder()))))
            {
                ExtendHorizontalBorderLeft(grid, row, columnCount - 1);
            }
        }
        // Interior corners where both horizontal halves are absent: an existing vertical half that
        // is not IsFullPage() drives the extension. If the other vertical half is absent, both
        // horizontal halves are drawn; if it is IsFullPage() or differs, only one half is drawn,
        // the right half when the row + 1 edge drives it and the left half when the row edge does.
        for (int row = 0; row < rowCount - 1; row++)
        {
            for (int column = 0; column < columnCount - 1; column++)
            {
                ItemPlacement current = grid[row, column];
                ItemPlacement diagonal = grid[row + 1, column + 1];
                if (current.RightBorder() == null && diagonal.BottomBorder() == null)
                {
                    if (diagonal.TopBorder() != null && !diagonal.TopBorder().IsFullPage())
                    {
                        if (current.LeftBorder() == null)
                        {
                            ExtendHorizontalBorderLeft(grid, row, column);
                            ExtendHorizontalBorderRight(grid, row, column + 1);
                        }
                        else if (current.LeftBorder().IsFullPage() || !current.LeftBorder().Equals(diagonal.TopBorder()))
                        {
                            ExtendHorizontalBorderRight(grid, row, column + 1);
                        }
                    }
                    else if (current.LeftBorder() != null && !current.LeftBorder().IsFullPage())
                    {
                        if (diagonal.TopBorder() == null)
                        {
                            ExtendHorizontalBorderLeft(grid, row, column);
                            ExtendHorizontalBorderRight(grid, row, column + 1);
                        }
                        else if (diagonal.TopBorder().IsFullPage() || !diagonal.TopBorder().Equals(current.LeftBorder()))
                        {
                            ExtendHorizontalBorderLeft(grid, row, column);
                        }
                    }
                }
            }
        }
        // Corners with exactly one vertical half: when exactly one horizontal half exists and is
        // not IsFullPage(), the absent horizontal half opposite it is drawn.
        for (int row = 0; row < rowCount - 1; row++)
        {
            for (int column = 0; column < columnCount - 1; column++)
            {
                ItemPlacement current = grid[row, column];
                ItemPlacement diagonal = grid[row + 1, column + 1];
                if ((current.LeftBorder() == null) ^ (diagonal.TopBorder() == null))
                {
                    if (current.RightBorder() != null && !current.RightBorder().IsFullPage() && diagonal.BottomBorder() == null)
                    {
                        ExtendHorizontalBorderRight(grid, row, column + 1);
                    }
                    else if (diagonal.BottomBorder() != null && !diagonal.BottomBorder().IsFullPage() && current.RightBorder() == null)
                    {
                        ExtendHorizontalBorderLeft(grid, row, column);
                    }
                }
            }
        }
        // Cells are built row by row. Column2 and Row2 receive the row and column index,
        // ColumnSpan counts rows and RowSpan counts columns, the fields RemoveRow and RemoveColumn
        // read.
        List<CellLayout> cells = new List<CellLayout>();
        for (int row = 0; row < rowCount; row++)
        {
            int column = 0;
            while (column < columnCount)
            {
                // No edge toward the previous row, so this position continues the cell anchored
                // above. Row 0 never reaches here: the setup loop gives every row-0 cell a
                // BottomBorder, and later passes only assign BottomBorder in rows after the first,
                // so row - 1 is valid.
                if (grid[row, column].BottomBorder() == null)
                {
                    CellLayout cell = grid[row - 1, column].Anchor();
                    for (int k = column; k < column + cell.RowSpan(); k++)
                    {
                        grid[row, k].Anchor(cell);
                    }
                    ((Element2)cell).y(rows[row + 1].GetStartCoordinate());
                    cell.ColumnSpan(cell.ColumnSpan() + 1);
                    // Edges that do not hold for the new row are dropped from the cell: a
                    // LeftBorder or RightBorder not Equals this row's, and a BottomBorder2 not
                    // shared by every spanned column.
                    if (cell.LeftBorder() != null && !cell.LeftBorder().Equals(grid[row, column].TopBorder()))
                    {
                        cell.LeftBorder(null);
                    }
                    if (cell.RightBorder() != null && !cell.RightBorder().Equals(grid[row, column + cell.RowSpan() - 1].LeftBorder()))
                    {
                        cell.RightBorder(null);
                    }
                    if (grid[row, column].RightBorder() != null)
                    {
                        ((Element2)cell).y(rows[row + 1].GetStartCoordinate());
                        cell.BottomBorder2(grid[row, column].RightBorder());
                        if (cell.BottomBorder2() != null)
                        {
                            for (int k = column; k < column + cell.RowSpan(); k++)
                            {
                                if (!cell.BottomBorder2().Equals(grid[row, k].RightBorder()))
                                {
                                    cell.BottomBorder2(null);
                                    break;
                                }
                            }
                        }
                    }
                    // column jumps past every column the cell spans; RowSpan was fixed when the
                    // cell was created in an earlier row.
                    column += cell.RowSpan();
                    continue;
                }
                CellLayout newCell = new CellLayout();
                newCell.Fill(new ElementList());
                cells.Add(newCell);
                newCell.Column2(row);
                newCell.Row2(column);
                grid[row, column].Anchor(newCell);
                newCell.Alignment2(grid[row, column].Mode());
                newCell.Weight(grid[row, column].Scale());
                ((Element2)newCell).Z(grid[row, column].Order());
                newCell.LeftBorder(grid[row, column].TopBorder());
                newCell.TopBorder2(grid[row, column].BottomBorder());
                newCell.BottomBorder2(grid[row, column].RightBorder());
                ((Element2)newCell).Z(columns[column].GetStartCoordinate());
                ((Element2)newCell).u(rows[row].GetStartCoordinate());
                ((Element2)newCell).y(rows[row + 1].GetStartCoordinate());
                // The cell extends to higher columns while the current position lacks an edge on
                // its higher-index column track; the last column's LeftBorder is set in the setup
                // loop and never cleared, so the loop stays within the row. The post-increment
                // leaves column one past the cell's last column, hence column - 1 and
                // columns[column] below.
                while (grid[row, column++].LeftBorder() == null)
                {
                    grid[row, column].Anchor(newCell);
                    if (newCell.TopBorder2() != null && !newCell.TopBorder2().Equals(grid[row, column].BottomBorder()))
                    {
                        newCell.TopBorder2(null);
                    }
                    if (newCell.BottomBorder2() != null && !newCell.BottomBorder2().Equals(grid[row, column].RightBorder()))
                    {
                        newCell.BottomBorder2(null);
                    }
                    newCell.RowSpan(newCell.RowSpan() + 1);
                }
                newCell.RightBorder(grid[row, column - 1].LeftBorder());
                ((Element2)newCell).C(columns[column].GetStartCoordinate());
            }
        }
        // Grid bounds come from the outer tracks; y() subtracts the last row track's
        // GetMaxExtent() from its start.
        grid.Z(columns[0].GetStartCoordinate());
        grid.C(columns[columns.Count - 1].GetStartCoordinate());
        grid.u(rows[0].GetStartCoordinate());
        SegmentTrack lastRow = rows[rows.Count - 1];
        grid.y(lastRow.GetStartCoordinate() - lastRow.GetMaxExtent());
        rows.Clear();
        columns.Clear();
        // Columns after the first in which no position IsAtAnchor() are removed through
        // RemoveColumn; index 0 is never removed, and the index stays put after a removal because
        // the next column has moved into it.
        int columnIndex = 1;
        while (columnIndex < grid.kve())
        {
            bool empty = true;
            for (int row = 0; row < grid.Z().Count && empty; row++)
            {
                empty = !grid[row, columnIndex].IsAtAnchor();
            }
            if (empty)
            {
                RemoveColumn(grid, cells, columnIndex);
            }
            else
            {
                columnIndex++;
            }
        }
        // Same pruning for rows after the first.
        int rowIndex = 1;
        while (rowIndex < grid.Z().Count)
        {
            bool empty = true;
            for (int column = 0; column < grid.kve() && empty; column++)
            {
                empty = !grid[rowIndex, column].IsAtAnchor();
            }
            if (empty)
            {
                RemoveRow(grid, cells, rowIndex);
            }
            else
            {
                rowIndex++;
            }
        }
        if (grid.Z().Count < 1 || grid.kve() < 1 || (grid.Z().Count == 1 && grid.kve() == 1))
        {
            return null;
        }
        ElementList upright = new ElementList();
        ElementList rotated90 = new ElementList();
        ElementList rotated270 = new ElementList();
        // renderer.GetUprightItems().Z receives upright's list and the grid's ibr(); a grid for
        // which upright.lkh() then holds is rejected.
        renderer.GetUprightItems().Z(upright.lkg(), grid.ibr());
        if (upright.lkh())
        {
            return null;
        }
        // pending starts from upright; cells for which pending.Z over their ibr() returns more
        // than 0 get Z(0), their Fill() box set to the cell's ibr(), and pending.u applied to the
        // fill's items. If pending.lkj() is still above zero afterwards, the grid is rejected.
        ElementCollection3 pending = new ElementCollection3();
        pending.u((ElementCollection3)upright);
        foreach (CellLayout cell in cells)
        {
            if (pending.Z(cell.Fill().lkg(), cell.ibr(), true, true, 0.1, 0.5) > 0)
            {
                ((Element2)cell).Z(0);
                ((Element2)cell.Fill()).Z(cell.ibr());
                pending.u(cell.Fill().lkg());
            }
        }
        if (pending.lkj() > 0)
        {
            return null;
        }
        // The grid's box re-expressed for the 90-degree list: first coordinate from the grid's
        // y(), second from the upright list's M() minus the grid's Z(), with u() - y() as the
        // third argument and Z() - C() as the fourth. ResolveSegmentOverlaps and MergeTextRuns
        // build the same mapping.
        BoundingBox bounds = BoundingBox.Z(grid.y(), renderer.GetUprightItems().M() - ((Element2)grid).Z(), grid.u() - grid.y(), ((Element2)grid).Z() - grid.C());
        ElementList rotatedItems90 = new ElementList();
        if (renderer.GetRotated90Items().Z(rotatedItems90.lkg(), bounds) > 0)
        {
            // Only cells for which Fill().lkh() holds are offered rotated items, each with its own
            // box mapped the same way; a cell for which rotatedItems90.Z returns more than 0 gets
            // Z(90) and its fill's items go to rotated90.
            foreach (CellLayout cell in cells)
            {
                if (cell.Fill().lkh())
                {
                    bounds = BoundingBox.Z(((Element2)cell).y(), renderer.GetUprightItems().M() - ((Element2)cell).Z(), ((Element2)cell).u() - ((Element2)cell).y(), ((Element2)cell).Z() - ((Element2)cell).C());
                    if (rotatedItems90.Z(cell.Fill().lkg(), bounds) > 0)
                    {
                        ((Element2)cell).Z(90);
                        ((Element2)cell.Fill()).Z(bounds);
                        rotated90.u((ElementCollection3)cell.Fill());
                    }
                }
            }
        }
        // The 270-degree mapping uses the upright list's t() minus the grid's u(), and the grid's
        // C(), with the same extents.
        bounds = BoundingBox.Z(renderer.GetUprightItems().t() - grid.u(), grid.C(), grid.u() - grid.y(), ((Element2)grid).Z() - grid.C());
        ElementList rotatedItems270 = new ElementList();
        if (renderer.GetRotated270Items().Z(rotatedItems270.lkg(), bounds) > 0)
        {
            foreach (CellLayout cell in cells)
            {
                if (cell.Fill().lkh())
                {
                    bounds = BoundingBox.Z(renderer.GetUprightItems().t() - ((Element2)cell).u(), ((Element2)cell).C(), ((Element2)cell).u() - ((Element2)cell).y(), ((Element2)cell).Z() - ((Element2)cell).C());
                    if (rotatedItems270.Z(cell.Fill().lkg(), bounds) > 0)
                    {
                        ((Element2)cell).Z(270);
                        ((Element2)cell.Fill()).Z(bounds);
                        rotated270.u((ElementCollection3)cell.Fill());
                    }
                }
            }
        }
        upright.lkk();
        rotated90.lkk();
        rotated270.lkk();
        // grid.Z receives the largest ibs() among the cluster and the three content collections,
        // before the content is passed to u on the renderer's lists.
        grid.Z(Math.Max(cluster.ibs(), Math.Max(upright.ibs(), Math.Max(rotated90.ibs(), rotated270.ibs()))));
        renderer.GetUprightItems().u(upright.lkg());
        renderer.GetRotated90Items().u(rotated90.lkg());
        renderer.GetRotated270Items().u(rotated270.lkg());
        // Cells for which Fill().lkh() does not hold are rebuilt: their items move into a fresh
        // list, BuildTextLines writes lines back into Fill() with the cell's ibt() as rotation,
        // and BuildLayoutBlocks groups them.
        foreach (CellLayout cell in cells)
        {
            if (!cell.Fill().lkh())
            {
                ElementList content = new ElementList();
                content.Z(cell.Fill().lkg());
                cell.Fill().Z(new List<Element2>());
                BuildTextLines(content, cell.Fill(), cell.ibt(), overflow, fontSize);
                cell.Fill().u(false);
                BuildLayoutBlocks(cell.Fill(), fontSize);
            }
        }
        return grid;
    }

    /// <summary>
    /// Turns thin shapes, those with y() true and u() below 3.0, into spacer words added to the
    /// upright items. For each such line it collects covered words, whose horizontal overlap with
    /// the line is at least half their M(), and the nearest word ending under 5 units before the
    /// line's Z() or starting under 5 units past its C(). A covered run with real content marks its
    /// words, fills gaps between them and fills the line's uncovered ends; without one, the nearby
    /// words alone can produce spacers unless requireRun is set.
    /// </summary>
    public static void ProcessCandidateRuns(SkiaRenderer renderer, bool requireRun, double defaultWidth)
    {
        ElementCollection3 lines = new ElementCollection3();
        foreach (Element3 shape in renderer.GetShapeList().lkg())
        {
            if (shape.y() && shape.u() < 3.0)
            {
                lines.lkg().Add(shape);
            }
        }
        if (lines.lkj() == 0)
        {
            return;
        }
        renderer.GetShapeList().u(lines.lkg());
        lines.u(false);
        List<Element2> segments = new List<Element2>();
        List<Element2> consumed = new List<Element2>();
        foreach (Element3 line in lines.lkg())
        {
            segments.Clear();
            ElementCollection3 covered = new ElementCollection3();
            TableCellFormat2 before = null;
            TableCellFormat2 after = null;
            foreach (TableCellFormat2 word in renderer.GetUprightItems().lkg().OfType<TableCellFormat2>())
            {
                // Only words whose GetWidth() reaches the line's u(), whose y() is below it, and
                // whose shading GeometriesEqual the line's iqa() are considered.
                if (!(word.GetWidth() >= ((Element2)line).u()) || !(((Element2)word).y() < ((Element2)line).u()) || !GeometriesEqual(word.GetShading(), line.iqa()))
                {
                    continue;
                }
                // Overlap test: a word at Z 100, C 120 against a line from 110 to 200 overlaps by
                // 10 of its width 20, exactly 0.5, so it is covered.
                if (((Element2)word).Z() < ((Element2)line).C() && ((Element2)word).C() > ((Element2)line).Z() && (Math.Min(((Element2)word).C(), ((Element2)line).C()) - Math.Max(((Element2)word).Z(), ((Element2)line).Z())) / ((Element2)word).M() >= 0.5)
                {
                    covered.lkg().Add(word);
                    continue;
                }
                if (((Element2)word).C() < ((Element2)line).Z() && ((Element2)line).Z() - ((Element2)word).C() < 5.0)
                {
                    if (before == null || ((Element2)word).C() > ((Element2)before).C())
                    {
                        before = word;
                        continue;
                    }
                }
                if (((Element2)word).Z() > ((Element2)line).C() && ((Element2)word).Z() - ((Element2)line).C() < 5.0 && (after == null || ((Element2)word).Z() < ((Element2)after).Z()))
                {
                    after = word;
                }
            }
            bool hasRun = false;
            // A run counts only if some covered word is neither HasOnlySpaces() nor
            // IsContentEmpty(). The line is skipped when line.Z on the shape list holds, or when
            // the upright list's Z over a box spanning the line's Z() and M() and the covered
            // words' u() and t() does not return exactly the covered count.
            if (covered.lkg().Count != 0 && covered.lkg().Cast<TableCellFormat2>().Any(candidate => !candidate.HasOnlySpaces() && !candidate.IsContentEmpty()))
            {
                if (line.Z(renderer.GetShapeList().lkg(), 0.0))
                {
                    continue;
                }
                covered.EaFgZ();
                if (((ElementCollection3)renderer.GetUprightItems()).Z((List<Element2>)null, BoundingBox.Z(((Element2)line).Z(), ((Element2)covered).u(), line.M(), -covered.t()), false, true, 1.0, 0.5) != covered.lkg().Count)
                {
                    continue;
                }
                hasRun = true;
                covered.C(true);
                for (int i = 0; i < covered.lkg().Count; i++)
                {
                    TableCellFormat2 word = covered.lkg()[i] as TableCellFormat2;
                    double wordHeight = word.GetWidth() - word.GetMarginBottom();
                    // Position test: wordHeight is GetWidth() minus GetMarginBottom(). A line u()
                    // below GetMarginBottom() plus a quarter of that gives Alignment.Single, or
                    // Double when the word already had an alignment; a higher line sets IsMerged
                    // instead. With GetMarginBottom 700 and GetWidth 710, u() 701 is below 702.5
                    // and gives Single, while 705 sets IsMerged.
                    if (((Element2)line).u() < word.GetMarginBottom() + wordHeight / 4.0)
                    {
                        if (word.GetAlignment() != Alignment.None)
                        {
                            word.SetAlignment(Alignment.Double);
                        }
                        else
                        {
                            word.SetAlignment(Alignment.Single);
                        }
                    }
                    else
                    {
                        word.SetIsMerged(true);
                    }
                    if (i >= covered.lkg().Count - 1)
                    {
                        continue;
                    }
                    // Gaps between consecutive covered words are filled when at least 0.75 of a
                    // step, the step being GetBorder().u(32), or defaultWidth when that has no
                    // value, times GetTopPadding(); the spacers copy the word's alignment and
                    // merged flag and take the line's iqa() and iqb().
                    double gap = ((Element2)(covered.lkg()[i + 1] as TableCellFormat2)).Z() - ((Element2)word).C();
                    double? size = word.GetBorder().u(32);
                    double fontWidth = ((!size.HasValue) ? defaultWidth : size.Value);
                    double step = fontWidth * word.GetTopPadding();
                    if (gap >= step * 0.75)
                    {
                        AppendSegments(segments, word, ((Element2)word).C(), step, gap, word.GetAlignment(), word.GetIsMerged(), line.iqa(), line.iqb());
                    }
                }
                // after becomes the first covered word and before the last, so the before branch
                // fills from the last word's C() to the line's C(), and the after branch from the
                // line's Z() to the first word's Z().
                after = covered.lkg()[0] as TableCellFormat2;
                before = covered.lkg()[covered.lkg().Count - 1] as TableCellFormat2;
                consumed.Add(line);
            }
            else if (requireRun)
            {
                // requireRun skips lines without a covered run entirely.
                continue;
            }
            if (before != null)
            {
                double start = Math.Max(((Element2)line).Z(), ((Element2)before).C());
                double length = ((Element2)line).C() - start;
                double? size = before.GetBorder().u(32);
                double step = (size.HasValue ? size.Value : defaultWidth) * before.GetTopPadding();
                Alignment alignment = Alignment.None;
                bool struckThrough = false;
                double wordHeight = before.GetWidth() - before.GetMarginBottom();
                if (((Element2)line).u() < before.GetMarginBottom() + wordHeight / 4.0)
                {
                    alignment = Alignment.Single;
                }
                else
                {
                    struckThrough = true;
                }
                // With a run, the leftover length only needs to reach 0.75 of a step.
                if (hasRun)
                {
                    if (length >= step * 0.75)
                    {
                        AppendSegments(segments, before, start, step, length, alignment, struckThrough, line.iqa(), line.iqb());
                    }
                }
                else
                {
                    // Without a run, a neighbour qualifies only when line.Z on the shape list does
                    // not hold, its position test gives Alignment.Single, the length reaches 0.75
                    // of a step, and the upright list's Z over the box returns 0. The line is then
                    // consumed and after is cleared so one line does not feed two neighbours.
                    if (line.Z(renderer.GetShapeList().lkg(), 0.0))
                    {
                        continue;
                    }
                    BoundingBox area = BoundingBox.Z(start, ((Element2)before).u(), length, -((Element2)before).t());
                    if (alignment != Alignment.Single || !(length >= step * 0.75) || ((ElementCollection3)renderer.GetUprightItems()).Z((List<Element2>)null, area) != 0)
                    {
                        continue;
                    }
                    AppendSegments(segments, before, start, step, length, alignment, false, line.iqa(), line.iqb());
                    consumed.Add(line);
                    after = null;
                }
            }
            if (after != null)
            {
                double start = ((Element2)line).Z();
                double length = Math.Min(((Element2)line).C(), ((Element2)after).Z()) - start;
                double? size = after.GetBorder().u(32);
                double step = (size.HasValue ? size.Value : defaultWidth) * after.GetTopPadding();
                Alignment alignment = Alignment.None;
                bool struckThrough = false;
                double wordHeight = after.GetWidth() - after.GetMarginBottom();
                if (((Element2)line).u() < after.GetMarginBottom() + wordHeight / 4.0)
                {
                    alignment = Alignment.Single;
                }
                else
                {
                    struckThrough = true;
                }
                if (hasRun)
                {
                    if (length >= step * 0.75)
                    {
                        AppendSegments(segments, after, start, step, length, alignment, struckThrough, line.iqa(), line.iqb());
                    }
                }
                else
                {
                    if (line.Z(renderer.GetShapeList().lkg(), 0.0))
                    {
                        continue;
                    }
                    BoundingBox area = BoundingBox.Z(start, ((Element2)after).u(), length, -((Element2)after).t());
                    if (alignment != Alignment.Single || !(length >= step * 0.75) || ((ElementCollection3)renderer.GetUprightItems()).Z((List<Element2>)null, area) != 0)
                    {
                        continue;
                    }
                    AppendSegments(segments, after, start, step, length, alignment, false, line.iqa(), line.iqb());
                    consumed.Add(line);
                }
            }
            // Segments from this line join the upright items at once, so the words scanned for
            // later lines include them.
            renderer.GetUprightItems().lkg().AddRange(segments);
        }
        lines.u(consumed);
        renderer.GetShapeList().u(lines);
    }

    /// <summary>
    /// For each ColumnSet child of group, widens its columns: the first column's Z() is set to the
    /// group's Z(), the last column's C() to the group's C(), every other column's C() grows by
    /// 0.05, and all columns copy the ColumnSet's u() and y(). A single column gets both the
    /// group's Z() and C().
    /// </summary>
    public static void ExtendGroupBounds(ElementList group)
    {
        foreach (Element2 item in group.lkg())
        {
            if (!(item is ElementList columns) || columns.lke() != GroupKind.ColumnSet)
            {
                continue;
            }
            for (int i = 0; i < columns.lkg().Count; i++)
            {
                ElementList column = ((ElementCollection3)columns)[i] as ElementList;
                if (i == 0)
                {
                    ((Element2)column).Z(((Element2)group).Z());
                }
                if (i == columns.lkg().Count - 1)
                {
                    ((Element2)column).C(((Element2)group).C());
                }
                else
                {
                    ((Element2)column).C(((Element2)column).C() + 0.05);
                }
                ((Element2)column).u(((Element2)columns).u());
                ((Element2)column).y(((Element2)columns).y());
            }
        }
    }

    /// <summary>
    /// Finds the last shape in the shape list that is not ipz(), passes b(), has an iqa() that is
    /// not klo(), and spans the region to within 2 units on both axes after clipping the shape to 0
    /// and to region.u() and region.Z(); a shape from -10 to 599 against region.u() 600 covers 599
    /// of the 598 needed. If found, the leading shapes up to the first with a larger ibs() are
    /// removed, the out value gets its iqb(), and its iqa() is returned unless it GeometriesEqual
    /// Presets2.One.
    /// </summary>
    public static CellAlignment PickLastGeometry(SkiaRenderer renderer, Bounds region, out double opacity)
    {
        Element3 background = renderer.GetShapeList().lkg().Cast<Element3>().LastOrDefault(shape => !shape.ipz() && shape.b() && !shape.iqa().klo() && Math.Min(region.u(), ((Element2)shape).C()) - Math.Max(0.0, ((Element2)shape).Z()) >= region.u() - 2.0 && Math.Min(region.Z(), ((Element2)shape).u()) - Math.Max(0.0, ((Element2)shape).y()) >= region.Z() - 2.0);
        opacity = 1.0;
        if (background == null)
        {
            return CellAlignment.fpc;
        }
        int count = 0;
        while (count < renderer.GetShapeList().lkj() && renderer.GetShapeList()[count].ibs() <= background.ibs())
        {
            count++;
        }
        renderer.GetShapeList().lkg().RemoveRange(0, count);
        opacity = background.iqb();
        if (!GeometriesEqual(background.iqa(), Presets2.One))
        {
            return background.iqa();
        }
        return CellAlignment.fpc;
    }

    /// <summary>
    /// Trims earlier shapes against later ones, in three cases chosen by the later shape. A shape
    /// that is not ipz(), passes b() and has iqb() of at least 0.95 first calls lkp on the upright,
    /// 90 and 270 lists with its ibs() and box, the rotated boxes mapped as in BuildGrid. It then
    /// cuts each earlier b() shape for which other.Z(shape.ibr(), 0.0) holds and that it spans
    /// fully along one axis. Shapes for which y() or U() holds trim earlier shapes of the same kind
    /// whose band lies inside theirs.
    /// </summary>
    public static void ResolveSegmentOverlaps(SkiaRenderer renderer)
    {
        for (int i = 0; i < renderer.GetShapeList().lkj(); i++)
        {
            Element3 shape = renderer.GetShapeList()[i] as Element3;
            if (!shape.ipz() && shape.b() && shape.iqb() >= 0.95)
            {
                renderer.GetUprightItems().lkp(0u, shape.ibs(), shape.ibr(), false);
                BoundingBox area = BoundingBox.Z(((Element2)shape).y(), renderer.GetUprightItems().M() - ((Element2)shape).Z(), ((Element2)shape).u() - ((Element2)shape).y(), ((Element2)shape).Z() - ((Element2)shape).C());
                renderer.GetRotated90Items().lkp(0u, shape.ibs(), area, false);
                area = BoundingBox.Z(renderer.GetUprightItems().t() - ((Element2)shape).u(), ((Element2)shape).C(), ((Element2)shape).u() - ((Element2)shape).y(), ((Element2)shape).Z() - ((Element2)shape).C());
                renderer.GetRotated270Items().lkp(0u, shape.ibs(), area, false);
                int j = 0;
                while (j < i)
                {
                    Element3 other = renderer.GetShapeList()[j] as Element3;
                    if (other.b() && ((Element2)other).Z(shape.ibr(), 0.0))
                    {
                        // The shape spans other's whole Z() to C() range: other's index goes to
                        // lko and up to two pieces built from other are inserted at j, one beyond
                        // the shape's y() and one beyond its u(), each only when more than 1.0 in
                        // extent.
                        if (((Element2)shape).Z() <= ((Element2)other).Z() && ((Element2)shape).C() >= ((Element2)other).C())
                        {
                            int added = 0;
                            renderer.GetShapeList().lko(j);
                            if (((Element2)shape).y() - ((Element2)other).y() > 1.0)
                            {
                                Element3 piece = Element3.Z(BoundingBox.Z(((Element2)other).Z(), ((Element2)shape).y(), other.M(), ((Element2)other).y() - ((Element2)shape).y()));
                                piece.Z(other);
                                renderer.GetShapeList().Z((Element2)piece, j);
                                added++;
                            }
                            if (((Element2)other).u() - ((Element2)shape).u() > 1.0)
                            {
                                Element3 piece = Element3.Z(BoundingBox.Z(((Element2)other).Z(), ((Element2)other).u(), other.M(), ((Element2)shape).u() - ((Element2)other).u()));
                                piece.Z(other);
                                renderer.GetShapeList().Z((Element2)piece, j);
                                added++;
                            }
                            // The index updates treat lko as taking one element out and each
                            // inserted piece as adding one: j skips the new pieces and i shifts by
                            // added - 1 so it still names shape. With two pieces, shape moves from
                            // 5 to 6 and i follows; with none, i drops by one.
                            j += added;
                            i += added - 1;
                            continue;
                        }
                        // Same cut along the other axis: the shape spans other's whole y() to u()
                        // range, leaving pieces beyond its Z() and C() wider than 1.0.
                        if (((Element2)shape).y() <= ((Element2)other).y() && ((Element2)shape).u() >= ((Element2)other).u())
                        {
                            int added = 0;
                            renderer.GetShapeList().lko(j);
                            if (((Element2)shape).Z() - ((Element2)other).Z() > 1.0)
                            {
                                Element3 piece = Element3.Z(BoundingBox.Z(((Element2)other).Z(), ((Element2)other).u(), ((Element2)shape).Z() - ((Element2)other).Z(), -other.t()));
                                piece.Z(other);
                                renderer.GetShapeList().Z((Element2)piece, j);
                                added++;
                            }
                            if (((Element2)other).C() - ((Element2)shape).C() > 1.0)
                            {
                                Element3 piece = Element3.Z(BoundingBox.Z(((Element2)shape).C(), ((Element2)other).u(), ((Element2)other).C() - ((Element2)shape).C(), -other.t()));
                                piece.Z(other);
                                renderer.GetShapeList().Z((Element2)piece, j);
                                added++;
                            }
                            j += added;
                            i += added - 1;
                            continue;
                        }
                    }
                    j++;
                }
            }
            else if (shape.y())
            {
                double halfWidth = shape.u() / 2.0;
                int k = 0;
                while (k < i)
                {
                    Element3 other = renderer.GetShapeList()[k] as Element3;
                    double otherHalfWidth = other.u() / 2.0;
                    // An earlier y() shape that overlaps along Z() to C() and whose band, Element2
                    // u() plus or minus half its Element3 u(), lies inside this shape's band with
                    // 0.02 slack is cut to the parts beyond this shape's Z() and C(). A band at
                    // 100 with Element3 u() 2 covers 99 to 101, so one at 100.5 with 0.8 (100.1 to
                    // 100.9) is trimmed.
                    if (other.y() && ((Element2)shape).Z() < ((Element2)other).C() && ((Element2)shape).C() > ((Element2)other).Z() && ((Element2)other).u() + otherHalfWidth <= ((Element2)shape).u() + halfWidth + 0.02 && ((Element2)other).u() - otherHalfWidth >= ((Element2)shape).u() - halfWidth - 0.02)
                    {
                        int added = 0;
                        renderer.GetShapeList().lko(k);
                        if (((Element2)other).Z() < ((Element2)shape).Z())
                        {
                            Element3 piece = Element3.Z(new Point2D(((Element2)other).Z(), ((Element2)other).u()), new Point2D(((Element2)shape).Z(), ((Element2)other).u()));
                            piece.Z(other);
                            renderer.GetShapeList().Z((Element2)piece, k);
                            added++;
                        }
                        if (((Element2)other).C() > ((Element2)shape).C())
                        {
                            Element3 piece = Element3.Z(new Point2D(((Element2)shape).C(), ((Element2)other).u()), new Point2D(((Element2)other).C(), ((Element2)other).u()));
                            piece.Z(other);
                            renderer.GetShapeList().Z((Element2)piece, k);
                            added++;
                        }
                        k += added;
                        i += added - 1;
                    }
                    else
                    {
                        k++;
                    }
                }
            }
            else if (shape.U())
            {
                double halfWidth = shape.u() / 2.0;
                int k = 0;
                while (k < i)
                {
                    Element3 other = renderer.GetShapeList()[k] as Element3;
                    double otherHalfWidth = other.u() / 2.0;
                    // Vertical counterpart for U() shapes: bands are Element2 Z() plus or minus
                    // half of Element3 u(), overlap is along y() to u(), and the pieces kept lie
                    // beyond this shape's u() and y().
                    if (other.U() && ((Element2)shape).u() > ((Element2)other).y() && ((Element2)shape).y() < ((Element2)other).u() && ((Element2)other).Z() + otherHalfWidth <= ((Element2)shape).Z() + halfWidth + 0.02 && ((Element2)other).Z() - otherHalfWidth >= ((Element2)shape).Z() - halfWidth - 0.02)
                    {
                        int added = 0;
                        renderer.GetShapeList().lko(k);
                        if (((Element2)other).u() > ((Element2)shape).u())
                        {
                            Element3 piece = Element3.Z(new Point2D(((Element2)other).Z(), ((Element2)shape).u()), new Point2D(((Element2)other).Z(), ((Element2)other).u()));
                            piece.Z(other);
                            renderer.GetShapeList().Z((Element2)piece, k);
                            added++;
                        }
                        if (((Element2)other).y() < ((Element2)shape).y())
                        {
                            Element3 piece = Element3.Z(new Point2D(((Element2)other).Z(), ((Element2)other).y()), new Point2D(((Element2)other).Z(), ((Element2)shape).y()));
                            piece.Z(other);
                            renderer.GetShapeList().Z((Element2)piece, k);
                            added++;
                        }
                        k += added;
                        i += added - 1;
                    }
                    else
                    {
                        k++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeatedly composites runs of image-list RasterTiles through MergeRasterTiles. Each pass
    /// first slices tiles whose Z() is within 1.5 of the slice's first, subdivides slices by M()
    /// within 1.0, and chains tiles whose y() lies within 1.5 of the last joined tile's u(); then
    /// it does the same with y(), t() and Z() to C() chaining. A run of two or more is merged only
    /// when all five Z queries over its ibs() range and box, on the shape, upright, rotated and
    /// decoration lists, return null.
    /// </summary>
    public static void MergeTextRuns(SkiaRenderer renderer)
    {
        ElementCollection3 merged = new ElementCollection3();
        ElementCollection3 sources = new ElementCollection3();
        bool changed;
        do
        {
            renderer.GetImageList().C(true);
            int i = 0;
            while (i < renderer.GetImageList().lkj())
            {
                int start = i;
                do
                {
                    // A tile with non-zero ibt() is included and then closes its slice; slices
                    // shorter than two are skipped.
                    if ((renderer.GetImageList()[i] as RasterTile).ibt() != 0)
                    {
                        i++;
                        break;
                    }
                    i++;
                }
                while (i < renderer.GetImageList().lkj() && renderer.GetImageList()[i].Z() - renderer.GetImageList()[start].Z() < 1.5);
                if (i - start < 2)
                {
                    continue;
                }
                ElementCollection3 column = new ElementCollection3();
                column.Z(renderer.GetImageList(), start, i - start);
                column.y();
                int j = 0;
                while (j < column.lkj())
                {
                    int widthStart = j;
                    // The inner while advances j at least once, because column[widthStart] differs
                    // from itself by 0, so the continue below cannot loop forever.
                    while (j < column.lkj() && column[j].M() - column[widthStart].M() < 1.0)
                    {
                        j++;
                    }
                    if (j - widthStart < 2)
                    {
                        continue;
                    }
                    ElementCollection3 candidates = new ElementCollection3();
                    candidates.Z(column, widthStart, j - widthStart);
                    candidates.u(true);
                    ElementCollection3 run = new ElementCollection3();
                    while (candidates.lkj() > 0)
                    {
                        run.Z(candidates[0]);
                        double edge = candidates[0].u();
                        // The scan stops at the first candidate whose y() reaches edge + 1.5; one
                        // above edge - 1.5 joins and moves edge to its u(). With edge 300, y() 299
                        // joins and y() 310 ends the scan.
                        for (int k = 1; k < candidates.lkj() && candidates[k].y() < edge + 1.5; k++)
                        {
                            if (candidates[k].y() > edge - 1.5)
                            {
                                run.Z(candidates[k]);
                                edge = candidates[k].u();
                            }
                        }
                        if (run.lkj() > 1)
                        {
                            run.EaFgZ();
                            uint minId = run.lkg().Min(element => element.ibs());
                            uint maxId = run.lkg().Max(element => element.ibs());
                            if (renderer.GetShapeList().Z(minId, maxId, run.ibr(), true) == null && renderer.GetUprightItems().Z(minId, maxId, run.ibr(), true) == null && renderer.GetRotated90Items().Z(minId, maxId, BoundingBox.Z(((Element2)run).y(), renderer.GetUprightItems().M() - ((Element2)run).Z(), ((Element2)run).u() - ((Element2)run).y(), ((Element2)run).Z() - ((Element2)run).C()), true) == null && renderer.GetRotated270Items().Z(minId, maxId, BoundingBox.Z(renderer.GetUprightItems().t() - ((Element2)run).u(), ((Element2)run).C(), ((Element2)run).u() - ((Element2)run).y(), ((Element2)run).Z() - ((Element2)run).C()), true) == null && renderer.GetDecorationList().Z(minId, maxId, run.ibr(), true) == null)
                            {
                                RasterTile tile = MergeRasterTiles(run);
                                if (tile != null)
                                {
                                    merged.Z((Element2)tile);
                                    sources.u(run);
                                }
                            }
                        }
                        candidates.u(run.lkg());
                        run.lkn();
                    }
                }
            }
            renderer.GetImageList().u(sources.lkg());
            renderer.GetImageList().u(merged);
            sources.lkn();
            merged.lkn();
            // changed is reset here, so merges made in the first phase alone do not start another
            // pass.
            changed = false;
            renderer.GetImageList().u(true);
            int index = 0;
            while (index < renderer.GetImageList().lkj())
            {
                int start = index;
                do
                {
                    if ((renderer.GetImageList()[index] as RasterTile).ibt() != 0)
                    {
                        index++;
                        break;
                    }
                    index++;
                }
                while (index < renderer.GetImageList().lkj() && renderer.GetImageList()[index].y() - renderer.GetImageList()[start].y() < 1.5);
                if (index - start < 2)
                {
                    continue;
                }
                ElementCollection3 row = new ElementCollection3();
                row.Z(renderer.GetImageList(), start, index - start);
                row.U();
                int j = 0;
                while (j < row.lkj())
                {
                    int heightStart = j;
                    while (j < row.lkj() && row[j].t() - row[heightStart].t() < 1.0)
                    {
                        j++;
                    }
                    if (j - heightStart < 2)
                    {
                        continue;
                    }
                    ElementCollection3 candidates = new ElementCollection3();
                    candidates.Z(row, heightStart, j - heightStart);
                    candidates.C(true);
                    ElementCollection3 run = new ElementCollection3();
                    while (candidates.lkj() > 0)
                    {
                        run.Z(candidates[0]);
                        double edge = candidates[0].C();
                        for (int k = 1; k < candidates.lkj() && candidates[k].Z() < edge + 1.5; k++)
                        {
                            if (candidates[k].Z() > edge - 1.5)
                            {
                                run.Z(candidates[k]);
                                edge = candidates[k].C();
                            }
                        }
                        if (run.lkj() > 1)
                        {
                            run.EaFgZ();
                            uint minId = run.lkg().Min(element => element.ibs());
                            uint maxId = run.lkg().Max(element => element.ibs());
                            if (renderer.GetShapeList().Z(minId, maxId, run.ibr(), true) == null && renderer.GetUprightItems().Z(minId, maxId, run.ibr(), true) == null && renderer.GetRotated90Items().Z(minId, maxId, BoundingBox.Z(((Element2)run).y(), renderer.GetUprightItems().M() - ((Element2)run).Z(), ((Element2)run).u() - ((Element2)run).y(), ((Element2)run).Z() - ((Element2)run).C()), true) == null && renderer.GetRotated270Items().Z(minId, maxId, BoundingBox.Z(renderer.GetUprightItems().t() - ((Element2)run).u(), ((Element2)run).C(), ((Element2)run).u() - ((Element2)run).y(), ((Element2)run).Z() - ((Element2)run).C()), true) == null && renderer.GetDecorationList().Z(minId, maxId, run.ibr(), true) == null)
                            {
                                RasterTile tile = MergeRasterTiles(run);
                                if (tile != null)
                                {
                                    merged.Z((Element2)tile);
                                    sources.u(run);
                                    changed = true;
                                }
                            }
                        }
                        candidates.u(run.lkg());
                        run.lkn();
                    }
                }
            }
            renderer.GetImageList().u(sources.lkg());
            renderer.GetImageList().u(merged);
            sources.lkn();
            merged.lkn();
        }
        while (changed);
    }

    /// <summary>
    /// Scans the shape list in runs whose ibs() values rise by exactly one per shape, clusters each
    /// run with tolerance 2.0 and rasterizes dense clusters through RenderVectorTile. A run stops
    /// early at a shape larger than 150 in M() or t() whose iqh() is below (U() / 400) * 5,
    /// truncated. Clusters need M() and t() of at least 5 and summed iqh() of at least 50 and at
    /// least the same U()-based threshold; a U() of 20000 asks for 250. Rendered tiles go to the
    /// image list and their shapes into consumed, which the shape list's u receives at the end.
    /// </summary>
    public static void CollectClusters(SkiaRenderer renderer)
    {
        int i = 0;
        ElementCollection3 group = new ElementCollection3();
        ElementCollection3 consumed = new ElementCollection3();
        for (; i < renderer.GetShapeList().lkj(); i++)
        {
            for (uint id = renderer.GetShapeList()[i].ibs(); i < renderer.GetShapeList().lkj() && renderer.GetShapeList()[i].ibs() == id; id++, i++)
            {
                if (renderer.GetShapeList()[i].M() > 150.0 || renderer.GetShapeList()[i].t() > 150.0)
                {
                    Element3 shape = renderer.GetShapeList()[i] as Element3;
                    if (shape.iqh() < (int)(((Element2)shape).U() / 400.0 * 5.0))
                    {
                        break;
                    }
                }
                group.Z(renderer.GetShapeList()[i]);
            }
            foreach (ElementCollection3 cluster in ClusterElements(group, 2.0).lkg())
            {
                if (cluster.M() < 5.0 || cluster.t() < 5.0)
                {
                    continue;
                }
                int pointCount = 0;
                foreach (Element3 shape in cluster.lkg())
                {
                    pointCount += shape.iqh();
                }
                if (pointCount >= 50 && pointCount >= (int)(((Element2)cluster).U() / 400.0 * 5.0))
                {
                    RasterTile tile = RenderVectorTile(cluster);
                    if (tile != null)
                    {
                        consumed.lkg().AddRange(cluster.lkg());
                        renderer.GetImageList().Z((Element2)tile);
                    }
                }
            }
            group.lkn();
        }
        renderer.GetShapeList().u(consumed.lkg());
    }

    /// <summary>
    /// For tiles whose descriptor is not IsVisible() and whose ibt() is within 3 of 0, 90, 180, 270
    /// or 360 (88, 358 and -2 qualify, 85 does not), calls lkp on the upright items with the tile's
    /// ibs() and ibr(). With skipFullPage, tiles covering 75% or more of page.u() times page.Z(),
    /// after clipping to 0 and the page, are left out: 500 by 800 on a 600 by 800 page is 83%.
    /// </summary>
    public static void RemoveAlignedTicks(SkiaRenderer renderer, Bounds page, bool skipFullPage)
    {
        foreach (RasterTile tile in renderer.GetImageList().lkg())
        {
            if (tile.Z().IsVisible() || (Math.Abs(tile.ibt() - 270) > 3 && Math.Abs(tile.ibt() - 180) > 3 && Math.Abs(tile.ibt() - 90) > 3 && Math.Abs(tile.ibt() - 360) > 3 && Math.Abs(tile.ibt()) > 3))
            {
                continue;
            }
            if (skipFullPage)
            {
                double visibleHeight = Math.Min(page.Z(), tile.u()) - Math.Max(0.0, tile.y());
                if ((Math.Min(page.u(), tile.C()) - Math.Max(0.0, ((Element2)tile).Z())) * visibleHeight / (page.u() * page.Z()) >= 0.75)
                {
                    continue;
                }
            }
            renderer.GetUprightItems().lkp(0u, tile.ibs(), tile.ibr(), false);
        }
    }

    /// <summary>
    /// Gathers consecutive LayoutBlocks of group into ObjectRecords added to output. A new record
    /// starts when none is open or the previous block's y() minus this block's u() exceeds maxGap:
    /// with maxGap 10 and previous y() 500, a block at u() 495 joins and one at 480 starts a new
    /// record. Any other child closes the open record, and a ColumnSet also closes it and is
    /// handled per column recursively. Closing calls EaFgZ, SetObjectData with ibr(), and passes
    /// ibr() through the rotation matrix; those steps appear in four places.
    /// </summary>
    public static void AssignBlockIndices(ElementList group, int rotation, double maxGap, ElementCollection3 output)
    {
        // The matrix starts from AffineMatrix.Z() and gets rotation through Z(rotation, 0, 0); it
        // is applied to each record's ibr() when the record closes.
        AffineMatrix matrix = AffineMatrix.Z();
        matrix.Z((double)rotation, 0.0, 0.0);
        LayoutBlock previous = null;
        ObjectRecord record = null;
        foreach (Element2 item in group.lkg())
        {
            if (item is ElementList columns && columns.lke() == GroupKind.ColumnSet)
            {
                if (record != null)
                {
                    record.EaFgZ();
                    record.SetObjectData(record.ibr());
                    ((Element2)record).Z(matrix.Z(record.ibr()));
                    record = null;
                    previous = null;
                }
                foreach (Element2 column in columns.lkg())
                {
                    AssignBlockIndices((ElementList)column, rotation, maxGap, output);
                }
                continue;
            }
            if (item is LayoutBlock block)
            {
                if (record == null || ((Element2)previous).y() - ((Element2)block).u() > maxGap)
                {
                    if (record != null)
                    {
                        record.EaFgZ();
                        record.SetObjectData(record.ibr());
                        ((Element2)record).Z(matrix.Z(record.ibr()));
                    }
                    ObjectRecord newRecord = new ObjectRecord();
                    ((Element2)newRecord).Z(rotation);
                    record = newRecord;
                    output.lkg().Add(record);
                }
                record.lkg().Add(block);
                previous = block;
            }
            else if (record != null)
            {
                record.EaFgZ();
                record.SetObjectData(record.ibr());
                ((Element2)record).Z(matrix.Z(record.ibr()));
                record = null;
                previous = null;
            }
        }
        // A record still open at the end is closed the same way.
        if (record != null)
        {
            record.EaFgZ();
            record.SetObjectData(record.ibr());
            ((Element2)record).Z(matrix.Z(record.ibr()));
        }
    }

    /// <summary>
    /// Wraps each IndexedItem of source in an ObjectRecord holding one LayoutBlock with one
    /// TextLineBox built from the item's lkg(). The record copies ibt(), ibs(), ibu() and U() from
    /// the item; the line's Z gets 0.0 and the block's y() is the negated absolute t() of the line.
    /// The block's Z, u and C are then set from its own Z() and C(), the record's box is the item's
    /// ibr() and its object data the block's ibr().
    /// </summary>
    public static void CopyShapes(ElementCollection3 source, ElementCollection3 target)
    {
        foreach (IndexedItem item in source.lkg().OfType<IndexedItem>())
        {
            ObjectRecord record = new ObjectRecord();
            ((Element2)record).Z(item.ibt());
            ((Element2)record).Z(item.ibs());
            ((Element2)record).u(item.ibu());
            record.U(((Element2)item).U());
            LayoutBlock block = new LayoutBlock(record);
            record.lkg().Add(block);
            TextLineBox line = new TextLineBox(block);
            ((ElementCollection3)block).Z((Element2)line);
            line.Z(item.lkg());
            ((ElementCollection3)line).C(true);
            line.Recalculate();
            ((ElementList)line).Z(0.0);
            block.y(-Math.Abs(((Element2)line).t()));
            block.EaFgZ();
            block.Z(((Element2)block).Z());
            block.u(((Element2)block).Z());
            block.C(((Element2)block).C());
            ((Element2)record).Z(item.ibr());
            record.SetObjectData(block.ibr());
            target.lkg().Add(record);
        }
    }

    /// <summary>
    /// Moves out of grids each grid for which items.Z over ibu() to uint.MaxValue and its ibr()
    /// returns non-null, returning those; the caller's list is changed, and i-- keeps the index on
    /// the grid that moved into slot i.
    /// </summary>
    public static List<Grid> TakeMatchingGrids(List<Grid> grids, ElementCollection3 items)
    {
        List<Grid> matching = new List<Grid>();
        for (int i = 0; i < grids.Count; i++)
        {
            if (items.Z(grids[i].ibu(), uint.MaxValue, grids[i].ibr(), true) != null)
            {
                matching.Add(grids[i]);
                grids.RemoveAt(i);
                i--;
            }
        }
        return matching;
    }

    /// <summary>
    /// Removes from grids each later grid for which an earlier kept grid's Z(ibr(), 0.0) holds and
    /// returns the removed ones; earlier grids win, and j-- keeps the scan on the grid that moved
    /// into slot j. Comparisons are pairwise, so the cost grows with the square of the count.
    /// </summary>
    public static List<Grid> RemoveDuplicateGrids(List<Grid> grids)
    {
        List<Grid> duplicates = new List<Grid>();
        for (int i = 0; i < grids.Count; i++)
        {
            for (int j = i + 1; j < grids.Count; j++)
            {
                if (((Element2)grids[i]).Z(grids[j].ibr(), 0.0))
                {
                    duplicates.Add(grids[j]);
                    grids.RemoveAt(j);
                    j--;
                }
            }
        }
        return duplicates;
    }

    /// <summary>
    /// Picks shapes that pass iqk(), have u() not above 2.5 (the negated form also admits NaN), are
    /// ipz() or b(), and have an iqa() with null klp() whose three u(out) values are not all 1.0.
    /// They are clustered with tolerance 3.5, the same distance BuildGrid uses for tracks, and
    /// BuildGrid is tried on each cluster after clusters.C(). A successful cluster's shapes go to
    /// the shape list's u, and the grids are returned in cluster order.
    /// </summary>
    public static List<Grid> FindGrids(SkiaRenderer renderer, ElementCollection3 overflow, Func<EmbeddedFont, double> fontSize)
    {
        ElementCollection3 candidates = new ElementCollection3();
        foreach (Element3 shape in renderer.GetShapeList().lkg())
        {
            if (shape.iqk() && !(shape.u() > 2.5) && (shape.ipz() || shape.b()) && shape.iqa().klp() == null && shape.iqa().u(out var red, out var green, out var blue) && (red != 1.0 || green != 1.0 || blue != 1.0))
            {
                candidates.Z((Element2)shape);
            }
        }
        ElementCollection3 clusters = ClusterElements(candidates, 3.5);
        clusters.C();
        List<Grid> grids = new List<Grid>();
        foreach (ElementCollection3 cluster in clusters.lkg())
        {
            Grid grid = BuildGrid(cluster, renderer, overflow, fontSize);
            if (grid != null)
            {
                renderer.GetShapeList().u(cluster.lkg());
                grids.Add(grid);
            }
        }
        return grids;
    }

    /// <summary>
    /// Builds a Page ElementList from group. group is split into rows by rowGap using y() bottoms,
    /// each row into columns by columnGap, and rows may be joined by MergeAdjacentColumns when
    /// mergeColumns is set. Multi-column rows become ColumnSets of Column lists filled by
    /// BuildTextLines, optionally thinned by AbsorbNarrowColumns, and flattened into the page when
    /// one column is left; other rows feed BuildTextLines directly. Lines finally become one block
    /// each or paragraph blocks, depending on singleLineBlocks.
    /// </summary>
    public static ElementList BuildHierarchy(ElementList group, double rowGap, double columnGap, bool mergeColumns, bool absorbNarrow, bool singleLineBlocks, int rotation, ElementCollection3 overflow, Func<EmbeddedFont, double> fontSize)
    {
        group.EaFgZ();
        if (SplitIntoRows(group, rowGap, true))
        {
            bool split = false;
            foreach (ElementList row in group.lkg())
            {
                split |= SplitIntoColumns(row, columnGap);
            }
            // Merging runs only when at least one row actually split into columns.
            if (mergeColumns && split)
            {
                MergeAdjacentColumns(group, columnGap);
            }
        }
        else
        {
            // Without a row split, group is wrapped in a new Vertical list holding the original as
            // its only row, so the loop below handles both cases alike; the original list is still
            // the one split into columns.
            ElementList original = group;
            group = new ElementList((ElementCollection3)null, GroupKind.Plain);
            ((ElementCollection3)group).Z(ElementKind.Vertical);
            group.lkg().Add(original);
            SplitIntoColumns(original, columnGap);
        }
        ElementList result = new ElementList((ElementCollection3)null, GroupKind.Page);
        ((Element2)result).Z(rotation);
        foreach (ElementList row in group.lkg())
        {
            if (((ElementCollection3)row).Z() == ElementKind.Horizontal)
            {
                ElementList columnSet = new ElementList((ElementCollection3)result, GroupKind.ColumnSet);
                foreach (ElementList column in row.lkg())
                {
                    ElementList target = new ElementList((ElementCollection3)columnSet, GroupKind.Column);
                    columnSet.lkg().Add(target);
                    // A column marked Vertical, as MergeAdjacentColumns marks its columns, holds
                    // sub-lists, each turned into lines separately but all appended to the same
                    // target.
                    if (((ElementCollection3)column).Z() == ElementKind.Vertical)
                    {
                        foreach (Element2 part in column.lkg())
                        {
                            BuildTextLines((ElementList)part, target, rotation, overflow, fontSize);
                        }
                    }
                    else
                    {
                        BuildTextLines(column, target, rotation, overflow, fontSize);
                    }
                    target.u(false);
                    target.EaFgZ();
                }
                if (absorbNarrow)
                {
                    AbsorbNarrowColumns(columnSet);
                }
                // A ColumnSet left with one column is dissolved: its items move straight into the
                // page and the emptied ColumnSet is not added.
                if (columnSet.lkj() == 1)
                {
                    ElementList single = columnSet.lkg()[0] as ElementList;
                    result.lkg().AddRange(single.lkg());
                    single.lkg().Clear();
                    columnSet.lkg().Clear();
                }
                else
                {
                    columnSet.EaFgZ();
                    result.lkg().Add(columnSet);
                }
            }
            else
            {
                BuildTextLines(row, result, rotation, overflow, fontSize);
            }
        }
        result.u(false);
        result.EaFgZ();
        if (singleLineBlocks)
        {
            BuildSingleLineBlocks(result);
        }
        else
        {
            BuildLayoutBlocks(result, fontSize);
        }
        result.EaFgZ();
        return result;
    }
}
