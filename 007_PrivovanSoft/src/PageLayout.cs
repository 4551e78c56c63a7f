/*
 * Turns the items a SkiaRenderer holds in its text, fill, stroke, clip, image and shape layers
 * into page layout: it rasterizes dense vector clusters and adjoining pictures, carves filled
 * rectangles and rules out of what they cover, turns thin horizontal rules into decoration flags
 * on text runs, and detects ruled tables. BuildHierarchy and BuildTable share one pipeline: items
 * are split into rows by vertical gaps and rows into columns by horizontal gaps, CollectLines
 * gathers TextRuns into TextLines, and BuildParagraphs groups lines into CumulativeSeries
 * paragraphs by spacing and alignment. FindTables clusters thin strokes with ClusterSegments, and
 * BuildTable derives row and column lanes, links cell borders, forms merged boxes and moves the
 * fill-layer text inside them into each box's frame. The class keeps no state of its own; every
 * public method edits the renderer layers or the chains it is given in place, so items removed by
 * one call are no longer seen by later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class PageLayout
{
    /// <summary>
    /// Empty colours match only empty colours. Otherwise the colour spaces must be the same object;
    /// with a colour space set, the component sequences must be exactly equal, and without one both
    /// colours must yield RGB and each channel may differ by less than 0.015. For example RGB
    /// (0.50, 0.20, 0.20) and (0.51, 0.20, 0.20) are equal, while a red difference of 0.02 makes
    /// them unequal; if either colour has no RGB form the result is false.
    /// </summary>
    public static bool AreColoursEqual(ColorValue first, ColorValue second) =>
        first.IsEmpty() ? second.IsEmpty() :
        (object)first.ColorSpace() != (object)second.ColorSpace() ? false :
        first.ColorSpace() != null ? Enumerable.SequenceEqual(first.Components(), second.Components()) :
        first.TryGetRgb(out var red1, out var green1, out var blue1) && second.TryGetRgb(out var red2, out var green2, out var blue2) &&
        Math.Abs(red1 - red2) < 0.015 && Math.Abs(green1 - green2) < 0.015 && Math.Abs(blue1 - blue2) < 0.015;

    /// <summary>
    /// Splits the segments into groups connected by Intersects within tolerance, moving every child
    /// out of segments so the input node ends empty. Each cluster is seeded with the first
    /// remaining segment and grown by comparing the remaining segments against members not yet
    /// compared, so membership is transitive: if A touches B and B touches C, all three share one
    /// cluster even when A and C are far apart.
    /// </summary>
    private static LayoutNode5 ClusterSegments(LayoutNode5 segments, double tolerance)
    {
        var clusters = new LayoutNode5();
        while (segments.GetChildCount() > 0)
        {
            // Each pass of the outer loop builds one complete cluster.
            var cluster = new LayoutNode5();
            clusters.AddChild(cluster);
            cluster.AddChild(segments[0]);
            segments.RemoveChildAt(0);
            // Members before checkedCount have already been compared with every remaining segment,
            // so each pass only tests the members added by the previous pass.
            int checkedCount = 0;
            do
            {
                int count = cluster.GetChildCount();
                // count is captured before the scan, so segments that join during this pass are
                // tested against the rest in the next pass of the do loop.
                for (var i = checkedCount; i < count; i++)
                {
                    var j = 0;
                    var current = cluster[i] as StrokedPath;
                    // segments shrinks while it is scanned, so j is a manual index rather than a
                    // for loop counter.
                    while (j < segments.GetChildCount())
                    {
                        var candidate = segments[j] as StrokedPath;
                        if (candidate.Intersects(current, tolerance))
                        {
                            cluster.AddChild(candidate);
                            // Removing at j shifts the next segment into slot j, which is why j
                            // only advances on a miss.
                            segments.RemoveChildAt(j);
                        }
                        else
                            j++;
                    }
                }
                checkedCount = count;
            }
            while (checkedCount < cluster.GetChildCount() && segments.GetChildCount() > 0);
            // Bounds are recomputed only once the cluster's membership is final.
            cluster.RecomputeBounds();
        }
        return clusters;
    }

    /// <summary>
    /// Rasterizes the StrokedPaths of a group into an RGBA bitmap at 200 pixels per 72 layout units
    /// and wraps it as a ScopedContext with the group's stamp, or returns null when the group has
    /// no paths or a zero pixel size. The group is widened by its largest line width, half on each
    /// side, so strokes running along its edges are not clipped.
    /// </summary>
    private static ScopedContext RenderShapes(LayoutNode5 group)
    {
        var paths = group.GetChildren().OfType<StrokedPath>().ToArray();
        if (paths.Length == 0)
            return null;
        double margin = paths.Max(path => path.LineWidth());
        double width = group.Width() + margin;
        double height = group.Height() + margin;
        // Example: a 72 by 36 group whose widest stroke is 2 becomes 74 by 38, so the bitmap is
        // 205 by 105 pixels after the casts truncate 205.6 and 105.6.
        double pixelWidth = width / 72 * 200;
        double pixelHeight = height / 72 * 200;
        // A zero width or height yields no picture; the scale factors below divide by these sizes.
        if (pixelWidth == 0 || pixelHeight == 0)
            return null;
        // The bitmap is unpremultiplied RGBA and starts fully transparent, so areas the paths do
        // not touch stay see-through in the resulting picture.
        using (var bitmap = new SkiaSharp.SKBitmap((int)pixelWidth, (int)pixelHeight, SkiaSharp.SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Unpremul))
        {
            using (var shaders = new ShaderCache())
            {
                using (var canvas = new SkiaSharp.SKCanvas(bitmap))
                {
                    canvas.Clear(SkiaSharp.SKColors.Transparent);
                    // The x scale maps layout units to pixels; the negative y scale flips the
                    // vertical axis because layout y values grow upward while bitmap rows grow
                    // downward, and the translation brings the group's left and top edges, each
                    // pushed out by half the margin, to the bitmap origin.
                    var transform = new Matrix2D(pixelWidth / width, 0, 0, -pixelHeight / height, 0, 0);
                    transform.Translate(-group.Left() + margin / 2, -group.Top() - margin / 2);
                    canvas.SetMatrix(PathFlattener.ToSkiaMatrix(transform));
                    // Children are put in SortByOrder order before drawing, so later paths paint
                    // over earlier ones; the foreach cast expects every child to be a StrokedPath.
                    group.SortByOrder();
                    foreach (StrokedPath path in group.GetChildren())
                    {
                        // Unstroked paths are built as closed polygons so they can be filled;
                        // stroked ones stay open.
                        using (var skiaPath = PathFlattener.ToSkiaPolygonPath(path.Points(), !path.IsStroked()))
                        {
                            if (path.IsStroked())
                            {
                                using (var paint = new SkiaSharp.SKPaint())
                                {
                                    // Only strokes get antialiasing; fills are drawn with the
                                    // paint's default setting.
                                    paint.IsAntialias = true;
                                    paint.Style = SkiaSharp.SKPaintStyle.Stroke;
                                    shaders.ApplyPaint(paint, path.Color(), path.Opacity());
                                    PathFlattener.ApplyStrokeStyle(paint, path.LineWidth(), path.LineCap(), path.LineJoin(), path.MiterLimit(), path.DashStyle(), true);
                                    canvas.DrawPath(skiaPath, paint);
                                }
                            }
                            else
                            {
                                using (var paint = new SkiaSharp.SKPaint())
                                {
                                    paint.Style = SkiaSharp.SKPaintStyle.Fill;
                                    // Even-odd filling leaves unfilled any region enclosed an even
                                    // number of times, such as the inside of a ring.
                                    skiaPath.FillType = SkiaSharp.SKPathFillType.EvenOdd;
                                    shaders.ApplyPaint(paint, path.Color(), path.Opacity());
                                    canvas.DrawPath(skiaPath, paint);
                                }
                            }
                        }
                    }
                }
            }
            // The pixel data is read once the canvas and shader cache have been disposed; the
            // chunk is flagged as having alpha, matching the transparent background.
            var picture = new ScopedContext(new ByteChunk(bitmap.Bytes, bitmap.Width, bitmap.Height, true, false, null));
            // The picture covers the group plus half the margin on every side, matching the area
            // that was rendered.
            picture.Bounds(Rectangle.Create(group.Left() - margin / 2, group.Bottom() - margin / 2, group.Width() + margin, group.Height() + margin));
            picture.Stamp(group.Stamp());
            return picture;
        }
    }

    /// <summary>
    /// Composites the ScopedContext pictures of a group into one bitmap at 200 pixels per 72 units
    /// and returns it as a picture with the group's bounds and the smallest child stamp; a
    /// zero-size group yields null. Each child is drawn by mapping the unit square onto its place
    /// relative to the group's left and top edges.
    /// </summary>
    private static ScopedContext RenderPictures(LayoutNode5 group)
    {
        // Absolute sizes keep the pixel dimensions positive even if the group's width or height is
        // reported as negative.
        double width = Math.Abs(group.Width());
        double height = Math.Abs(group.Height());
        double pixelWidth = width / 72 * 200;
        double pixelHeight = height / 72 * 200;
        if (pixelWidth == 0 || pixelHeight == 0)
            return null;
        // If any child carries alpha, the merged picture is RGBA on a transparent background;
        // otherwise it is opaque RGB cleared to white, so uncovered pixels become white.
        bool hasAlpha = group.GetChildren().Any(item => ((ScopedContext)item).Origin().HasAlpha());
        using (var bitmap = new SkiaSharp.SKBitmap((int)pixelWidth, (int)pixelHeight, hasAlpha ? SkiaSharp.SKColorType.Rgba8888 : SkiaSharp.SKColorType.Rgb888x, SkiaSharp.SKAlphaType.Unpremul))
        {
            using (var paint = new SkiaSharp.SKPaint())
            {
                using (var canvas = new SkiaSharp.SKCanvas(bitmap))
                {
                    canvas.Clear(hasAlpha ? SkiaSharp.SKColors.Transparent : SkiaSharp.SKColors.White);
                    group.SortByOrder();
                    // Unlike RenderShapes there is no y flip here; each child transform measures
                    // its vertical offset downward from the group's top instead.
                    var scale = new Matrix2D(pixelWidth / width, 0, 0, pixelHeight / height, 0, 0);
                    foreach (ScopedContext picture in group.GetChildren())
                    {
                        // Children without pixel data are skipped and leave the background
                        // showing.
                        if (picture.Origin().PixelWidth() != 0 && picture.Origin().PixelHeight() != 0)
                        {
                            using (var image = PathFlattener.ToSkiaBitmap(picture.Origin()))
                            {
                                // Example: with the group at left 100, top 500 and a 50 by 20
                                // picture at left 110, top 480, the unit square is scaled to 50 by
                                // 20 and offset by (10, 20) in layout units, which the scale turns
                                // into about 138.9 by 55.6 pixels at (27.8, 55.6).
                                var transform = new Matrix2D(picture.Width(), 0, 0, picture.Height(), picture.Left() - group.Left(), group.Top() - picture.Top()) * scale;
                                canvas.SetMatrix(PathFlattener.ToSkiaMatrix(transform));
                                // The source bitmap is drawn into the unit rectangle, which the
                                // canvas matrix stretches to the child's placement.
                                canvas.DrawBitmap(image, SkiaSharp.SKRect.Create(0, 0, 1, 1), paint);
                            }
                        }
                    }
                }
            }
            // hasAlpha is passed through so the chunk matches the pixel format chosen above.
            var result = new ScopedContext(new ByteChunk(bitmap.Bytes, bitmap.Width, bitmap.Height, hasAlpha, false, null));
            result.Bounds(group.Bounds());
            // The smallest stamp among the children becomes the merged picture's stamp.
            result.Stamp(group.GetChildren().Min(item => item.Stamp()));
            return result;
        }
    }

    /// <summary>
    /// Appends clones of source to target that tile length from start in pieces of step, each set
    /// to the given alignment, enabled flag, decoration colour and decoration width. A tail shorter
    /// than one step is folded into the last piece, so the pieces always add up to length. Example:
    /// start 10, step 3, length 10 gives pieces [10,13], [13,16] and [16,20]; length 2 with step 3
    /// gives one piece 2 wide.
    /// </summary>
    public static void AppendSplitSegments(List<LayoutItem> target, TextRun source, double start, double step, double length, Alignment3 alignment, bool enabled, ColorValue decoration, double decorationWidth)
    {
        // A non-positive step would never reduce length, so it produces no pieces at all.
        if (step <= 0)
            return;
        while (length > 0)
        {
            var segment = TextRun.CloneRun(source);
            target.Add(segment);
            segment.SetAlignment(alignment);
            segment.SetEnabled(enabled);
            segment.SetDecoration(decoration);
            segment.SetDecorationWidth(decorationWidth);
            // length is reduced before the piece's width is fixed so that the last full step can
            // take in the remainder.
            length -= step;
            // When less than a step would remain, the remainder is merged into this piece and the
            // loop ends.
            if (length < step)
            {
                step += length;
                length = 0;
            }
            // Each clone is already in target before its extent is set; only its Left and Right
            // differ from source.
            segment.Left(start);
            segment.Right(segment.Left() + step);
            start += step;
        }
    }

    /// <summary>
    /// Comparer for List.Sort ordering spans by ascending Start.
    /// </summary>
    private static int CompareByStart(AlignedSpan first, AlignedSpan second) => first.Start().CompareTo(second.Start());

    /// <summary>
    /// Negating the comparison orders spans by descending End, highest first.
    /// </summary>
    private static int CompareByEndDescending(AlignedSpan first, AlignedSpan second) => -first.End().CompareTo(second.End());

    /// <summary>
    /// Deletes a grid row and updates the boxes that reference rows. The row's scale is added to
    /// the row above so their total size is kept; removing row 0 drops its scale. Boxes use Rows()
    /// as their first row and Span() as their row count: a box covering the row loses one row and
    /// is discarded at zero, and a box starting below it moves up one. Example: a box at row 2 with
    /// span 3 covers rows 2 to 4, so removing row 3 leaves span 2 and removing row 1 moves it to
    /// row 1.
    /// </summary>
    private static void RemoveRow(Grid2 grid, List<BoxLayout> boxes, int row)
    {
        if (row > 0)
        {
            var previous = grid.Rows()[row - 1];
            previous.SetScale(previous.GetScale() + grid.Rows()[row].GetScale());
        }
        grid.Rows().RemoveAt(row);
        int index = 0;
        // index only advances when no box is removed, because RemoveAt shifts the next box into
        // the same slot.
        while (index < boxes.Count)
        {
            var box = boxes[index];
            if (box.Rows() <= row && box.Rows() + box.Span() - 1 >= row)
            {
                box.Span(box.Span() - 1);
                if (box.Span() <= 0)
                {
                    boxes.RemoveAt(index);
                    continue;
                }
            }
            else if (box.Rows() > row)
            {
                box.Rows(box.Rows() - 1);
            }
            index++;
        }
    }

    /// <summary>
    /// Deletes a grid column and updates the boxes, mirroring RemoveRow. Column widths are stored
    /// per cell, so the removed column's scale, read from row 0, is added to the cell on its left
    /// in every row. Boxes use Columns() as their first column and Order() as their column count;
    /// covering boxes shrink and are dropped at zero, and boxes to the right shift left by one.
    /// </summary>
    private static void RemoveColumn(Grid2 grid, List<BoxLayout> boxes, int column)
    {
        if (column > 0)
        {
            var scale = grid[0, column].GetScale();
            for (var row = 0; row < grid.Rows().Count; row++)
            {
                var cell = grid[row, column - 1];
                cell.SetScale(cell.GetScale() + scale);
            }
        }
        // Each row's cell list loses the column only after the widths have been merged, since
        // grid[row, column] must still be valid above.
        foreach (var gridRow in grid.Rows())
            gridRow.GetItems().RemoveAt(column);
        int index = 0;
        while (index < boxes.Count)
        {
            var box = boxes[index];
            if (box.Columns() <= column && box.Columns() + box.Order() - 1 >= column)
            {
                box.Order(box.Order() - 1);
                if (box.Order() <= 0)
                {
                    boxes.RemoveAt(index);
                    continue;
                }
            }
            else if (box.Columns() > column)
            {
                box.Columns(box.Columns() - 1);
            }
            index++;
        }
    }

    /// <summary>
    /// In BuildTable a cell's Right holds the edge shared with the cell above, Bottom the edge with
    /// the cell below, Left the edge with its left neighbour and Top the edge with its right
    /// neighbour. Lays one shared Border on the boundary between row and row + 1, as the upper
    /// cell's Bottom and the lower cell's Right, walking left from column. It stops when an upper
    /// cell already has a Bottom, and continues while either cell just linked lacks a Left edge, so
    /// the border runs until a vertical edge exists in both rows.
    /// </summary>
    private static void LinkRowBordersLeft(Grid2 grid, int row, int column)
    {
        // One Border object is used for the whole walk, so all cells along it refer to the same
        // edge object.
        var border = new Border();
        ObjectPlacement upper, lower;
        do
        {
            upper = grid[row, column];
            lower = grid[row + 1, column];
            // An existing Bottom means this boundary is already drawn from here on, so the walk
            // ends without touching this pair.
            if (upper.GetBottom() != null)
                return;
            lower.SetRight(border);
            upper.SetBottom(border);
            column--;
        }
        while (upper.GetLeft() == null || lower.GetLeft() == null);
    }

    /// <summary>
    /// Same as LinkRowBordersLeft but walking right from column, continuing while either cell just
    /// linked lacks a Top edge, the edge toward its right neighbour.
    /// </summary>
    private static void LinkRowBordersRight(Grid2 grid, int row, int column)
    {
        var border = new Border();
        ObjectPlacement upper, lower;
        do
        {
            upper = grid[row, column];
            lower = grid[row + 1, column];
            if (upper.GetBottom() != null)
                return;
            lower.SetRight(border);
            upper.SetBottom(border);
            column++;
        }
        while (upper.GetTop() == null || lower.GetTop() == null);
    }

    /// <summary>
    /// Lays one shared Border on the boundary between column and column + 1, as the left cell's Top
    /// and the right cell's Left, walking up from row. It stops when a left cell already has a Top
    /// and continues while either cell just linked lacks a Right edge, the edge toward the row
    /// above.
    /// </summary>
    private static void LinkColumnBordersUp(Grid2 grid, int row, int column)
    {
        var border = new Border();
        ObjectPlacement left, right;
        do
        {
            left = grid[row, column];
            right = grid[row, column + 1];
            if (left.GetTop() != null)
                return;
            right.SetLeft(border);
            left.SetTop(border);
            row--;
        }
        while (left.GetRight() == null || right.GetRight() == null);
    }

    /// <summary>
    /// Same as LinkColumnBordersUp but walking down from row, continuing while either cell just
    /// linked lacks a Bottom edge.
    /// </summary>
    private static void LinkColumnBordersDown(Grid2 grid, int row, int column)
    {
        var border = new Border();
        ObjectPlacement left, right;
        do
        {
            left = grid[row, column];
            right = grid[row, column + 1];
            if (left.GetTop() != null)
                return;
            right.SetLeft(border);
            left.SetTop(border);
            row++;
        }
        while (left.GetBottom() == null || right.GetBottom() == null);
    }

    /// <summary>
    /// Only acts on a vertical chain whose children are row chains. The forward pass takes each row
    /// split into columns (Horizontal) and, when IsCompatibleWith accepts the row below at the
    /// given gap and distance, pours both rows' content into the upper row and re-splits it into
    /// columns; the backward pass does the same with a Horizontal row and the row above it. Returns
    /// true if any two rows were merged.
    /// </summary>
    private static bool MergeCompatibleColumns(SegmentChain chain, double gap)
    {
        if (((LayoutNode5)chain).GetOrientation() != Orientation2.Vertical)
            return false;
        bool merged = false;
        int index = 0;
        // The bound is re-read on every pass because merges remove children.
        while (index < chain.GetChildCount() - 1)
        {
            var current = chain.GetChildren()[index] as SegmentChain;
            if (((LayoutNode5)current).GetOrientation() == Orientation2.Horizontal)
            {
                var next = chain.GetChildren()[index + 1] as SegmentChain;
                // distance is the upper row's bottom minus the lower row's top, positive when
                // there is space between them.
                double distance = current.Bottom() - next.Top();
                if (current.IsCompatibleWith(next, gap, distance))
                {
                    // Parts that were themselves split into rows (Vertical) are flattened to their
                    // items so the re-split works on their content; other parts are kept whole.
                    var items = new List<LayoutItem>();
                    foreach (SegmentChain part in current.GetChildren())
                    {
                        if (((LayoutNode5)part).GetOrientation() == Orientation2.Vertical)
                            items.AddRange(part.GetChildren());
                        else
                            items.Add(part);
                    }
                    // A following row that was never split (Orientation2.None) is added as one
                    // item rather than flattened.
                    if (((LayoutNode5)next).GetOrientation() == Orientation2.None)
                    {
                        items.Add(next);
                    }
                    else
                    {
                        foreach (SegmentChain part in next.GetChildren())
                        {
                            if (((LayoutNode5)part).GetOrientation() == Orientation2.Vertical)
                                items.AddRange(part.GetChildren());
                            else
                                items.Add(part);
                        }
                    }
                    current.SetChildren(items);
                    // SplitIntoColumns regroups the combined items by horizontal gaps, and every
                    // part it returns is then marked Vertical.
                    SplitIntoColumns(current, gap);
                    foreach (LayoutItem item in current.GetChildren())
                    {
                        ((LayoutNode5)(SegmentChain)item).SetOrientation(Orientation2.Vertical);
                    }
                    chain.RemoveChildAt(index + 1);
                    merged = true;
                    // index is not advanced, so the merged row is tested again against the row
                    // that now follows it.
                    continue;
                }
            }
            index++;
        }
        // The backward pass pairs each Horizontal row with the row above it and merges upward.
        for (index = chain.GetChildCount() - 1; index > 0; index--)
        {
            var current = chain.GetChildren()[index] as SegmentChain;
            if (((LayoutNode5)current).GetOrientation() != Orientation2.Horizontal)
                continue;
            var previous = chain.GetChildren()[index - 1] as SegmentChain;
            double distance = previous.Bottom() - current.Top();
            if (!current.IsCompatibleWith(previous, gap, distance))
                continue;
            var items = new List<LayoutItem>();
            foreach (SegmentChain part in current.GetChildren())
            {
                if (((LayoutNode5)part).GetOrientation() == Orientation2.Vertical)
                    items.AddRange(part.GetChildren());
                else
                    items.Add(part);
            }
            if (((LayoutNode5)previous).GetOrientation() == Orientation2.None)
            {
                items.Add(previous);
            }
            else
            {
                foreach (SegmentChain part in previous.GetChildren())
                {
                    if (((LayoutNode5)part).GetOrientation() == Orientation2.Vertical)
                        items.AddRange(part.GetChildren());
                    else
                        items.Add(part);
                }
            }
            current.SetChildren(items);
            SplitIntoColumns(current, gap);
            foreach (LayoutItem item in current.GetChildren())
            {
                ((LayoutNode5)(SegmentChain)item).SetOrientation(Orientation2.Vertical);
            }
            // Removing the row at index - 1 shifts the merged row into that slot, and the loop's
            // decrement visits it next, so it can absorb further rows above.
            chain.RemoveChildAt(index - 1);
            merged = true;
        }
        return merged;
    }

    /// <summary>
    /// Folds a column of a column group into a neighbour when it holds exactly one TextLine, or
    /// only TextLines whose BreakCount is at most 6, and the neighbour has the same span by
    /// IsSameSpan. The lines of both are merged row by row into TextLines, the result replaces both
    /// columns in one slot, and the loop stops once only one column is left.
    /// </summary>
    private static void MergeNarrowColumns(SegmentChain chain)
    {
        int index = 0;
        while (index < chain.GetChildCount() && chain.GetChildCount() > 1)
        {
            var column = chain.GetChildren()[index] as SegmentChain;
            bool singleLine = true;
            bool shortLines = true;
            int lineCount = 0;
            // singleLine turns false at the second TextLine and shortLines is the AND of all line
            // checks, so the scan can stop as soon as both have failed.
            foreach (LayoutItem item in column.GetChildren())
            {
                if (item is TextLine line)
                {
                    shortLines &= line.BreakCount() <= 6;
                    lineCount++;
                    singleLine = lineCount == 1;
                }
                if (!(singleLine | shortLines))
                    break;
            }
            // Columns holding no TextLine, or several lines of which one has more than six breaks,
            // are left alone.
            if (!(singleLine | shortLines) || lineCount == 0)
            {
                index++;
                continue;
            }
            SegmentChain target = null;
            // The first column can only merge into its right neighbour and the last only into its
            // left one.
            if (index == 0)
            {
                var next = chain.GetChildren()[index + 1] as SegmentChain;
                if (column.IsSameSpan(next))
                    target = next;
            }
            else if (index == chain.GetChildCount() - 1)
            {
                var previous = chain.GetChildren()[index - 1] as SegmentChain;
                if (column.IsSameSpan(previous))
                {
                    target = previous;
                    // index moves to the left neighbour so that the removal and replacement below
                    // act on that slot.
                    index--;
                }
            }
            else
            {
                var previous = chain.GetChildren()[index - 1] as SegmentChain;
                var next = chain.GetChildren()[index + 1] as SegmentChain;
                // In the middle the neighbour across the smaller horizontal gap is tried first and
                // the other one is the fallback. Example: a gap of 4 to the next column and 10 to
                // the previous one tries the next column first.
                if (next.Left() - column.Right() < column.Left() - previous.Right())
                {
                    if (column.IsSameSpan(next))
                    {
                        target = next;
                    }
                    else if (column.IsSameSpan(previous))
                    {
                        target = previous;
                        index--;
                    }
                }
                else if (column.IsSameSpan(previous))
                {
                    target = previous;
                    index--;
                }
                else if (column.IsSameSpan(next))
                {
                    target = next;
                }
            }
            if (target == null)
            {
                index++;
                continue;
            }
            // The item at index, either the column itself or its left neighbour, is removed; the
            // slot at index then holds the other member of the pair, which is overwritten with
            // column below.
            chain.GetChildren().RemoveAt(index);
            // combined gathers the items of both columns, and column is emptied to be reused as
            // the container of the merged result.
            var combined = new SegmentChain(null, ConfigKind.None);
            combined.GetChildren().AddRange(column.GetChildren());
            combined.GetChildren().AddRange(target.GetChildren());
            column.GetChildren().Clear();
            // With gap 0 and Offset() as lower edge, SplitIntoRows puts vertically overlapping
            // items into one row; each row starting with a TextLine is fused into a single line,
            // and any other row contributes only its first item.
            if (SplitIntoRows(combined, 0, false))
            {
                foreach (SegmentChain row in combined.GetChildren())
                {
                    if (row.GetChildren()[0] is TextLine)
                    {
                        var merged = new TextLine(column);
                        column.GetChildren().Add(merged);
                        // The foreach cast expects every item of such a row to be a TextLine;
                        // their runs move into merged and the old lines are emptied.
                        foreach (TextLine part in row.GetChildren())
                        {
                            merged.GetChildren().AddRange(part.GetChildren());
                            part.GetChildren().Clear();
                        }
                        // Runs from both columns are interleaved, so they are re-sorted by start
                        // before the bounds are recomputed.
                        merged.SortByStart(true);
                        merged.RecomputeBounds();
                    }
                    else
                    {
                        column.GetChildren().Add(row.GetChildren()[0]);
                    }
                    row.GetChildren().Clear();
                }
            }
            else
            {
                // When everything falls in one row, the children of all items are fused into a
                // single TextLine.
                var merged = new TextLine(column);
                column.GetChildren().Add(merged);
                foreach (SegmentChain row in combined.GetChildren())
                {
                    merged.GetChildren().AddRange(row.GetChildren());
                    row.GetChildren().Clear();
                }
                merged.SortByStart(true);
                merged.RecomputeBounds();
            }
            combined.GetChildren().Clear();
            column.SortByEnd(false);
            column.RecomputeBounds();
            // Writing column into slot index completes the replacement; index is not advanced, so
            // the merged column is examined again.
            chain.GetChildren()[index] = column;
        }
    }

    /// <summary>
    /// Groups the chain's children into row chains by vertical overlap and returns true only when
    /// more than one row results, in which case the children are replaced by the rows and the chain
    /// is marked Vertical. Items are visited in SortByEnd(false) order while limit tracks the
    /// lowest lower edge of the current row; an item whose top is at or above limit overlaps the
    /// row and joins it, otherwise a new row starts if the space between limit and its top is at
    /// least gap. useBottom picks Bottom() or Offset() as an item's lower edge.
    /// </summary>
    private static bool SplitIntoRows(SegmentChain chain, double gap, bool useBottom)
    {
        if (chain.GetChildCount() == 0)
            return false;
        var groups = new List<LayoutItem>();
        chain.SortByEnd(false);
        // limit starts at double.MaxValue, so the first ordinary item fails the overlap test and
        // opens the first row.
        double limit = double.MaxValue;
        SegmentChain current = null;
        for (var i = 0; i < chain.GetChildCount(); i++)
        {
            var item = chain.GetChildren()[i];
            double top = item.Top();
            double bottom = useBottom ? item.Bottom() : item.Offset();
            // Example with gap 5: items with top and lower edges 100/90, 95/85 and 80/70 put the
            // first two in one row (95 ≥ 90, limit becomes 85) and start a new row for the third,
            // since 85 - 80 = 5 reaches the gap.
            if (top >= limit)
            {
                // An overlapping item can only stretch the row downward.
                limit = Math.Min(limit, bottom);
            }
            else
            {
                // A Grid2 that is last, or whose next item starts below its bottom, gets a row of
                // its own; resetting limit to double.MaxValue makes the next item open a fresh row
                // too.
                if (item is Grid2)
                    if (i == chain.GetChildCount() - 1 || chain.GetChildren()[i + 1].Top() < item.Bottom())
                    {
                        var single = new SegmentChain(chain, ConfigKind.None);
                        ((LayoutNode5)single).AddChild(item);
                        groups.Add(single);
                        limit = double.MaxValue;
                        continue;
                    }
                // A gap below the threshold keeps the item in the current row even though it does
                // not overlap it; limit then moves to the item's lower edge.
                if (limit - top >= gap)
                {
                    current = new SegmentChain(chain, ConfigKind.None);
                    groups.Add(current);
                }
                limit = bottom;
            }
            ((LayoutNode5)current).AddChild(item);
        }
        // With a single row nothing is regrouped, though the children stay in their sorted order.
        if (groups.Count > 1)
        {
            chain.SetChildren(groups);
            foreach (LayoutItem item in chain.GetChildren())
            {
                item.RecomputeBounds();
            }
            ((LayoutNode5)chain).SetOrientation(Orientation2.Vertical);
            chain.SortByEnd(false);
            chain.RecomputeBounds();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Horizontal counterpart of SplitIntoRows: items are visited by start while limit holds the
    /// rightmost right edge of the current column; an item starting at or left of limit joins, and
    /// a new column starts when its left edge lies at least gap beyond limit. Returns true only for
    /// two or more columns, after replacing the children, marking the chain Horizontal and calling
    /// BuildBoundsTable. Example with gap 10: spans 0-50, 40-80 and 95-150 give columns 0-80 and
    /// 95-150, since 95 - 80 = 15.
    /// </summary>
    private static bool SplitIntoColumns(SegmentChain chain, double gap)
    {
        if (chain.GetChildCount() == 0)
            return false;
        var groups = new List<LayoutItem>();
        chain.SortByStart(true);
        // double.MinValue makes the first item open the first column.
        double limit = double.MinValue;
        SegmentChain current = null;
        for (var i = 0; i < chain.GetChildCount(); i++)
        {
            var item = chain.GetChildren()[i];
            if (item.Left() <= limit)
            {
                limit = Math.Max(limit, item.Right());
            }
            else
            {
                // A Grid2 that is last, or whose next item starts right of its right edge, gets a
                // column of its own, and the reset limit forces the next item into a new column.
                if (item is Grid2)
                    if (i == chain.GetChildCount() - 1 || chain.GetChildren()[i + 1].Left() > item.Right())
                    {
                        var single = new SegmentChain(chain, ConfigKind.None);
                        ((LayoutNode5)single).AddChild(item);
                        groups.Add(single);
                        limit = double.MinValue;
                        continue;
                    }
                if (item.Left() - limit >= gap)
                {
                    current = new SegmentChain(chain, ConfigKind.None);
                    groups.Add(current);
                }
                limit = item.Right();
            }
            ((LayoutNode5)current).AddChild(item);
        }
        if (groups.Count > 1)
        {
            chain.SetChildren(groups);
            foreach (LayoutItem item in chain.GetChildren())
            {
                item.RecomputeBounds();
            }
            ((LayoutNode5)chain).SetOrientation(Orientation2.Horizontal);
            chain.SortByStart(true);
            chain.RecomputeBounds();
            chain.BuildBoundsTable();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the TextLines of a chain into CumulativeSeries paragraphs in three passes. The first
    /// fills word gaps in every line and stores a spacing value for it with BottomBound; the second
    /// collects runs of consecutive lines whose spacing agrees and splits them into paragraphs by
    /// left, centred or right alignment; the third searches each paragraph's line spacing so that
    /// relaying it keeps the last line where it was. Column groups are handled by recursion, and
    /// the paragraphs are finally appended to the chain, which is re-sorted.
    /// </summary>
    private static void BuildParagraphs(SegmentChain chain, Func<FontReader, double> measureSpace)
    {
        for (var i = 0; i < chain.GetChildren().Count; i++)
        {
            var line = chain.GetChildren()[i] as TextLine;
            if (line == null)
                continue;
            // Gap runs are added before the spacing is measured, and a trailing space run can
            // widen the line.
            FillLineGaps(line, measureSpace);
            double nextTop;
            // The lower neighbour is the next item; the last line of a root chain is measured
            // against 0, and in any other chain against the chain's bottom.
            if (i < chain.GetChildren().Count - 1)
                nextTop = chain.GetChildren()[i + 1].Top();
            else if (chain.GetKind() == ConfigKind.Root)
                nextTop = 0;
            else
                nextTop = chain.Bottom();
            // The spacing is expressed in units of the largest word's line height. Example: bottom
            // 700, next top 688, largest word height 10 and line height 12 give (700 - 688 + 10) /
            // 12, about 1.83.
            line.BottomBound((line.Bottom() - nextTop + line.LargestWord().Height()) / line.LargestWord().LineHeight());
            // When SortByBottom() is below 0.85, or the line has more than one run and all of them
            // are whitespace, the ratio is replaced by the raw distance from the line's top to
            // nextTop.
            if (!(line.SortByBottom() < 0.85))
            {
                if (line.GetChildren().Count <= 1)
                    continue;
                if (!line.GetChildren().All(item => ((TextRun)item).HasWhitespaceOnly()))
                    continue;
            }
            line.BottomBound(nextTop - line.Top());
        }
        // Second pass: lines are removed from the chain as they are gathered, so index only
        // advances past items that are not lines.
        var paragraphs = new List<CumulativeSeries>();
        int index = 0;
        while (index < chain.GetChildCount())
        {
            LayoutItem item = chain.GetChildren()[index];
            // A column group's bottom is set to the top of the item after it, or to 0 when it is
            // last, and each of its columns is processed recursively.
            if (item is SegmentChain group && group.GetKind() == ConfigKind.Columns)
            {
                group.Bottom(index < chain.GetChildren().Count - 1 ? chain.GetChildren()[index + 1].Top() : 0);
                foreach (SegmentChain column in group.GetChildren())
                {
                    BuildParagraphs(column, measureSpace);
                    column.RecomputeBounds();
                }
                group.RecomputeBounds();
            }
            else if (item is TextLine first)
            {
                var lines = new List<TextLine>();
                // spacing, read from the first line, selects one of three ways of gathering the
                // following lines.
                double spacing = first.SortByBottom();
                // A line with a value above 1.5, or with only marked words, stands alone; a value
                // above 1.5 is reset to 1.
                if (spacing > 1.5 || first.HasOnlyMarkedWords())
                {
                    if (spacing > 1.5)
                    {
                        first.BottomBound(spacing = 1);
                    }
                    lines.Add(first);
                    chain.GetChildren().RemoveAt(index);
                }
                else if (spacing < 0)
                {
                    // Negative spacing: following lines join while their own value is negative and
                    // within 0.1 of the first line's; a non-line item, a line with only marked
                    // words or a line starting with a terminator ends the run.
                    lines.Add(first);
                    chain.GetChildren().RemoveAt(index);
                    TextLine candidate = null;
                    while (index < chain.GetChildCount())
                    {
                        var next = chain.GetChildren()[index] as TextLine;
                        if (next == null || next.HasOnlyMarkedWords() || next.StartsWithTerminator())
                            break;
                        if (next.SortByBottom() < 0 && Math.Abs(spacing - next.SortByBottom()) <= 0.1)
                        {
                            lines.Add(next);
                            chain.GetChildren().RemoveAt(index);
                            continue;
                        }
                        candidate = next;
                        break;
                    }
                    // The line that stopped the run is still taken if its value is positive and
                    // its height cancels the spacing to within 0.1, for example height 12 against
                    // spacing -12.05.
                    if (candidate != null && candidate.SortByBottom() > 0 && Math.Abs(candidate.Height() + spacing) <= 0.1)
                    {
                        lines.Add(candidate);
                        chain.GetChildren().RemoveAt(index);
                    }
                }
                else
                {
                    // Otherwise lines join while their values stay in a band: spacing holds the
                    // smallest value so far and maxSpacing the largest.
                    lines.Add(first);
                    chain.GetChildren().RemoveAt(index);
                    double maxSpacing = spacing;
                    while (index < chain.GetChildCount())
                    {
                        if (!(chain.GetChildren()[index] is TextLine next) || next.HasOnlyMarkedWords() || next.StartsWithTerminator())
                            break;
                        if (next.SortByBottom() < spacing)
                        {
                            // A smaller value ends the run if it is below 0.85 or more than 0.15
                            // under the largest; otherwise it lowers the band.
                            if (next.SortByBottom() < 0.85 || maxSpacing - next.SortByBottom() > 0.15)
                                break;
                            spacing = next.SortByBottom();
                        }
                        else if (next.SortByBottom() > maxSpacing)
                        {
                            // A larger value more than 0.15 above the smallest is taken as the
                            // last line, with its value set to the band's midpoint. Example:
                            // values 1.2, 1.25, then 1.5 give maxSpacing 1.25, and the 1.5 line
                            // gets (1.25 + 1.2) / 2 = 1.225.
                            if (next.SortByBottom() - spacing > 0.15)
                            {
                                next.BottomBound((maxSpacing + spacing) / 2);
                                lines.Add(next);
                                chain.GetChildren().RemoveAt(index);
                                break;
                            }
                            // A larger value within 0.15 of the smallest only widens the band.
                            maxSpacing = next.SortByBottom();
                        }
                        lines.Add(next);
                        chain.GetChildren().RemoveAt(index);
                    }
                }
                // The gathered lines are now split into paragraphs: each starts with the next
                // unused line and grows while at least one alignment hypothesis still fits.
                int position = 0;
                while (position < lines.Count)
                {
                    // Every paragraph of this group starts with the spacing left over from
                    // gathering.
                    var paragraph = new CumulativeSeries(chain);
                    paragraph.SetLineSpacing(spacing);
                    paragraphs.Add(paragraph);
                    var current = lines[position++];
                    paragraph.ClusterByDistance(current.Left());
                    paragraph.GetChildren().Add(current);
                    var leftAligned = true;
                    var centered = true;
                    var rightAligned = true;
                    // Left hypothesis: leftEdge is the shared left edge, leftMaxRight the widest
                    // right edge without trailing marks, and leftLimit the bound it must stay
                    // under.
                    double leftLimit = double.MaxValue;
                    double leftEdge = current.Left();
                    double leftMaxRight = current.Right() - current.SortByOrder();
                    // Centre hypothesis: center is the first line's midpoint and centerWidth the
                    // widest extent seen.
                    double centerLimit = double.MaxValue;
                    double centerWidth = current.Extent();
                    double center = current.Left() + centerWidth / 2;
                    // Right hypothesis: rightEdge is the first line's right edge without trailing
                    // marks, rightMinLeft the leftmost start, and rightCount the number of lines
                    // sharing that edge, counting the first.
                    double rightLimit = double.MinValue;
                    double rightMinLeft = current.Left();
                    double rightEdge = current.Right() - current.SortByOrder();
                    double trailing = current.TrailingMarkWidth();
                    var rightCount = 1;
                    for (; position < lines.Count; position++)
                    {
                        var next = lines[position];
                        // A line whose first item has no font always ends the paragraph.
                        if (next.FirstItem().HasNoFont())
                            break;
                        double nextExtent = next.Extent();
                        double nextTrailing = next.SortByOrder();
                        var stillLeft = false;
                        var stillCentered = false;
                        var stillRight = false;
                        current.Baseline(current.Width() + next.SortByHeight());
                        trailing = Math.Max(trailing, next.TrailingMarkWidth());
                        if (leftAligned)
                        {
                            stillLeft = true;
                            // The left limit uses the previous line's SortByWidth() and never
                            // grows, being taken as a minimum with the earlier limit.
                            double limit = Math.Min(leftLimit, leftEdge + current.SortByWidth());
                            // For the second line only its right edge is tested, and leftEdge then
                            // moves to that line's left edge, which allows the first line to be
                            // indented.
                            if (paragraph.GetChildCount() == 1)
                            {
                                double right = Math.Max(next.Right() - nextTrailing, leftMaxRight);
                                if (right < limit)
                                {
                                    leftEdge = next.Left();
                                    leftMaxRight = right;
                                    leftLimit = limit;
                                }
                                else
                                {
                                    stillLeft = false;
                                }
                            }
                            else if (Math.Abs(leftEdge - next.Left()) > 1.5)
                            {
                                stillLeft = false;
                            }
                            else
                            {
                                // Later lines must start within 1.5 of leftEdge, and their extent
                                // measured from leftEdge must stay below the limit.
                                double right = Math.Max(leftEdge + nextExtent, leftMaxRight);
                                if (right < limit)
                                {
                                    leftMaxRight = right;
                                    leftLimit = limit;
                                }
                                else
                                {
                                    stillLeft = false;
                                }
                            }
                        }
                        if (centered)
                        {
                            stillCentered = true;
                            // Centred lines need a midpoint within 1.5 of the first line's and an
                            // extent below the limit taken from SortByWidth().
                            if (Math.Abs(center - (next.Left() + nextExtent / 2)) > 1.5)
                            {
                                stillCentered = false;
                            }
                            else
                            {
                                double limit = Math.Min(centerLimit, current.SortByWidth());
                                if (nextExtent < limit)
                                {
                                    centerWidth = Math.Max(centerWidth, nextExtent);
                                    centerLimit = limit;
                                }
                                else
                                {
                                    stillCentered = false;
                                }
                            }
                        }
                        if (rightAligned)
                        {
                            stillRight = true;
                            // Right-aligned lines must end within 1.5 of rightEdge after trailing
                            // marks are removed, and their left edge must stay above a limit that
                            // only rises.
                            if (Math.Abs(rightEdge - (next.Right() - nextTrailing)) > 1.5)
                            {
                                stillRight = false;
                            }
                            else
                            {
                                double limit = Math.Max(rightLimit, rightEdge - current.SortByWidth());
                                double left = Math.Min(rightEdge - nextExtent, rightMinLeft);
                                if (left > limit)
                                {
                                    rightMinLeft = left;
                                    rightLimit = limit;
                                    rightCount++;
                                }
                                else
                                {
                                    stillRight = false;
                                }
                            }
                        }
                        // The paragraph ends at the first line that fits none of the three
                        // hypotheses; any hypothesis that failed for an accepted line stays off.
                        if (!(stillLeft | stillCentered | stillRight))
                        {
                            break;
                        }
                        leftAligned = stillLeft;
                        centered = stillCentered;
                        rightAligned = stillRight;
                        paragraph.GetChildren().Add(next);
                        current = next;
                    }
                    if (paragraph.GetChildCount() > 1)
                    {
                        // Justified needs the left edge throughout and either a right edge shared
                        // by more than two lines, or one that failed only after covering all but
                        // one line. Example: four left-aligned lines whose first three share the
                        // right edge give rightCount 3, which is at least 4 - 1, so the paragraph
                        // is justified although the last line is short.
                        if (leftAligned && ((rightAligned && rightCount > 2) || (!rightAligned && rightCount > 1 && rightCount >= paragraph.GetChildCount() - 1)))
                        {
                            paragraph.SetStart(leftEdge);
                            paragraph.SetEnd(leftMaxRight);
                            paragraph.SetLayout(Alignment6.Justify);
                        }
                        else if (rightAligned)
                        {
                            paragraph.SetLayout(Alignment6.Right);
                            // Right alignment starts at the leftmost line start minus the widest
                            // trailing mark width.
                            paragraph.SetStart(rightMinLeft - trailing);
                            paragraph.SetEnd(rightEdge);
                            foreach (TextLine member in paragraph.GetChildren())
                            {
                                // Each member's Baseline gets how far rightEdge minus its
                                // SortByWidth() lies beyond GetLastChild() - 3, or 0 when it does
                                // not.
                                if (paragraph.GetLastChild() - 3 < rightEdge - member.SortByWidth())
                                {
                                    member.Baseline(rightEdge - member.SortByWidth() - (paragraph.GetLastChild() - 3));
                                }
                                else
                                {
                                    member.Baseline(0);
                                }
                            }
                        }
                        else
                        {
                            // Without justification, a left-aligned paragraph of two lines stays
                            // left; longer ones are centred when the centre hypothesis held and
                            // left-aligned otherwise.
                            if (leftAligned && paragraph.GetChildCount() < 3)
                            {
                                paragraph.SetLayout(Alignment6.Left);
                                paragraph.SetStart(leftEdge);
                                paragraph.SetEnd(leftMaxRight + trailing);
                            }
                            else if (centered)
                            {
                                paragraph.SetLayout(Alignment6.Center);
                                // A centred paragraph spans the widest line around the shared
                                // midpoint, plus trailing marks on the right.
                                double half = centerWidth / 2;
                                paragraph.SetStart(center - half);
                                paragraph.ClusterByDistance(paragraph.GetLastChild());
                                paragraph.SetEnd(center + half + trailing);
                            }
                            else
                            {
                                paragraph.SetLayout(Alignment6.Left);
                                paragraph.SetStart(leftEdge);
                                paragraph.SetEnd(leftMaxRight + trailing);
                            }
                            // Each member's Baseline gets the amount by which the running line
                            // start plus its SortByWidth() falls short of SortByBottom() + 3, or
                            // 0; the running start then becomes GetLastChild().
                            double lineStart = paragraph.GetOrientation();
                            foreach (TextLine member in paragraph.GetChildren())
                            {
                                if (lineStart + member.SortByWidth() < paragraph.SortByBottom() + 3)
                                {
                                    member.Baseline(paragraph.SortByBottom() + 3 - (lineStart + member.SortByWidth()));
                                }
                                else
                                {
                                    member.Baseline(0);
                                }
                                lineStart = paragraph.GetLastChild();
                            }
                        }
                    }
                    else
                    {
                        // A one-line paragraph runs from its line's left edge to the chain's right
                        // edge.
                        paragraph.SetStart(leftEdge);
                        paragraph.SetEnd(chain.Right());
                        // If SortByWidth() exceeds 1, the paragraph's spacing and its line's value
                        // are both reset to 1.
                        if (paragraph.SortByWidth() > 1)
                        {
                            paragraph.SetLineSpacing(1);
                            (paragraph.GetFirstChild() as TextLine).BottomBound(1);
                        }
                    }
                    // A trailing fontless item in the last line is dropped before that line's
                    // Baseline is cleared.
                    if (paragraph.GetLastSeries().ParentWord().HasNoFont())
                    {
                        paragraph.GetLastSeries().RemoveChildAt(paragraph.GetLastSeries().GetChildCount() - 1);
                    }
                    paragraph.GetLastSeries().Baseline(0);
                }
                lines.Clear();
                continue;
            }
            index++;
        }
        // Third pass: each paragraph's final line spacing is fixed.
        foreach (CumulativeSeries paragraph in paragraphs)
        {
            if (paragraph.SortByWidth() > 0)
            {
                if (paragraph.GetChildCount() > 1)
                {
                    // For several lines the search range runs from the smallest to the largest
                    // line value.
                    double low = double.MaxValue;
                    double high = double.MinValue;
                    foreach (TextLine member in paragraph.GetChildren())
                    {
                        low = Math.Min(low, member.SortByBottom());
                        high = Math.Max(high, member.SortByBottom());
                    }
                    // target is the last line's top before any relayout, which the search tries to
                    // reproduce.
                    double target = paragraph.GetLastSeries().Top();
                    while (true)
                    {
                        // Once the range is narrower than 0.005, its lower end is used.
                        if (high - low < 0.005)
                        {
                            paragraph.SetLineSpacing(low);
                            paragraph.RecomputeBounds();
                            break;
                        }
                        // Bisection: the midpoint is applied and the bounds recomputed; a
                        // last-line top below target lowers the upper end and a top above it
                        // raises the lower end, both to the value SortByWidth() then reports, and
                        // an exact hit stops the search.
                        paragraph.SetLineSpacing((low + high) / 2);
                        paragraph.RecomputeBounds();
                        if (paragraph.GetLastSeries().Top() < target)
                        {
                            high = paragraph.SortByWidth();
                            continue;
                        }
                        if (paragraph.GetLastSeries().Top() > target)
                        {
                            low = paragraph.SortByWidth();
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    // A one-line paragraph takes its line's value as its spacing.
                    paragraph.SetLineSpacing(paragraph.GetFirstSeries().SortByBottom());
                    paragraph.RecomputeBounds();
                }
            }
            else
            {
                paragraph.RecomputeBounds();
            }
        }
        // The paragraphs replace the lines that were removed from the chain, which is then
        // re-sorted by SortByEnd(false).
        chain.GetChildren().AddRange(paragraphs);
        paragraphs.Clear();
        chain.SortByEnd(false);
    }

    /// <summary>
    /// Makes every TextLine of the chain its own one-line paragraph, recursing into column groups.
    /// Each paragraph's spacing is minus its line's height, and it spans exactly the line's left
    /// and right edges; the paragraphs are appended and the chain re-sorted.
    /// </summary>
    private static void BuildSingleLineParagraphs(SegmentChain chain)
    {
        var paragraphs = new List<CumulativeSeries>();
        int index = 0;
        while (index < chain.GetChildCount())
        {
            var item = chain.GetChildren()[index];
            if (item is SegmentChain group && group.GetKind() == ConfigKind.Columns)
            {
                foreach (var child in group.GetChildren())
                    BuildSingleLineParagraphs((SegmentChain)child);
            }
            else if (item is TextLine line)
            {
                var paragraph = new CumulativeSeries(chain);
                double spacing = -line.Height();
                line.BottomBound(spacing);
                paragraph.SetLineSpacing(spacing);
                paragraph.ClusterByDistance(line.Left());
                paragraph.SetStart(line.Left());
                paragraph.SetEnd(line.Right());
                paragraph.GetChildren().Add(line);
                paragraph.RecomputeBounds();
                paragraphs.Add(paragraph);
                // Removing the line at index brings the next item into that slot, so index is not
                // advanced.
                chain.GetChildren().RemoveAt(index);
                continue;
            }
            index++;
        }
        chain.GetChildren().AddRange(paragraphs);
        paragraphs.Clear();
        chain.SortByEnd(false);
    }

    /// <summary>
    /// Inserts spacer runs into the gaps between neighbouring runs of a line, and adds a trailing
    /// space run when the line's last word does not end in a separator space or dash. A space is
    /// measureSpace of the run's font times its font size; spacers come from AppendSplitSegments,
    /// undecorated and disabled.
    /// </summary>
    private static void FillLineGaps(TextLine line, Func<FontReader, double> measureSpace)
    {
        if (line.GetChildren().Count == 0)
            return;
        // Spacers go into a separate list during the scan so the indices being walked do not
        // shift; they are merged and sorted at the end.
        var spacers = new List<LayoutItem>();
        var previous = (TextRun)line.GetChildren()[0];
        for (var i = 1; i < line.GetChildren().Count; i++)
        {
            var run = (TextRun)line.GetChildren()[i];
            // Next to a whitespace-only run a gap needs more than three whole spaces; between word
            // runs three quarters of a space is enough.
            var isBlank = run.HasWhitespaceOnly() || previous.HasWhitespaceOnly();
            var gap = run.Left() - previous.Right();
            var spaceWidth = measureSpace(previous.GetPaint()) * previous.FontSize();
            // Example with space width 2.5 (0.25 times size 10): a gap of 2 between word runs
            // gives one 2-wide spacer; a gap of 9 next to a whitespace run gives none, since 9 /
            // 2.5 truncates to 3; a gap of 10.5 gives spacers 2.5, 2.5, 2.5 and 3.
            if ((!isBlank && gap >= spaceWidth * 0.75) || (int)(gap / spaceWidth) > 3)
                AppendSplitSegments(spacers, previous, previous.Right(), spaceWidth, gap, Alignment3.None, false, ColorValue.Empty, 1);
            previous = run;
        }

        var last = line.ParentWord();
        var chars = last.Token().Chars();
        // An empty token is passed to the separator and dash tests as -1.
        int lastChar = chars.Length == 0 ? -1 : chars[chars.Length - 1];
        if (!TextIterators.IsSeparatorSpace(lastChar) && !TextIterators.IsDash(lastChar))
        {
            var trailing = TextRun.CloneRun(last);
            line.GetChildren().Add(trailing);
            trailing.SetAlignment(Alignment3.None);
            trailing.SetEnabled(false);
            trailing.SetDecoration(last.GetDecoration());
            trailing.SetDecorationWidth(last.DecorationWidth());
            trailing.Left(last.Right());
            // The trailing run is one space wide and starts at the last word's right edge.
            trailing.Right(trailing.Left() + measureSpace(last.GetPaint()) * last.FontSize());
            line.RecomputeBounds();
        }
        // Spacers lie between existing runs, so a sort by start is all that is needed after adding
        // them.
        if (spacers.Count == 0) return;
        line.GetChildren().AddRange(spacers);
        line.SortByStart(true);
    }

    /// <summary>
    /// Turns the TextRuns of source into TextLines in target and sends other items to target or to
    /// blocks. Runs sharing a baseline are split into lines wherever the font size changes; lines
    /// are then placed in SortByBottom order, and a line overlapping exactly one placed line offers
    /// its runs to it, while lines overlapping several placed lines, and runs the host rejects, are
    /// set aside and, when blocks is given, turned into single-line paragraphs and blocks.
    /// </summary>
    private static void CollectLines(SegmentChain source, SegmentChain target, int rotation, LayoutNode5 blocks, Func<FontReader, double> measureSpace)
    {
        // Non-run items are pulled out first so that the baseline grouping below sees runs only.
        var others = new List<LayoutItem>();
        var index = 0;
        while (index < source.GetChildren().Count)
        {
            if (!(source.GetChildren()[index] is TextRun))
            {
                others.Add(source.GetChildren()[index]);
                source.GetChildren().RemoveAt(index);
                continue;
            }
            index++;
        }
        var bounds = source.Bounds();
        var lines = new SegmentChain();
        source.GetLastChild();
        index = 0;
        // Runs are grouped by exact equality of Baseline() between neighbours in the current
        // order, so equal baselines must already be adjacent to end up in one line.
        while (index < source.GetChildren().Count)
        {
            var sameBaseline = new SegmentChain(null, ConfigKind.None);
            var baseline = (source.GetChildren()[index] as TextRun).Baseline();
            do
            {
                sameBaseline.GetChildren().Add(source.GetChildren()[index]);
                index++;
            }
            while (index < source.GetChildren().Count && (source.GetChildren()[index] as TextRun).Baseline() == baseline);
            // Within a baseline group runs are sorted left to right, and a new TextLine starts
            // whenever the font size differs from the previous run's. Example: sizes 10, 10, 8, 10
            // give three lines.
            sameBaseline.SortByStart(true);
            TextRun previous = null;
            TextLine line = null;
            foreach (TextRun run in sameBaseline.GetChildren())
            {
                if (line == null || run.FontSize() != previous.FontSize())
                {
                    line = new TextLine(null);
                    lines.GetChildren().Add(line);
                    ((SegmentChain)line).ClusterByDistance(run.Baseline());
                }
                previous = run;
                line.GetChildren().Add(previous);
            }
        }
        foreach (TextLine line in lines.GetChildren())
        {
            line.RecomputeBounds();
        }

        // overlapping collects lines that cannot be attached to a single placed line, with their
        // parent cleared.
        var overlapping = new SegmentChain();
        var placed = new List<TextLine>();
        lines.SortByBottom();
        var accepted = new List<LayoutItem>();
        var rejected = new List<LayoutItem>();
        foreach (TextLine line in lines.GetChildren())
        {
            var ambiguous = false;
            TextLine host = null;
            foreach (TextLine other in placed)
            {
                // This interval test on GetOrientation() and GetLastChild() decides whether a line
                // overlaps an already placed line; a second hit makes the line ambiguous.
                if (line.GetOrientation() > other.GetLastChild() && line.GetLastChild() < other.GetOrientation())
                {
                    if (host != null)
                    {
                        ambiguous = true;
                        break;
                    }
                    host = other;
                }
            }
            if (ambiguous)
            {
                ((LayoutNode5)line).SetParent(null);
                ((LayoutNode5)overlapping).AddChild(line);
                continue;
            }
            // A line overlapping no placed line becomes a placed line itself.
            if (host == null)
            {
                placed.Add(line);
                continue;
            }
            // Runs for which host.AddChild returns true are appended to the host's children; the
            // others form a new remainder line that joins overlapping.
            foreach (TextRun run in line.GetChildren())
            {
                if (host.AddChild(run))
                {
                    accepted.Add(run);
                }
                else
                {
                    rejected.Add(run);
                }
            }
            if (accepted.Count > 0)
            {
                host.GetChildren().AddRange(accepted);
                host.RecomputeBounds();
            }
            if (rejected.Count > 0)
            {
                var remainder = new TextLine(null);
                remainder.GetChildren().AddRange(rejected);
                remainder.RecomputeBounds();
                ((LayoutNode5)overlapping).AddChild(remainder);
            }
            // accepted and rejected are reused for every line, so they are emptied after each.
            accepted.Clear();
            rejected.Clear();
        }
        foreach (TextLine line in placed)
        {
            line.SortByStart(true);
            target.GetChildren().Add(line);
        }
        // Without blocks, overlapping lines are added neither to target nor anywhere else.
        if (overlapping.GetChildCount() > 0 && blocks != null)
        {
            foreach (TextLine line in overlapping.GetChildren())
            {
                line.SortByStart(true);
                FillLineGaps(line, measureSpace);
            }
            BuildSingleLineParagraphs(overlapping);
            // A gap of double.MinValue makes every paragraph start its own block in
            // GroupStripsIntoBlocks.
            GroupStripsIntoBlocks(overlapping, rotation, double.MinValue, blocks);
        }
        foreach (LayoutItem item in others)
        {
            // Each non-run item is tested with a band as wide as source's bounds at the item's
            // vertical position; if no target content falls in that band the item joins target,
            // otherwise it goes to blocks when one is given.
            var area = Rectangle.Create(bounds.X(), item.Bottom(), bounds.Width(), item.Height());
            if (target.CollectOverlappingFiltered(null, area, true, true) == 0)
            {
                ((LayoutNode5)target).AddChild(item);
                continue;
            }
            blocks?.AddChild(item);
        }
    }

    /// <summary>
    /// Builds a Grid2 from a cluster of thin strokes, or returns null when the strokes give fewer
    /// than two cells, no fill-layer item lies inside, or some such item fits no cell. Stroke spans
    /// are gathered into row and column lanes, every cell gets a style and four edge slots,
    /// redundant edges are dropped and broken ones extended, cells are merged into BoxLayout boxes,
    /// empty rows and columns are removed, and the fill-layer items inside each box are moved out
    /// of the renderer and laid out in the box's frame with CollectLines and BuildParagraphs.
    /// </summary>
    private static Grid2 BuildTable(LayoutNode5 cluster, SkiaRenderer renderer, LayoutNode5 blocks, Func<FontReader, double> measureSpace)
    {
        var horizontal = new List<AlignedSpan>();
        var vertical = new List<AlignedSpan>();
        foreach (LayoutItem item in cluster.GetChildren())
        {
            // The foreach cast expects each cluster child to be a StrokedPath.
            foreach (AlignedSpan span in ((StrokedPath)item).Spans())
            {
                if (span.Kind() == Orientation2.Horizontal)
                {
                    horizontal.Add(span);
                    // A span at least 3.5 long also adds spans of the other direction at its Low
                    // and High ends, so the ends of a horizontal rule can open column lanes and
                    // the ends of a vertical rule row lanes.
                    if (span.Span() >= 3.5)
                    {
                        vertical.Add(new AlignedSpan(span.Low(), Orientation2.Vertical));
                        vertical.Add(new AlignedSpan(span.High(), Orientation2.Vertical));
                    }
                    continue;
                }

                vertical.Add(span);
                if (span.Span() >= 3.5)
                {
                    horizontal.Add(new AlignedSpan(span.Low(), Orientation2.Horizontal));
                    horizontal.Add(new AlignedSpan(span.High(), Orientation2.Horizontal));
                }
            }
        }

        // Without spans in both directions there is no grid.
        if (horizontal.Count == 0 || vertical.Count == 0)
        {
            return null;
        }
        var rows = new List<ChartLane>();
        // Rows are built from the highest End downward: a span opens a new lane when its End is at
        // or below rowLimit, which sits 3.5 below the lane's first End and can drop further to the
        // lane's start minus its thickness as segments are added. Example, ignoring that
        // thickness: Ends 500, 498 and 490 put the first two in one lane (498 > 496.5) and open a
        // new lane for 490.
        horizontal.Sort(CompareByEndDescending);
        ChartLane row = null;
        var rowLimit = double.MaxValue;
        foreach (var span in horizontal)
        {
            if (span.End() <= rowLimit)
            {
                rowLimit = span.End() - 3.5;
                row = new ChartLane(span.End(), Orientation2.Horizontal);
                rows.Add(row);
            }
            // Spans without a Source can open a lane but add no segment to it.
            if (span.Source() == null)
            {
                continue;
            }

            row.AddSegment(span);
            rowLimit = Math.Min(rowLimit, row.GetStart() - row.GetEnd());
        }
        var columns = new List<ChartLane>();
        // Columns are built from the lowest Start rightward: a span at or beyond columnLimit opens
        // a lane, spans less than 3.5 past the lane's first Start join it, the lane's start is
        // re-centred at that first Start plus half of GetEnd(), and the limit grows to cover the
        // lane's extent.
        vertical.Sort(CompareByStart);
        ChartLane column = null;
        var columnLimit = double.MinValue;
        double columnStart = 0;
        foreach (var span in vertical)
        {
            if (span.Start() >= columnLimit)
            {
                columnLimit = span.Start() + 3.5;
                columnStart = span.Start();
                column = new ChartLane(span.Anchor(), Orientation2.Vertical);
                columns.Add(column);
            }
            if (span.Source() == null)
            {
                continue;
            }

            column.AddSegment(span);
            column.SetStart(columnStart + column.GetEnd() / 2);
            columnLimit = Math.Max(columnLimit, columnStart + column.GetEnd());
        }
        horizontal.Clear();
        vertical.Clear();
        // N lanes bound N - 1 rows or columns of cells.
        var rowCount = rows.Count - 1;
        var columnCount = columns.Count - 1;
        // A grid needs at least one row and one column, and a single cell is rejected.
        if (rowCount < 1 || columnCount < 1 || (rowCount == 1 && columnCount == 1))
        {
            return null;
        }
        var grid = new Grid2(rowCount, columnCount);
        var hits = new List<StrokedPath>();
        for (var r = 0; r < rowCount; r++)
        {
            var gridRow = grid.Rows()[r];
            var upper = rows[r];
            var lower = rows[r + 1];
            // Row heights come from the distance between neighbouring row lanes, and cell widths
            // from the distance between column lanes.
            gridRow.SetScale(upper.GetStart() - lower.GetStart());
            for (var c = 0; c < columnCount; c++)
            {
                var cell = gridRow.GetItems()[c];
                var leftEdge = columns[c];
                var rightEdge = columns[c + 1];
                cell.SetScale(rightEdge.GetStart() - leftEdge.GetStart());
                // hits is updated by ToggleOverlaps for each cell and only cleared after the whole
                // row; the hit with the highest stamp decides the cell.
                leftEdge.ToggleOverlaps(hits, lower.GetStart(), upper.GetStart() - upper.GetEnd());
                StrokedPath topMost = null;
                foreach (var hit in hits)
                {
                    if (topMost == null || topMost.Stamp() < hit.Stamp())
                    {
                        topMost = hit;
                    }
                }
                // A rectangular top hit supplies the cell's colour and, through Opacity(), its
                // width value; any hit supplies the cell's order.
                if (topMost != null)
                {
                    if (topMost.IsRectangle())
                    {
                        cell.SetStyle(topMost.Color());
                        cell.SetWidth(topMost.Opacity());
                    }
                    cell.SetOrder(topMost.Stamp());
                }
                else
                {
                    // Without a hit, the colour comes from the best segment on the upper lane
                    // between the two column lanes, then from the left column lane, and finally
                    // defaults to an empty colour with width 1.
                    var segment = upper.FindBestSegment(leftEdge.GetStart(), rightEdge.GetStart(), lower.GetStart(), upper.GetStart() - upper.GetEnd());
                    if (segment == null)
                    {
                        segment = leftEdge.FindBestSegment(lower.GetStart(), upper.GetStart() - upper.GetEnd(), leftEdge.GetStart(), rightEdge.GetStart());
                    }
                    if (segment != null)
                    {
                        cell.SetStyle(segment.Source().Color());
                        cell.SetWidth(segment.Source().Opacity());
                    }
                    else
                    {
                        cell.SetStyle(ColorValue.Empty);
                        cell.SetWidth(1);
                    }
                }
                // Left is shared with the previous cell's Top, and Right with the Bottom of the
                // cell above, so neighbours refer to the same edge object. Outer edges are
                // searched on their lanes and get a new Border when nothing matches, so the
                // outline is always closed; inner edges without a matching segment stay null.
                if (c > 0)
                {
                    cell.SetLeft(gridRow.GetItems()[c - 1].GetTop());
                }
                else
                {
                    cell.SetLeft(leftEdge.FindMatchingSegment(lower.GetStart(), upper.GetStart() - upper.GetEnd(), cell.GetStyle(), cell.GetWidth()));
                    if (cell.GetLeft() == null)
                    {
                        cell.SetLeft(new Border());
                    }
                }
                cell.SetTop(rightEdge.FindMatchingSegment(lower.GetStart(), upper.GetStart() - upper.GetEnd(), cell.GetStyle(), cell.GetWidth()));
                if (c == columnCount - 1 && cell.GetTop() == null)
                {
                    cell.SetTop(new Border());
                }
                if (r > 0)
                {
                    cell.SetRight(grid[r - 1, c].GetBottom());
                }
                else
                {
                    // Horizontal edges are searched between the centres of the two column lanes,
                    // each inset by half of that lane's GetEnd().
                    cell.SetRight(upper.FindMatchingSegment(leftEdge.GetStart() + leftEdge.GetEnd() / 2, rightEdge.GetStart() - rightEdge.GetEnd() / 2, cell.GetStyle(), cell.GetWidth()));
                    if (cell.GetRight() == null)
                    {
                        cell.SetRight(new Border());
                    }
                }
                cell.SetBottom(lower.FindMatchingSegment(leftEdge.GetStart() + leftEdge.GetEnd() / 2, rightEdge.GetStart() - rightEdge.GetEnd() / 2, cell.GetStyle(), cell.GetWidth()));
                if (r == rowCount - 1 && cell.GetBottom() == null)
                {
                    cell.SetBottom(new Border());
                }
            }
            hits.Clear();
        }
        // An inner vertical edge is removed between two cells of the same style and width whose
        // shared edge has that same colour and width, so such cells merge into one box below; the
        // next loop does the same for horizontal edges.
        for (var r = 0; r < rowCount; r++)
        {
            for (var c = 1; c < columnCount; c++)
            {
                var left = grid[r, c - 1];
                var right = grid[r, c];
                if (left.GetStyle() == right.GetStyle() && left.GetWidth() == right.GetWidth() && left.GetTop() != null && right.GetLeft() != null && left.GetStyle() == left.GetTop().Color() && left.GetWidth() == left.GetTop().Width() && left.GetTop().Color() == right.GetLeft().Color() && left.GetTop().Width() == right.GetLeft().Width())
                {
                    left.SetTop(null);
                    right.SetLeft(null);
                }
            }
        }
        for (var c = 0; c < columnCount; c++)
        {
            for (var r = 1; r < rowCount; r++)
            {
                var upper = grid[r - 1, c];
                var lower = grid[r, c];
                if (upper.GetStyle() == lower.GetStyle() && upper.GetWidth() == lower.GetWidth() && upper.GetBottom() != null && lower.GetRight() != null && upper.GetStyle() == upper.GetBottom().Color() && upper.GetWidth() == upper.GetBottom().Width() && upper.GetBottom().Color() == lower.GetRight().Color() && upper.GetBottom().Width() == lower.GetRight().Width())
                {
                    upper.SetBottom(null);
                    lower.SetRight(null);
                }
            }
        }
        // The next passes extend vertical edges so that junctions stay consistent. Along row 0 and
        // the last row, where the vertical edge between columns c and c + 1 is missing but the
        // outer horizontal edges on its two sides differ in presence or identity, a vertical
        // border is laid inward from that outer row.
        for (var c = 0; c < columnCount - 1; c++)
        {
            var current = grid[0, c];
            var next = grid[0, c + 1];
            if (current.GetTop() == null)
            {
                if ((current.GetRight() != null) ^ (next.GetRight() != null) || (current.GetRight() != null && !current.GetRight().Equals(next.GetRight())))
                {
                    LinkColumnBordersDown(grid, 0, c);
                }
            }
            current = grid[rowCount - 1, c];
            next = grid[rowCount - 1, c + 1];
            if (current.GetTop() == null)
            {
                if ((current.GetBottom() != null) ^ (next.GetBottom() != null) || (current.GetBottom() != null && !current.GetBottom().Equals(next.GetBottom())))
                {
                    LinkColumnBordersUp(grid, rowCount - 1, c);
                }
            }
        }
        // At each interior junction below cell (r, c), when the vertical edges above and below are
        // both missing and exactly one horizontal edge meets the junction, vertical borders are
        // laid up from row r and down from row r + 1; when both horizontal edges exist but are
        // different objects, only the downward one is laid.
        for (var r = 0; r < rowCount - 1; r++)
        {
            for (var c = 0; c < columnCount - 1; c++)
            {
                var current = grid[r, c];
                var diagonal = grid[r + 1, c + 1];
                if (current.GetTop() == null && diagonal.GetLeft() == null)
                {
                    if ((current.GetBottom() != null) ^ (diagonal.GetRight() != null))
                    {
                        LinkColumnBordersUp(grid, r, c);
                        LinkColumnBordersDown(grid, r + 1, c);
                    }
                    else if (current.GetBottom() != null && !current.GetBottom().Equals(diagonal.GetRight()))
                    {
                        LinkColumnBordersDown(grid, r + 1, c);
                    }
                }
            }
        }
        // Row counterpart along column 0 and the last column: a missing horizontal edge whose
        // neighbouring outer vertical edges differ in presence or identity gets a horizontal
        // border laid inward from that outer column.
        for (var r = 0; r < rowCount - 1; r++)
        {
            var current = grid[r, 0];
            var below = grid[r + 1, 0];
            if (current.GetBottom() == null)
            {
                if ((current.GetLeft() == null) ^ (below.GetLeft() == null) || (current.GetLeft() != null && !current.GetLeft().Equals(below.GetLeft())))
                {
                    LinkRowBordersRight(grid, r, 0);
                }
            }
            current = grid[r, columnCount - 1];
            below = grid[r + 1, columnCount - 1];
            if (current.GetBottom() == null)
            {
                if ((current.GetTop() == null) ^ (below.GetTop() == null) || (current.GetTop() != null && !current.GetTop().Equals(below.GetTop())))
                {
                    LinkRowBordersLeft(grid, r, columnCount - 1);
                }
            }
        }
        // At interior junctions with both horizontal halves missing, a vertical edge whose
        // IsImplicit() is false pulls horizontal borders through the junction: on both sides when
        // the opposite vertical edge is missing, and on one side when it is implicit or a
        // different object.
        for (var r = 0; r < rowCount - 1; r++)
        {
            for (var c = 0; c < columnCount - 1; c++)
            {
                var current = grid[r, c];
                var diagonal = grid[r + 1, c + 1];
                if (current.GetBottom() == null && diagonal.GetRight() == null)
                {
                    if (diagonal.GetLeft() != null && !diagonal.GetLeft().IsImplicit())
                    {
                        if (current.GetTop() == null)
                        {
                            LinkRowBordersLeft(grid, r, c);
                            LinkRowBordersRight(grid, r, c + 1);
                        }
                        else if (current.GetTop().IsImplicit() || !current.GetTop().Equals(diagonal.GetLeft()))
                        {
                            LinkRowBordersRight(grid, r, c + 1);
                        }
                    }
                    else if (current.GetTop() != null && !current.GetTop().IsImplicit())
                    {
                        if (diagonal.GetLeft() == null)
                        {
                            LinkRowBordersLeft(grid, r, c);
                            LinkRowBordersRight(grid, r, c + 1);
                        }
                        else if (diagonal.GetLeft().IsImplicit() || !diagonal.GetLeft().Equals(current.GetTop()))
                        {
                            LinkRowBordersLeft(grid, r, c);
                        }
                    }
                }
            }
        }
        // Last pass: where exactly one vertical half exists at a junction, a non-implicit
        // horizontal edge on one side with none on the other is carried across.
        for (var r = 0; r < rowCount - 1; r++)
        {
            for (var c = 0; c < columnCount - 1; c++)
            {
                var current = grid[r, c];
                var diagonal = grid[r + 1, c + 1];
                if ((current.GetTop() == null) ^ (diagonal.GetLeft() == null))
                {
                    if (current.GetBottom() != null && !current.GetBottom().IsImplicit() && diagonal.GetRight() == null)
                    {
                        LinkRowBordersRight(grid, r, c + 1);
                    }
                    else if (diagonal.GetRight() != null && !diagonal.GetRight().IsImplicit() && current.GetBottom() == null)
                    {
                        LinkRowBordersLeft(grid, r, c);
                    }
                }
            }
        }
        // A cell whose Right edge, toward the row above, is null continues the box of the cell
        // above; otherwise it opens a new box that runs right while the Top edge, toward the next
        // column, is null. Row 0 and the last column always keep these edges, so r - 1 and the
        // lookahead of c stay in range.
        var boxes = new List<BoxLayout>();
        for (var r = 0; r < rowCount; ++r)
        {
            for (var c = 0; c < columnCount;)
            {
                if (grid[r, c].GetRight() == null)
                {
                    // The continued box covers Order() cells in this row; its bottom moves to the
                    // next lane and Span() grows by one, its left and right-side spacings are
                    // cleared if this row's edges differ, and its bottom spacing is replaced by
                    // this row's when present and kept only if every covered cell shares that
                    // border.
                    var merged = grid[r - 1, c].GetTransform();
                    for (var k = c; k < c + merged.Order(); k++)
                    {
                        grid[r, k].SetTransform(merged);
                    }
                    merged.Bottom(rows[r + 1].GetStart());
                    merged.Span(merged.Span() + 1);
                    if (merged.LeftSpacing() != null && !merged.LeftSpacing().Equals(grid[r, c].GetLeft()))
                    {
                        merged.LeftSpacing(null);
                    }
                    if (merged.TopSpacing() != null && !merged.TopSpacing().Equals(grid[r, c + merged.Order() - 1].GetTop()))
                    {
                        merged.TopSpacing(null);
                    }
                    if (grid[r, c].GetBottom() != null)
                    {
                        merged.Bottom(rows[r + 1].GetStart());
                        merged.BottomSpacing(grid[r, c].GetBottom());
                        if (merged.BottomSpacing() != null)
                        {
                            for (var k = c; k < c + merged.Order(); k++)
                            {
                                if (!merged.BottomSpacing().Equals(grid[r, k].GetBottom()))
                                {
                                    merged.BottomSpacing(null);
                                    break;
                                }
                            }
                        }
                    }
                    // The loop jumps past all cells the box covers in this row.
                    c += merged.Order();
                    continue;
                }

                // A new box starts at lanes (r, c) and copies the cell's style, width, order and
                // edges.
                var box = new BoxLayout();
                box.Frame(new SegmentChain());
                boxes.Add(box);
                box.Rows(r);
                box.Columns(c);
                grid[r, c].SetTransform(box);
                box.Style(grid[r, c].GetStyle());
                box.Scale(grid[r, c].GetWidth());
                box.Stamp(grid[r, c].GetOrder());
                box.LeftSpacing(grid[r, c].GetLeft());
                box.RightSpacing(grid[r, c].GetRight());
                box.BottomSpacing(grid[r, c].GetBottom());
                box.Left(columns[c].GetStart());
                box.Top(rows[r].GetStart());
                box.Bottom(rows[r + 1].GetStart());
                // c++ in the condition tests cell c and then moves on, so inside the loop c is the
                // cell being added; Order() grows by one per added cell, and right and bottom
                // spacings survive only if all added cells share them. Afterwards c is one past
                // the box's last cell, which is also the index of its right column lane.
                while (grid[r, c++].GetTop() == null)
                {
                    grid[r, c].SetTransform(box);
                    if (box.RightSpacing() != null && !box.RightSpacing().Equals(grid[r, c].GetRight()))
                    {
                        box.RightSpacing(null);
                    }
                    if (box.BottomSpacing() != null && !box.BottomSpacing().Equals(grid[r, c].GetBottom()))
                    {
                        box.BottomSpacing(null);
                    }
                    box.Order(box.Order() + 1);
                }
                box.TopSpacing(grid[r, c - 1].GetTop());
                box.Right(columns[c].GetStart());
            }
        }
        // The grid's bottom is the last row lane's start minus its thickness.
        grid.Left(columns[0].GetStart());
        grid.Right(columns[columns.Count - 1].GetStart());
        grid.Top(rows[0].GetStart());
        var lastRow = rows[rows.Count - 1];
        grid.Bottom(lastRow.GetStart() - lastRow.GetEnd());
        rows.Clear();
        columns.Clear();
        // Columns and then rows in which no cell IsAttached are removed, starting at index 1 so
        // the first column and row are always kept; after a removal the same index is tested
        // again.
        for (var c = 1; c < grid.ColumnCount();)
        {
            var empty = true;
            for (var k = 0; k < grid.Rows().Count && empty; k++)
            {
                empty = !grid[k, c].IsAttached();
            }
            if (empty)
            {
                RemoveColumn(grid, boxes, c);
                continue;
            }
            c++;
        }
        for (var r = 1; r < grid.Rows().Count;)
        {
            var empty = true;
            for (var k = 0; k < grid.ColumnCount() && empty; k++)
            {
                empty = !grid[r, k].IsAttached();
            }
            if (empty)
            {
                RemoveRow(grid, boxes, r);
                continue;
            }
            r++;
        }
        if (grid.Rows().Count < 1 || grid.ColumnCount() < 1 || (grid.Rows().Count == 1 && grid.ColumnCount() == 1))
        {
            return null;
        }
        var fillItems = new SegmentChain();
        var leftItems = new SegmentChain();
        var rightItems = new SegmentChain();
        // Fill-layer items inside the grid are the table's content; a grid with none is not
        // treated as a table.
        renderer.GetFillLayer().CollectOverlapping(fillItems.GetChildren(), grid.Bounds());
        if (fillItems.IsEmpty())
        {
            return null;
        }
        // Each box claims overlapping items from pending into its frame, using the ratios 0.1 and
        // 0.5; claimed items leave pending, so an item goes to the first box that claims it, and
        // any item left unclaimed rejects the whole table.
        var pending = new LayoutNode5();
        pending.AddChildren(fillItems);
        foreach (var box in boxes)
        {
            if (pending.CollectOverlappingWithRatios(box.Frame().GetChildren(), box.Bounds(), true, true, 0.1, 0.5) > 0)
            {
                box.Rotation(0);
                box.Frame().Bounds(box.Bounds());
                pending.RemoveItems(box.Frame().GetChildren());
            }
        }
        if (pending.GetChildCount() > 0)
        {
            return null;
        }
        // The stroke layer is searched with the grid mapped into its own frame: x becomes the
        // grid's bottom, y the fill layer's width minus the grid's left, and width and height
        // swap, with the new height negated. Boxes still empty that find items there get rotation
        // 90.
        var area = Rectangle.Create(grid.Bottom(), renderer.GetFillLayer().Width() - grid.Left(), grid.Top() - grid.Bottom(), grid.Left() - grid.Right());
        var strokeItems = new SegmentChain();
        if (renderer.GetStrokeLayer().CollectOverlapping(strokeItems.GetChildren(), area) > 0)
        {
            foreach (var box in boxes)
            {
                if (!box.Frame().IsEmpty())
                    continue;
                area = Rectangle.Create(box.Bottom(), renderer.GetFillLayer().Width() - box.Left(), box.Top() - box.Bottom(), box.Left() - box.Right());
                if (strokeItems.CollectOverlapping(box.Frame().GetChildren(), area) <= 0)
                    continue;
                box.Rotation(90);
                box.Frame().Bounds(area);
                leftItems.AddChildren(box.Frame());
            }
        }
        // The clip layer uses a second mapping, with x as the fill layer's height minus the grid's
        // top and y as the grid's right; boxes still empty that find items there get rotation 270.
        var clipArea = Rectangle.Create(renderer.GetFillLayer().Height() - grid.Top(), grid.Right(), grid.Top() - grid.Bottom(), grid.Left() - grid.Right());
        var clipItems = new SegmentChain();
        if (renderer.GetClipLayer().CollectOverlapping(clipItems.GetChildren(), clipArea) > 0)
        {
            foreach (var box in boxes)
            {
                if (!box.Frame().IsEmpty())
                    continue;
                clipArea = Rectangle.Create(renderer.GetFillLayer().Height() - box.Top(), box.Right(), box.Top() - box.Bottom(), box.Left() - box.Right());
                if (clipItems.CollectOverlapping(box.Frame().GetChildren(), clipArea) <= 0)
                    continue;
                box.Rotation(270);
                box.Frame().Bounds(clipArea);
                rightItems.AddChildren(box.Frame());
            }
        }
        // The table's stamp is the largest of the cluster's stamp and the claimed items' stamps.
        fillItems.UpdateExtents();
        leftItems.UpdateExtents();
        rightItems.UpdateExtents();
        grid.Stamp(Math.Max(cluster.Stamp(), Math.Max(fillItems.Stamp(), Math.Max(leftItems.Stamp(), rightItems.Stamp()))));
        // Claimed items are removed from their layers only now, after the table has been accepted.
        renderer.GetFillLayer().RemoveItems(fillItems.GetChildren());
        renderer.GetStrokeLayer().RemoveItems(leftItems.GetChildren());
        renderer.GetClipLayer().RemoveItems(rightItems.GetChildren());
        foreach (var box in boxes)
        {
            if (box.Frame().IsEmpty())
            {
                continue;
            }
            // A box's claimed items move into a fresh chain so CollectLines can rebuild the
            // frame's children as lines using the box's rotation.
            var content = new SegmentChain();
            content.SetChildren(box.Frame().GetChildren());
            box.Frame().SetChildren(new List<LayoutItem>());
            CollectLines(content, box.Frame(), box.Rotation(), blocks, measureSpace);
            box.Frame().SortByEnd(false);
            BuildParagraphs(box.Frame(), measureSpace);
        }
        return grid;
    }

    /// <summary>
    /// Takes the thin horizontal rules (line width under 3) out of the text layer and turns those
    /// running through or under text with a matching decoration colour into decoration on the fill
    /// layer's text runs. A rule is used when it covers at least half of some real run, or, unless
    /// coveredOnly is set, when it lies within 5 units before or after a run with nothing else in
    /// between; used rules are dropped and the rest return to the text layer. Spacer runs carrying
    /// the decoration fill the gaps the rule spans.
    /// </summary>
    public static void AssignCaptions(SkiaRenderer renderer, bool coveredOnly, double defaultSpace)
    {
        var lines = new LayoutNode5();
        // The foreach cast expects every text-layer child to be a StrokedPath.
        foreach (StrokedPath path in renderer.GetTextLayer().GetChildren())
        {
            if (path.IsHorizontalLine() && path.LineWidth() < 3)
            {
                lines.GetChildren().Add(path);
            }
        }
        if (lines.GetChildCount() == 0)
            return;
        renderer.GetTextLayer().RemoveItems(lines.GetChildren());
        lines.SortByEnd(false);
        var spacers = new List<LayoutItem>();
        var consumed = new List<LayoutItem>();
        foreach (StrokedPath line in lines.GetChildren())
        {
            spacers.Clear();
            var covered = new LayoutNode5();
            TextRun precedingRun = null;
            TextRun followingRun = null;
            foreach (var run in renderer.GetFillLayer().GetChildren().OfType<TextRun>())
            {
                // A run qualifies when the rule's y lies above the run's bottom and not above its
                // ascent, and the run's decoration colour equals the rule's colour by
                // AreColoursEqual.
                if (run.Ascent() >= line.Top() && run.Bottom() < line.Top() && AreColoursEqual(run.GetDecoration(), line.Color()))
                {
                    // Covered means the rule spans at least half of the run's width. Example: a
                    // run from 100 to 120 and a rule from 110 to 200 overlap by 10 of 20, so the
                    // run is covered.
                    if (run.Left() < line.Right() && run.Right() > line.Left() && (Math.Min(run.Right(), line.Right()) - Math.Max(run.Left(), line.Left())) / run.Width() >= 0.5)
                    {
                        covered.GetChildren().Add(run);
                        continue;
                    }
                    // Otherwise the nearest run ending less than 5 units before the rule and the
                    // nearest starting less than 5 units after it are kept as neighbours.
                    if (run.Right() < line.Left() && line.Left() - run.Right() < 5 && (precedingRun == null || run.Right() > precedingRun.Right()))
                    {
                        precedingRun = run;
                        continue;
                    }
                    if (run.Left() > line.Right() && run.Left() - line.Right() < 5 && (followingRun == null || run.Left() < followingRun.Left()))
                    {
                        followingRun = run;
                    }
                }
            }
            var decorated = false;
            // Covered runs count only if at least one has real text with a font.
            if (covered.GetChildren().Count != 0 && covered.GetChildren().Cast<TextRun>().Any(run => !run.HasWhitespaceOnly() && !run.HasNoFont()))
            {
                // A rule that intersects other text-layer items is left as it is.
                if (line.IntersectsAny(renderer.GetTextLayer().GetChildren(), 0))
                {
                    continue;
                }
                covered.RecomputeBounds();
                // The number of fill-layer items in the band from the rule's left edge over the
                // covered runs' height must equal the number of covered runs, so no other item may
                // lie there.
                var count = renderer.GetFillLayer().CollectOverlappingWithRatios(null, Rectangle.Create(line.Left(), covered.Top(), line.Width(), -covered.Height()), false, true, 1, 0.5);
                if (count != covered.GetChildren().Count)
                {
                    continue;
                }
                decorated = true;
                covered.SortByStart(true);
                // Covered runs are processed left to right.
                for (var i = 0; i < covered.GetChildren().Count; i++)
                {
                    var run = covered.GetChildren()[i] as TextRun;
                    var ascent = run.Ascent() - run.Baseline();
                    // A rule below the baseline plus a quarter of the ascent sets
                    // Alignment3.Single, or Double when the run already had an alignment; a higher
                    // rule sets Enabled instead. Example: baseline 100 and ascent 110 give a
                    // threshold of 102.5, so a rule at 101 sets the alignment and one at 104 sets
                    // Enabled.
                    if (line.Top() < run.Baseline() + ascent / 4)
                    {
                        if (run.GetAlignment() != Alignment3.None)
                        {
                            run.SetAlignment(Alignment3.Double);
                        }
                        else
                        {
                            run.SetAlignment(Alignment3.Single);
                        }
                    }
                    else
                    {
                        run.SetEnabled(true);
                    }
                    if (i >= covered.GetChildren().Count - 1)
                        continue;
                    var gap = ((TextRun)covered.GetChildren()[i + 1]).Left() - run.Right();
                    // The width of a space comes from the advance of character 32 in the run's
                    // font, or defaultSpace when the font reports none, times the font size.
                    double advance = run.GetPaint().GetAdvance(32) ?? defaultSpace;
                    var spaceWidth = advance * run.FontSize();
                    // Gaps between covered runs of at least three quarters of a space get spacers
                    // carrying the run's flags and the rule's colour and opacity.
                    if (gap >= spaceWidth * 0.75)
                    {
                        AppendSplitSegments(spacers, run, run.Right(), spaceWidth, gap, run.GetAlignment(), run.GetEnabled(), line.Color(), line.Opacity());
                    }
                }
                // The neighbours become the covered runs at either end: precedingRun is the last
                // covered run, so the rule's part to its right is filled, and followingRun the
                // first, so the part to its left is filled.
                followingRun = covered.GetChildren()[0] as TextRun;
                precedingRun = covered.GetChildren()[covered.GetChildren().Count - 1] as TextRun;
                consumed.Add(line);
            }
            else if (coveredOnly)
            {
                continue;
            }
            // Handles the part of the rule from the end of precedingRun to the rule's right end.
            if (precedingRun != null)
            {
                double start = Math.Max(line.Left(), precedingRun.Right());
                var width = line.Right() - start;
                double advance = precedingRun.GetPaint().GetAdvance(32) ?? defaultSpace;
                var spaceWidth = advance * precedingRun.FontSize();
                var alignment = Alignment3.None;
                var strikeout = false;
                var ascent = precedingRun.Ascent() - precedingRun.Baseline();
                // The same threshold as above decides between alignment and the strike flag.
                if (line.Top() < precedingRun.Baseline() + ascent / 4)
                {
                    alignment = Alignment3.Single;
                }
                else
                {
                    strikeout = true;
                }
                // For a rule already used as decoration, the extra part is filled whenever it is
                // wide enough.
                if (decorated)
                {
                    if (width >= spaceWidth * 0.75)
                    {
                        AppendSplitSegments(spacers, precedingRun, start, spaceWidth, width, alignment, strikeout, line.Color(), line.Opacity());
                    }
                }
                else
                {
                    // A rule that only touches a neighbour must be low in the run, at least three
                    // quarters of a space wide, clear of text-layer items and over empty fill
                    // space; it is then consumed and followingRun is cleared so the same rule is
                    // not used on both sides.
                    if (line.IntersectsAny(renderer.GetTextLayer().GetChildren(), 0))
                    {
                        continue;
                    }
                    var area = Rectangle.Create(start, precedingRun.Top(), width, -precedingRun.Height());
                    if (alignment != Alignment3.Single || !(width >= spaceWidth * 0.75) || renderer.GetFillLayer().CollectOverlapping(null, area) != 0)
                    {
                        continue;
                    }
                    AppendSplitSegments(spacers, precedingRun, start, spaceWidth, width, alignment, false, line.Color(), line.Opacity());
                    consumed.Add(line);
                    followingRun = null;
                }
            }
            if (followingRun != null)
            {
                // Handles the part of the rule from its left end up to followingRun's start, or up
                // to the rule's right end if that comes first.
                var start = line.Left();
                var width = Math.Min(line.Right(), followingRun.Left()) - start;
                double advance = followingRun.GetPaint().GetAdvance(32) ?? defaultSpace;
                var spaceWidth = advance * followingRun.FontSize();
                var alignment = Alignment3.None;
                var strikeout = false;
                var ascent = followingRun.Ascent() - followingRun.Baseline();
                if (line.Top() < followingRun.Baseline() + ascent / 4)
                {
                    alignment = Alignment3.Single;
                }
                else
                {
                    strikeout = true;
                }
                if (decorated)
                {
                    if (width >= spaceWidth * 0.75)
                    {
                        AppendSplitSegments(spacers, followingRun, start, spaceWidth, width, alignment, strikeout, line.Color(), line.Opacity());
                    }
                }
                else
                {
                    if (line.IntersectsAny(renderer.GetTextLayer().GetChildren(), 0))
                    {
                        continue;
                    }

                    var area = Rectangle.Create(start, followingRun.Top(), width, -followingRun.Height());
                    if (alignment != Alignment3.Single || !(width >= spaceWidth * 0.75) || renderer.GetFillLayer().CollectOverlapping(null, area) != 0)
                    {
                        continue;
                    }
                    AppendSplitSegments(spacers, followingRun, start, spaceWidth, width, alignment, false, line.Color(), line.Opacity());
                    consumed.Add(line);
                }
            }
            // This rule's spacers join the fill layer before the next rule is examined, so later
            // rules see them among the runs.
            renderer.GetFillLayer().GetChildren().AddRange(spacers);
        }
        // Only unused rules go back to the text layer.
        lines.RemoveItems(consumed);
        renderer.GetTextLayer().AddChildren(lines);
    }

    /// <summary>
    /// For each column group directly inside the chain, stretches the first column's left edge to
    /// the chain's left and the last column's right edge to the chain's right, widens every other
    /// column by 0.05 on the right, and gives all columns the group's top and bottom. Groups nested
    /// inside columns are not visited.
    /// </summary>
    public static void PropagateGroupBounds(SegmentChain chain)
    {
        foreach (LayoutItem item in chain.GetChildren())
        {
            if (!(item is SegmentChain group) || group.GetKind() != ConfigKind.Columns)
                continue;
            for (var j = 0; j < group.GetChildren().Count; j++)
            {
                var column = group[j] as SegmentChain;
                if (j == 0)
                {
                    column.Left(chain.Left());
                }
                if (j == group.GetChildren().Count - 1)
                {
                    column.Right(chain.Right());
                }
                else
                {
                    column.Right(column.Right() + 0.05);
                }
                column.Top(group.Top());
                column.Bottom(group.Bottom());
            }
        }
    }

    /// <summary>
    /// Finds the last filled, unstroked rectangle in the text layer with a colour that covers the
    /// page to within 2 units in both directions after clipping it to the page. Items from the
    /// start of the text layer up to the first one with a larger stamp than that rectangle are
    /// removed, the rectangle included, and its colour is returned unless it matches white; opacity
    /// is 1 when nothing is found.
    /// </summary>
    public static ColorValue FindBackgroundColour(SkiaRenderer renderer, Size2D2 pageSize, out double opacity)
    {
        var background = renderer.GetTextLayer().GetChildren().Cast<StrokedPath>().LastOrDefault(path =>
        {
            // Example: on a 612 by 792 page a rectangle from -5 to 615 wide clips to 612, which
            // passes the 610 threshold.
            if (!path.IsStroked() && path.IsRectangle() && !path.Color().IsEmpty() && Math.Min(pageSize.Width(), path.Right()) - Math.Max(0, path.Left()) >= pageSize.Width() - 2.0)
            {
                return Math.Min(pageSize.Height(), path.Top()) - Math.Max(0, path.Bottom()) >= pageSize.Height() - 2.0;
            }
            return false;
        });
        opacity = 1;
        if (background == null)
        {
            return ColorValue.Empty;
        }
        int count = 0;
        // Counting stops at the first item with a larger stamp, so only a leading stretch of the
        // list is removed.
        while (count < renderer.GetTextLayer().GetChildCount() && renderer.GetTextLayer()[count].Stamp() <= background.Stamp())
        {
            count++;
        }
        renderer.GetTextLayer().GetChildren().RemoveRange(0, count);
        opacity = background.Opacity();
        // White, within AreColoursEqual's tolerance, counts as no background and yields Empty,
        // though opacity is still taken from the rectangle.
        if (!AreColoursEqual(background.Color(), PresetVectors.White))
        {
            return background.Color();
        }
        return ColorValue.Empty;
    }

    /// <summary>
    /// For each opaque filled rectangle in the text layer, in list order, removes what it hides in
    /// the fill, stroke and clip layers and cuts earlier rectangles that it crosses completely in
    /// one direction into the pieces left visible; horizontal and vertical rules trim earlier rules
    /// lying within their thickness on the same line. Pieces are inserted where the original was,
    /// and index is adjusted so the loop still continues after the current shape.
    /// </summary>
    public static void CarveOverlappingRegions(SkiaRenderer renderer)
    {
        // GetChildCount() is re-read each pass because pieces are inserted and removed.
        for (var index = 0; index < renderer.GetTextLayer().GetChildCount(); index++)
        {
            var shape = renderer.GetTextLayer()[index] as StrokedPath;
            // An opacity of at least 0.95 counts as opaque.
            if (!shape.IsStroked() && shape.IsRectangle() && shape.Opacity() >= 0.95)
            {
                // RemoveIntersecting gets 0 and the shape's stamp on the fill layer with the
                // shape's bounds, and on the stroke and clip layers with the same mapped
                // rectangles BuildTable uses for them.
                renderer.GetFillLayer().RemoveIntersecting(0u, shape.Stamp(), shape.Bounds(), false);
                var area = Rectangle.Create(shape.Bottom(), renderer.GetFillLayer().Width() - shape.Left(), shape.Top() - shape.Bottom(), shape.Left() - shape.Right());
                renderer.GetStrokeLayer().RemoveIntersecting(0u, shape.Stamp(), area, false);
                area = Rectangle.Create(renderer.GetFillLayer().Height() - shape.Top(), shape.Right(), shape.Top() - shape.Bottom(), shape.Left() - shape.Right());
                renderer.GetClipLayer().RemoveIntersecting(0u, shape.Stamp(), area, false);
                var other = 0;
                while (other < index)
                {
                    var below = renderer.GetTextLayer()[other] as StrokedPath;
                    if (below.IsRectangle() && below.Overlaps(shape.Bounds(), 0))
                    {
                        // A shape spanning the earlier rectangle's full width leaves up to two
                        // pieces, below and above it, each kept only if taller than 1. Example: a
                        // rectangle from 100 to 200 in y under a shape from 140 to 160 becomes 100
                        // to 140 and 160 to 200.
                        if (shape.Left() <= below.Left() && shape.Right() >= below.Right())
                        {
                            var added = 0;
                            renderer.GetTextLayer().RemoveChildAt(other);
                            if (shape.Bottom() - below.Bottom() > 1)
                            {
                                var piece = StrokedPath.CreateFromRect(Rectangle.Create(below.Left(), shape.Bottom(), below.Width(), below.Bottom() - shape.Bottom()));
                                piece.CopyStyleFrom(below);
                                renderer.GetTextLayer().InsertChild(piece, other);
                                added++;
                            }
                            if (below.Top() - shape.Top() > 1)
                            {
                                var piece = StrokedPath.CreateFromRect(Rectangle.Create(below.Left(), below.Top(), below.Width(), shape.Top() - below.Top()));
                                piece.CopyStyleFrom(below);
                                renderer.GetTextLayer().InsertChild(piece, other);
                                added++;
                            }
                            // The inserted pieces are skipped so they are not tested again; the
                            // original's removal moved the shape one slot down and each insertion
                            // moved it one up, hence index += added - 1.
                            other += added;
                            index += added - 1;
                            continue;
                        }
                        // A shape spanning the full height splits the rectangle into left and
                        // right pieces, each wider than 1.
                        if (shape.Bottom() <= below.Bottom() && shape.Top() >= below.Top())
                        {
                            var added = 0;
                            renderer.GetTextLayer().RemoveChildAt(other);
                            if (shape.Left() - below.Left() > 1)
                            {
                                var piece = StrokedPath.CreateFromRect(Rectangle.Create(below.Left(), below.Top(), shape.Left() - below.Left(), -below.Height()));
                                piece.CopyStyleFrom(below);
                                renderer.GetTextLayer().InsertChild(piece, other);
                                added++;
                            }
                            if (below.Right() - shape.Right() > 1)
                            {
                                var piece = StrokedPath.CreateFromRect(Rectangle.Create(shape.Right(), below.Top(), below.Right() - shape.Right(), -below.Height()));
                                piece.CopyStyleFrom(below);
                                renderer.GetTextLayer().InsertChild(piece, other);
                                added++;
                            }
                            other += added;
                            index += added - 1;
                            continue;
                        }
                    }
                    other++;
                }
            }
            else if (shape.IsHorizontalLine())
            {
                double halfWidth = shape.LineWidth() / 2;
                var other = 0;
                while (other < index)
                {
                    var line = renderer.GetTextLayer()[other] as StrokedPath;
                    double otherHalfWidth = line.LineWidth() / 2;
                    // An earlier horizontal rule is trimmed when it overlaps the shape
                    // horizontally and its thickness band lies within the shape's, with 0.02 of
                    // slack. Example: a rule from 0 to 100 under a shape from 30 to 60 becomes 0
                    // to 30 and 60 to 100; a rule wholly inside is removed.
                    if (line.IsHorizontalLine() && shape.Left() < line.Right() && shape.Right() > line.Left() &&
                        line.Top() + otherHalfWidth <= shape.Top() + halfWidth + 0.02 && line.Top() - otherHalfWidth >= shape.Top() - halfWidth - 0.02)
                    {
                        var added = 0;
                        renderer.GetTextLayer().RemoveChildAt(other);
                        if (line.Left() < shape.Left())
                        {
                            var piece = StrokedPath.CreateLine(new PageSize(line.Left(), line.Top()), new PageSize(shape.Left(), line.Top()));
                            piece.CopyStyleFrom(line);
                            renderer.GetTextLayer().InsertChild(piece, other);
                            added++;
                        }
                        if (line.Right() > shape.Right())
                        {
                            var piece = StrokedPath.CreateLine(new PageSize(shape.Right(), line.Top()), new PageSize(line.Right(), line.Top()));
                            piece.CopyStyleFrom(line);
                            renderer.GetTextLayer().InsertChild(piece, other);
                            added++;
                        }
                        other += added;
                        // When no piece is added, other stays put and index drops by one, matching
                        // the single removal.
                        index += added - 1;
                    }
                    else
                    {
                        other++;
                    }
                }
            }
            else if (shape.IsVerticalLine())
            {
                double halfWidth = shape.LineWidth() / 2;
                var other = 0;
                while (other < index)
                {
                    var line = renderer.GetTextLayer()[other] as StrokedPath;
                    double otherHalfWidth = line.LineWidth() / 2;
                    // Vertical rules are trimmed the same way along y, keeping the parts above and
                    // below the shape.
                    if (line.IsVerticalLine() && shape.Top() > line.Bottom() && shape.Bottom() < line.Top() &&
                        line.Left() + otherHalfWidth <= shape.Left() + halfWidth + 0.02 && line.Left() - otherHalfWidth >= shape.Left() - halfWidth - 0.02)
                    {
                        var added = 0;
                        renderer.GetTextLayer().RemoveChildAt(other);
                        if (line.Top() > shape.Top())
                        {
                            var piece = StrokedPath.CreateLine(new PageSize(line.Left(), shape.Top()), new PageSize(line.Left(), line.Top()));
                            piece.CopyStyleFrom(line);
                            renderer.GetTextLayer().InsertChild(piece, other);
                            added++;
                        }
                        if (line.Bottom() < shape.Bottom())
                        {
                            var piece = StrokedPath.CreateLine(new PageSize(line.Left(), line.Bottom()), new PageSize(line.Left(), shape.Bottom()));
                            piece.CopyStyleFrom(line);
                            renderer.GetTextLayer().InsertChild(piece, other);
                            added++;
                        }
                        other += added;
                        index += added - 1;
                    }
                    else
                    {
                        other++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges images that tile the page into single pictures. The first pass groups images by a
    /// shared left edge, splits each group into bands of similar width and chains images stacked
    /// edge to edge within 1.5 units; the second pass does the same across rows by bottom edge,
    /// height and left-to-right adjacency. A chain of two or more images is merged with
    /// RenderPictures only if no item in another layer, with a stamp in the chain's range,
    /// intersects it, and the loop repeats while the second pass still merges something.
    /// </summary>
    public static void GroupPictureBands(SkiaRenderer renderer)
    {
        var pictures = new LayoutNode5();
        var sources = new LayoutNode5();
        bool changed;
        do
        {
            renderer.GetImageLayer().SortByStart(true);
            var index = 0;
            while (index < renderer.GetImageLayer().GetChildCount())
            {
                // A rotated image closes the current group, taking itself as its last member.
                var start = index;
                do
                {
                    if ((renderer.GetImageLayer()[index] as ScopedContext).Rotation() != 0)
                    {
                        index++;
                        break;
                    }
                    index++;
                }
                while (index < renderer.GetImageLayer().GetChildCount() && renderer.GetImageLayer()[index].Left() - renderer.GetImageLayer()[start].Left() < 1.5);
                // Groups of fewer than two images are skipped; index has already moved past them.
                if (index - start < 2)
                {
                    continue;
                }
                var column = new LayoutNode5();
                column.AddChildRange(renderer.GetImageLayer(), start, index - start);
                // Within a left-edge group images are sorted by width, and a band takes
                // consecutive images less than 1.0 wider than the band's first.
                column.SortByWidth();
                var position = 0;
                while (position < column.GetChildCount())
                {
                    var bandStart = position;
                    for (; position < column.GetChildCount() && column[position].Width() - column[bandStart].Width() < 1.0; position++)
                    {
                    }
                    // position always advances by at least one, so a band of one image is simply
                    // skipped.
                    if (position - bandStart < 2)
                    {
                        continue;
                    }
                    var band = new LayoutNode5();
                    band.AddChildRange(column, bandStart, position - bandStart);
                    band.SortByEnd(true);
                    var run = new LayoutNode5();
                    // Each round starts a chain at the first remaining image and adds later images
                    // whose bottom lies within 1.5 of the chain's current top edge, stopping at
                    // the first one whose bottom is 1.5 or more above it. Example: an image
                    // spanning 0 to 100 followed by one whose bottom is 101 chain, and the edge
                    // moves to the second image's top.
                    while (band.GetChildCount() > 0)
                    {
                        run.AddChild(band[0]);
                        var edge = band[0].Top();
                        for (var k = 1; k < band.GetChildCount() && band[k].Bottom() < edge + 1.5; k++)
                        {
                            if (band[k].Bottom() > edge - 1.5)
                            {
                                run.AddChild(band[k]);
                                edge = band[k].Top();
                            }
                        }
                        if (run.GetChildCount() > 1)
                        {
                            run.RecomputeBounds();
                            var first = run.GetChildren().Min(item => item.Stamp());
                            var last = run.GetChildren().Max(item => item.Stamp());
                            // The merge only goes ahead when nothing in the text, fill, stroke,
                            // clip or shape layers with a stamp between the chain's first and last
                            // intersects it, using the same mapped rectangles as BuildTable for
                            // the stroke and clip layers.
                            if (renderer.GetTextLayer().FindIntersecting(first, last, run.Bounds(), true) == null &&
                                renderer.GetFillLayer().FindIntersecting(first, last, run.Bounds(), true) == null &&
                                renderer.GetStrokeLayer().FindIntersecting(first, last, Rectangle.Create(run.Bottom(), renderer.GetFillLayer().Width() - run.Left(), run.Top() - run.Bottom(), run.Left() - run.Right()), true) == null &&
                                renderer.GetClipLayer().FindIntersecting(first, last, Rectangle.Create(renderer.GetFillLayer().Height() - run.Top(), run.Right(), run.Top() - run.Bottom(), run.Left() - run.Right()), true) == null &&
                                renderer.GetShapeLayer().FindIntersecting(first, last, run.Bounds(), true) == null)
                            {
                                var picture = RenderPictures(run);
                                if (picture != null)
                                {
                                    pictures.AddChild(picture);
                                    sources.AddChildren(run);
                                }
                            }
                        }
                        // The chained images leave the band, which always shrinks because its
                        // first image is in the chain.
                        band.RemoveItems(run.GetChildren());
                        run.ClearChildren();
                    }
                }
            }
            // Sources are swapped for their pictures only after the whole pass, so the scan above
            // works on an unchanged layer.
            renderer.GetImageLayer().RemoveItems(sources.GetChildren());
            renderer.GetImageLayer().AddChildren(pictures);
            sources.ClearChildren();
            pictures.ClearChildren();
            // Only merges in the second pass set changed, so the loop repeats while row-wise
            // merges still occur.
            changed = false;
            // Second pass: groups by bottom edge within 1.5, bands of height within 1.0, and
            // chains of images whose left edge lies within 1.5 of the chain's right edge.
            renderer.GetImageLayer().SortByEnd(true);
            index = 0;
            while (index < renderer.GetImageLayer().GetChildCount())
            {
                var start = index;
                do
                {
                    if ((renderer.GetImageLayer()[index] as ScopedContext).Rotation() != 0)
                    {
                        index++;
                        break;
                    }
                    index++;
                }
                while (index < renderer.GetImageLayer().GetChildCount() && renderer.GetImageLayer()[index].Bottom() - renderer.GetImageLayer()[start].Bottom() < 1.5);
                if (index - start < 2)
                {
                    continue;
                }
                var row = new LayoutNode5();
                row.AddChildRange(renderer.GetImageLayer(), start, index - start);
                row.SortByHeight();
                var position = 0;
                while (position < row.GetChildCount())
                {
                    var bandStart = position;
                    for (; position < row.GetChildCount() && row[position].Height() - row[bandStart].Height() < 1.0; position++)
                    {
                    }
                    if (position - bandStart < 2)
                    {
                        continue;
                    }
                    var band = new LayoutNode5();
                    band.AddChildRange(row, bandStart, position - bandStart);
                    band.SortByStart(true);
                    var run = new LayoutNode5();
                    while (band.GetChildCount() > 0)
                    {
                        run.AddChild(band[0]);
                        var edge = band[0].Right();
                        for (var k = 1; k < band.GetChildCount() && band[k].Left() < edge + 1.5; k++)
                        {
                            if (band[k].Left() > edge - 1.5)
                            {
                                run.AddChild(band[k]);
                                edge = band[k].Right();
                            }
                        }
                        if (run.GetChildCount() > 1)
                        {
                            run.RecomputeBounds();
                            var first = run.GetChildren().Min(item => item.Stamp());
                            var last = run.GetChildren().Max(item => item.Stamp());
                            if (renderer.GetTextLayer().FindIntersecting(first, last, run.Bounds(), true) == null &&
                                renderer.GetFillLayer().FindIntersecting(first, last, run.Bounds(), true) == null &&
                                renderer.GetStrokeLayer().FindIntersecting(first, last, Rectangle.Create(run.Bottom(), renderer.GetFillLayer().Width() - run.Left(), run.Top() - run.Bottom(), run.Left() - run.Right()), true) == null &&
                                renderer.GetClipLayer().FindIntersecting(first, last, Rectangle.Create(renderer.GetFillLayer().Height() - run.Top(), run.Right(), run.Top() - run.Bottom(), run.Left() - run.Right()), true) == null &&
                                renderer.GetShapeLayer().FindIntersecting(first, last, run.Bounds(), true) == null)
                            {
                                var picture = RenderPictures(run);
                                if (picture != null)
                                {
                                    pictures.AddChild(picture);
                                    sources.AddChildren(run);
                                    changed = true;
                                }
                            }
                        }
                        band.RemoveItems(run.GetChildren());
                        run.ClearChildren();
                    }
                }
            }
            renderer.GetImageLayer().RemoveItems(sources.GetChildren());
            renderer.GetImageLayer().AddChildren(pictures);
            sources.ClearChildren();
            pictures.ClearChildren();
        }
        while (changed);
    }

    /// <summary>
    /// Rasterizes dense clusters of vector shapes from the text layer into pictures in the image
    /// layer. The layer is walked in runs of neighbours whose stamps rise by exactly one; each run
    /// is clustered by distance 2, clusters at least 5 by 5 with 50 or more segments and at least 5
    /// segments per 400 square units are drawn by RenderShapes, and their sources are removed at
    /// the end.
    /// </summary>
    public static void CollectDenseClusters(SkiaRenderer renderer)
    {
        var index = 0;
        var candidates = new LayoutNode5();
        var consumed = new LayoutNode5();
        for (; index < renderer.GetTextLayer().GetChildCount();)
        {
            var runStart = index;
            // The stamp counter rises with index, so a run ends at the first item whose stamp is
            // not exactly one more than its predecessor's.
            for (var stamp = renderer.GetTextLayer()[index].Stamp(); index < renderer.GetTextLayer().GetChildCount() && renderer.GetTextLayer()[index].Stamp() == stamp; stamp++, index++)
            {
                // An item over 150 units in either direction with fewer than 5 segments per 400
                // square units ends the run without joining it. Example: a 200 by 200 shape needs
                // 500 segments to be kept.
                if (renderer.GetTextLayer()[index].Width() > 150 || renderer.GetTextLayer()[index].Height() > 150)
                {
                    var path = renderer.GetTextLayer()[index] as StrokedPath;
                    if (path.SegmentCount() < (int)(path.Area() / 400 * 5))
                    {
                        break;
                    }
                }
                candidates.AddChild(renderer.GetTextLayer()[index]);
            }
            foreach (LayoutNode5 cluster in candidates.ClusterByDistance(2).GetChildren())
            {
                if (!(cluster.Width() < 5) && !(cluster.Height() < 5))
                {
                    var segments = 0;
                    foreach (StrokedPath path in cluster.GetChildren())
                    {
                        segments += path.SegmentCount();
                    }
                    // Example: a 40 by 40 cluster with area 1600 needs at least the larger of 50
                    // and 20, so 50 segments.
                    if (segments >= 50 && segments >= (int)(cluster.Area() / 400 * 5))
                    {
                        var picture = RenderShapes(cluster);
                        if (picture != null)
                        {
                            consumed.GetChildren().AddRange(cluster.GetChildren());
                            renderer.GetImageLayer().AddChild(picture);
                        }
                    }
                }
            }
            candidates.ClearChildren();
            // If the first item of a run ended it at once, index is advanced so such items are
            // skipped and the walk keeps moving.
            if (index == runStart)
                index++;
        }
        renderer.GetTextLayer().RemoveItems(consumed.GetChildren());
    }

    /// <summary>
    /// For every opaque picture whose rotation is within 3 degrees of 0, 90, 180, 270 or 360,
    /// removes fill-layer items that intersect its bounds, passing 0 and the picture's stamp. With
    /// keepFullPage, pictures covering at least 75% of the page after clipping to it are left
    /// alone.
    /// </summary>
    public static void RemoveSkewedPictures(SkiaRenderer renderer, Size2D2 pageSize, bool keepFullPage)
    {
        foreach (ScopedContext picture in renderer.GetImageLayer().GetChildren())
        {
            // Pictures with alpha are not considered.
            if (picture.Origin().HasAlpha())
                continue;
            if (Math.Abs(picture.Rotation() - 270) <= 3 || Math.Abs(picture.Rotation() - 180) <= 3 || Math.Abs(picture.Rotation() - 90) <= 3 || Math.Abs(picture.Rotation() - 360) <= 3 || Math.Abs(picture.Rotation()) <= 3)
            {
                if (keepFullPage)
                {
                    double height = Math.Min(pageSize.Height(), picture.Top()) - Math.Max(0, picture.Bottom());
                    // Example: on a 600 by 800 page a picture clipped to 600 by 700 covers 0.875
                    // of it and is skipped.
                    if ((Math.Min(pageSize.Width(), picture.Right()) - Math.Max(0, picture.Left())) * height / (pageSize.Width() * pageSize.Height()) >= 0.75)
                        continue;
                }
                renderer.GetFillLayer().RemoveIntersecting(0u, picture.Stamp(), picture.Bounds(), false);
            }
        }
    }

    /// <summary>
    /// Groups consecutive paragraphs of a chain into Blocks, starting a new block when the drop
    /// from the previous paragraph's bottom to the next one's top exceeds gap. Column groups and
    /// any other item close the current block, and column groups are handled recursively. Closing a
    /// block stores its unrotated bounds as ContentBounds and replaces its bounds with their quad
    /// rotated by rotation around the origin.
    /// </summary>
    public static void GroupStripsIntoBlocks(SegmentChain chain, int rotation, double gap, LayoutNode5 blocks)
    {
        Block block = null;
        CumulativeSeries previous = null;
        var transform = Matrix2D.Identity();
        transform.Rotate(rotation, 0, 0);
        foreach (var item in chain.GetChildren())
        {
            if (item is SegmentChain group && group.GetKind() == ConfigKind.Columns)
            {
                if (block != null)
                {
                    block.RecomputeBounds();
                    block.ContentBounds(block.Bounds());
                    block.Bounds(transform.TransformQuad(block.Bounds()));
                    block = null;
                    previous = null;
                }
                foreach (var column in group.GetChildren())
                {
                    GroupStripsIntoBlocks((SegmentChain)column, rotation, gap, blocks);
                }
            }
            else if (item is CumulativeSeries paragraph)
            {
                // Example with gap 10: a paragraph ending at 500 followed by one starting at 488
                // gives 12 and opens a new block; with gap double.MinValue every paragraph gets
                // its own block.
                if (block == null || previous.Bottom() - paragraph.Top() > gap)
                {
                    if (block != null)
                    {
                        block.RecomputeBounds();
                        block.ContentBounds(block.Bounds());
                        block.Bounds(transform.TransformQuad(block.Bounds()));
                    }
                    block = new Block();
                    block.Rotation(rotation);
                    // Blocks join the result list when they are created, before their bounds are
                    // final.
                    blocks.GetChildren().Add(block);
                }
                block.GetChildren().Add(paragraph);
                previous = paragraph;
            }
            else if (block != null)
            {
                block.RecomputeBounds();
                block.ContentBounds(block.Bounds());
                block.Bounds(transform.TransformQuad(block.Bounds()));
                block = null;
                previous = null;
            }
        }
        if (block != null)
        {
            block.RecomputeBounds();
            block.ContentBounds(block.Bounds());
            block.Bounds(transform.TransformQuad(block.Bounds()));
        }
    }

    /// <summary>
    /// Wraps every Counter in source into a Block holding one paragraph with one line made from the
    /// counter's children. The block copies the counter's rotation, stamps, area and bounds; the
    /// paragraph's spacing is minus the line's height and it spans the paragraph's own left and
    /// right edges.
    /// </summary>
    public static void ConvertSourceSegments(LayoutNode5 source, LayoutNode5 blocks)
    {
        foreach (var counter in source.GetChildren().OfType<Counter>())
        {
            var block = new Block();
            block.Rotation(counter.Rotation());
            block.Stamp(counter.Stamp());
            block.StartStamp(counter.StartStamp());
            block.Area(counter.Area());
            var paragraph = new CumulativeSeries(block);
            block.GetChildren().Add(paragraph);
            var line = new TextLine(paragraph);
            ((LayoutNode5)paragraph).AddChild(line);
            line.SetChildren(counter.GetChildren());
            line.SortByStart(true);
            line.RecomputeBounds();
            ((SegmentChain)line).ClusterByDistance(0);
            // The absolute height keeps the spacing negative whatever sign the height has.
            paragraph.SetLineSpacing(-Math.Abs(line.Height()));
            paragraph.RecomputeBounds();
            paragraph.ClusterByDistance(paragraph.Left());
            paragraph.SetStart(paragraph.Left());
            paragraph.SetEnd(paragraph.Right());
            block.Bounds(counter.Bounds());
            block.ContentBounds(paragraph.Bounds());
            blocks.GetChildren().Add(block);
        }
    }

    /// <summary>
    /// Moves every table that some layer item intersects, with a stamp from the table's StartStamp
    /// upward, from tables into the returned list, keeping their order.
    /// </summary>
    public static List<Grid2> ExtractMatchingTables(List<Grid2> tables, LayoutNode5 layer)
    {
        var matches = new List<Grid2>();
        var index = 0;
        while (index < tables.Count)
        {
            if (layer.FindIntersecting(tables[index].StartStamp(), uint.MaxValue, tables[index].Bounds(), true) != null)
            {
                matches.Add(tables[index]);
                // The removal shifts the next table into index, so index only advances on a miss.
                tables.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }
        return matches;
    }

    /// <summary>
    /// Keeps the first of any overlapping tables and removes and returns the later ones. Example:
    /// if A overlaps B and B overlaps C but A does not overlap C, B is removed while A is processed
    /// and C survives, since B is gone before it could be compared.
    /// </summary>
    public static List<Grid2> RemoveDuplicateTables(List<Grid2> tables)
    {
        var duplicates = new List<Grid2>();
        for (var i = 0; i < tables.Count; i++)
        {
            for (var j = i + 1; j < tables.Count;)
            {
                if (tables[i].Overlaps(tables[j].Bounds(), 0))
                {
                    duplicates.Add(tables[j]);
                    tables.RemoveAt(j);
                }
                else
                {
                    j++;
                }
            }
        }
        return duplicates;
    }

    /// <summary>
    /// Finds ruled tables: thin paths from the text layer are clustered with a 3.5 tolerance,
    /// BuildTable is tried on each cluster in SortByBottom order, and a successful cluster's paths
    /// are removed from the text layer. BuildTable also takes text out of the renderer's layers, so
    /// later clusters see what earlier tables left.
    /// </summary>
    public static List<Grid2> FindTables(SkiaRenderer renderer, LayoutNode5 blocks, Func<FontReader, double> measureSpace)
    {
        var candidates = new LayoutNode5();
        foreach (StrokedPath path in renderer.GetTextLayer().GetChildren())
        {
            // Candidates need a segment list, a line width of at most 2.5, a stroke or a
            // rectangular shape, and a colour without a colour space; paths with no RGB form, or
            // with exactly (1, 1, 1), are left out.
            if (!path.HasSegmentList() || !(path.LineWidth() <= 2.5) || (!path.IsStroked() && !path.IsRectangle()) || path.Color().ColorSpace() != null)
            {
                continue;
            }
            if (path.Color().TryGetRgb(out var red, out var green, out var blue))
            {
                if (red != 1 || green != 1 || blue != 1)
                {
                    candidates.AddChild(path);
                }
            }
        }

        var clusters = ClusterSegments(candidates, 3.5);
        clusters.SortByBottom();
        var tables = new List<Grid2>();
        foreach (LayoutNode5 cluster in clusters.GetChildren())
        {
            var table = BuildTable(cluster, renderer, blocks, measureSpace);
            if (table != null)
            {
                renderer.GetTextLayer().RemoveItems(cluster.GetChildren());
                tables.Add(table);
            }
        }
        return tables;
    }

    /// <summary>
    /// Builds the layout tree for a chain: it splits into rows by vertical gaps using item bottoms,
    /// splits each row into columns, optionally merges rows whose columns fit together, then
    /// creates a Root chain in which each column-split row becomes a Columns group of Column chains
    /// and every other row is turned into lines directly. Lines are finally grouped into
    /// paragraphs, one per line when singleLines is set.
    /// </summary>
    public static SegmentChain BuildHierarchy(SegmentChain chain, double rowGap, double columnGap, bool mergeColumns, bool mergeNarrow, bool singleLines, int rotation, LayoutNode5 blocks, Func<FontReader, double> measureSpace)
    {
        chain.RecomputeBounds();
        if (SplitIntoRows(chain, rowGap, true))
        {
            var split = false;
            foreach (SegmentChain row in chain.GetChildren())
            {
                // split records whether any row produced columns; MergeCompatibleColumns runs only
                // then.
                split |= SplitIntoColumns(row, columnGap);
            }
            if (mergeColumns && split)
            {
                MergeCompatibleColumns(chain, columnGap);
            }
        }
        else
        {
            // When no rows split, the chain is wrapped in a new vertical chain so the loop below
            // sees one row, which is split into columns.
            var original = chain;
            chain = new SegmentChain(null, ConfigKind.None);
            ((LayoutNode5)chain).SetOrientation(Orientation2.Vertical);
            chain.GetChildren().Add(original);
            SplitIntoColumns(original, columnGap);
        }
        var root = new SegmentChain(null, ConfigKind.Root);
        root.Rotation(rotation);
        foreach (SegmentChain row in chain.GetChildren())
        {
            if (((LayoutNode5)row).GetOrientation() == Orientation2.Horizontal)
            {
                var group = new SegmentChain(root, ConfigKind.Columns);
                foreach (SegmentChain part in row.GetChildren())
                {
                    var column = new SegmentChain(group, ConfigKind.Column);
                    group.GetChildren().Add(column);
                    // A part marked Vertical has sub-chains as children, and each is collected
                    // into the same Column chain.
                    if (((LayoutNode5)part).GetOrientation() == Orientation2.Vertical)
                    {
                        foreach (var item in part.GetChildren())
                        {
                            CollectLines((SegmentChain)item, column, rotation, blocks, measureSpace);
                        }
                    }
                    else
                    {
                        CollectLines(part, column, rotation, blocks, measureSpace);
                    }
                    column.SortByEnd(false);
                    column.RecomputeBounds();
                }
                if (mergeNarrow)
                {
                    MergeNarrowColumns(group);
                }
                // A group left with one column, for example after MergeNarrowColumns, is dissolved
                // and its lines go straight into root.
                if (group.GetChildCount() == 1)
                {
                    var only = group.GetChildren()[0] as SegmentChain;
                    root.GetChildren().AddRange(only.GetChildren());
                    only.GetChildren().Clear();
                    group.GetChildren().Clear();
                }
                else
                {
                    group.RecomputeBounds();
                    root.GetChildren().Add(group);
                }
                continue;
            }
            // Rows not split into columns have their lines collected directly into root.
            CollectLines(row, root, rotation, blocks, measureSpace);
        }
        root.SortByEnd(false);
        root.RecomputeBounds();
        // Paragraph building works on a root that is already sorted and has current bounds, since
        // BuildParagraphs measures each line against the item after it.
        if (singleLines)
        {
            BuildSingleLineParagraphs(root);
        }
        else
        {
            BuildParagraphs(root, measureSpace);
        }
        root.RecomputeBounds();
        return root;
    }
}
