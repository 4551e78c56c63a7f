/*
 * Builds a spreadsheet workbook from the pages of a laid-out document by turning the positions of
 * its elements into a grid of column and row edges. Export picks the pages and either gives each
 * page its own sheet or stacks all of them on one sheet. In the stacked case it adds pageOffset,
 * the running sum of earlier pages' b() values, to every row coordinate. CollectPage and
 * CollectNode walk each page, record new edges and file elements as frames, table-cell groups or
 * controls keyed by their rectangle, and ApplyGridSizes then sorts the edges and sizes the columns
 * and rows. ApplyBorders, FillCells and MergeEmptyCells map each rectangle back to a cell range by
 * exact edge lookup to paint fills and borders, write styled text and merge blocks, and AddImage
 * renders image elements to PNG with SkiaSharp and anchors them through InsertPicture. All of this
 * works through instance fields that Export resets before each sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed class SheetWriter
{
    /// <summary>
    /// Source of the pages; Export reads its page list through EnumerateAll on each call.
    /// </summary>
    private DocumentModel document;

    /// <summary>
    /// Created once in the constructor and never replaced, so each Export call adds its sheets to
    /// the same workbook and returns that instance.
    /// </summary>
    private Workbook workbook;

    /// <summary>
    /// Sheet that the grid, text, merges and pictures of the current run are written to; every
    /// helper reads it, so it must be set before CollectPage runs.
    /// </summary>
    private Worksheet sheet;

    /// <summary>
    /// rowCount and columnCount start at 1 for the page edge Export adds, and grow by one for each
    /// edge CollectPage or CollectNode adds; MergeEmptyCells scans this many rows and columns.
    /// </summary>
    private int rowCount;

    private int columnCount;

    /// <summary>
    /// Amount added to every row coordinate of the current page. It stays 0 in per-page mode; in
    /// single-sheet mode it grows by each page's b() value, so later pages land after earlier ones
    /// in rowEdges.
    /// </summary>
    private double pageOffset;

    /// <summary>
    /// Row boundary positions. After ApplyGridSizes sorts the list, row i covers the span from
    /// rowEdges[i - 1] to rowEdges[i] and row 0 the span up to rowEdges[0]. Lookups elsewhere
    /// compare values exactly, which is why CollectNode snaps near values to existing ones.
    /// </summary>
    private List<double> rowEdges;

    /// <summary>
    /// Column boundary positions, kept under the same rules as rowEdges.
    /// </summary>
    private List<double> columnEdges;

    /// <summary>
    /// Flow elements keyed by their snapped rectangle; FillCells writes their text into the
    /// top-left cell of the matching range.
    /// </summary>
    private Dictionary<Bounds, ControlNode> controls;

    /// <summary>
    /// Table cells keyed by snapped rectangle; ApplyBorders styles them from GetAppearance() after
    /// the frames, and FillCells writes their ControlNode children.
    /// </summary>
    private Dictionary<Bounds, GroupNode2> groups;

    /// <summary>
    /// Frame styles keyed by snapped rectangle, read only by ApplyBorders for fills and borders.
    /// </summary>
    private Dictionary<Bounds, PropertyBag2> frames;

    /// <summary>
    /// Single-sheet mode only: image elements of each page, keyed by the pageOffset that page was
    /// collected at, so AddImage can shift them by the same amount.
    /// </summary>
    private Dictionary<double, IEnumerable<LinkedNode>> pageImages;

    /// <summary>
    /// Deferred query of the ContainerElement nodes on the current page; CollectPage chains one
    /// Where per layout group with Concat, and nothing is enumerated until Export sorts the images.
    /// </summary>
    private IEnumerable<LinkedNode> images;

    /// <summary>
    /// Draws image content to bitmaps for AddImage.
    /// </summary>
    private SkiaCanvasRenderer renderer;

    /// <summary>
    /// Only stores the document and creates the workbook and renderer; no page is read until
    /// Export.
    /// </summary>
    public SheetWriter(DocumentModel document)
    {
        this.document = document;
        workbook = new Workbook();
        renderer = new SkiaCanvasRenderer();
    }

    /// <summary>
    /// Fills the workbook with pages firstPage to lastPage, counted from 1, and returns it, or
    /// returns null if anything in the run throws. singleSheet stacks all pages on one sheet;
    /// skipImages leaves out the rendered pictures.
    /// </summary>
    public Workbook Export(int firstPage, int lastPage, bool singleSheet, bool skipImages)
    {
        try
        {
            // The page list is read through walker.Z(), indexed from 0.
            TreeWalker walker = document.EnumerateAll();
            // Passing 0 for both bounds selects every page: for 5 pages the range becomes 1 to 5.
            if (firstPage == 0 && lastPage == 0)
            {
                firstPage = 1;
                lastPage = walker.Z().Count;
            }
            pageOffset = 0.0;
            if (!singleSheet)
            {
                // lastPage is clamped to the page count and firstPage is turned into an index.
                // Example: firstPage 2, lastPage 10 and 4 pages visit indices 1, 2 and 3, which
                // are pages 2 to 4. A firstPage larger than the count makes no sheets.
                for (int i = firstPage - 1; i < Math.Min(walker.Z().Count, lastPage); i++)
                {
                    // Each page starts from empty collections and counters, so nothing from the
                    // previous sheet leaks into this one's grid.
                    images = null;
                    groups = new Dictionary<Bounds, GroupNode2>();
                    controls = new Dictionary<Bounds, ControlNode>();
                    frames = new Dictionary<Bounds, PropertyBag2>();
                    rowEdges = new List<double>();
                    columnEdges = new List<double>();
                    rowCount = 1;
                    columnCount = 1;
                    // The sheet name is an embedded string followed by the 1-based page number, so
                    // index 0 gets the suffix 1.
                    sheet = workbook.GetWorksheets().u(EmbeddedStrings.GetString(-1352009558) + (i + 1));
                    // Page rectangle built from its metrics; its U() and b() values become the
                    // first column and row edges, which the counters' starting value of 1 accounts
                    // for.
                    Bounds z = new Bounds(0.0, 0.0, walker.Z()[i].GetMetrics().C(), walker.Z()[i].GetMetrics().jnr());
                    columnEdges.Add(z.U());
                    rowEdges.Add(z.b());
                    // Order matters: CollectPage gathers edges and sorts them in ApplyGridSizes,
                    // and the next three steps find cell indices by looking values up in those
                    // sorted lists. MergeEmptyCells runs after FillCells so that cells that
                    // received text no longer count as empty.
                    CollectPage(walker.Z()[i], z);
                    ApplyBorders();
                    FillCells();
                    MergeEmptyCells();
                    if (!skipImages)
                    {
                        // Pictures go in ordered by the mfn() value of each element's bounds; if
                        // the page had no layout groups, images is still null and an empty
                        // sequence is used.
                        IOrderedEnumerable<LinkedNode> orderedEnumerable = (images ?? Enumerable.Empty<LinkedNode>()).OrderBy((LinkedNode node) => ((ContainerElement)(object)node).GetBounds().mfn());
                        foreach (ContainerElement item in orderedEnumerable)
                        {
                            // Offset 0 because per-page mode never shifts row coordinates.
                            AddImage(item, 0.0);
                        }
                    }
                }
            }
            else
            {
                // One sheet and one set of collections serve every page; only images is cleared
                // per page.
                pageImages = new Dictionary<double, IEnumerable<LinkedNode>>();
                groups = new Dictionary<Bounds, GroupNode2>();
                controls = new Dictionary<Bounds, ControlNode>();
                frames = new Dictionary<Bounds, PropertyBag2>();
                rowEdges = new List<double>();
                columnEdges = new List<double>();
                rowCount = 1;
                columnCount = 1;
                // The single sheet is named by an embedded string with no page number.
                sheet = workbook.GetWorksheets().u(EmbeddedStrings.GetString(-1351912320));
                for (int j = firstPage - 1; j < Math.Min(walker.Z().Count, lastPage); j++)
                {
                    // Cleared so that the pageImages entry for this page holds only this page's
                    // elements.
                    images = null;
                    Bounds z2 = new Bounds(0.0, 0.0, walker.Z()[j].GetMetrics().C(), walker.Z()[j].GetMetrics().jnr());
                    // Page edges are added only when not present and, unlike in CollectPage,
                    // without raising the counters. The b() value is added without pageOffset.
                    if (!columnEdges.Contains(z2.U()))
                    {
                        columnEdges.Add(z2.U());
                    }
                    if (!rowEdges.Contains(z2.b()))
                    {
                        rowEdges.Add(z2.b());
                    }
                    CollectPage(walker.Z()[j], z2);
                    // The key is the offset this page was collected at. Two pages at the same
                    // offset, for example after a page whose b() is 0, make Add throw, and Export
                    // then returns null.
                    pageImages.Add(pageOffset, images ?? Enumerable.Empty<LinkedNode>());
                    // Example: pages with b() values 800 and 600 are collected at offsets 0 and
                    // 800, and a third page would start at 1400.
                    pageOffset += z2.b();
                }
                // The grid steps run once, after every page's edges and rectangles are in the
                // shared collections.
                ApplyBorders();
                FillCells();
                MergeEmptyCells();
                if (!skipImages)
                {
                    // Each page's images are sorted by mfn() and placed with that page's offset
                    // added to their row coordinates.
                    foreach (KeyValuePair<double, IEnumerable<LinkedNode>> item2 in pageImages)
                    {
                        IOrderedEnumerable<LinkedNode> orderedEnumerable2 = item2.Value.OrderBy((LinkedNode node) => ((ContainerElement)(object)node).GetBounds().mfn());
                        foreach (ContainerElement item3 in orderedEnumerable2)
                        {
                            AddImage(item3, item2.Key);
                        }
                    }
                }
            }
            return workbook;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Paints fills and outer borders, frames first and table-cell groups second, so where both
    /// cover a cell the group's calls come after the frame's. Each rectangle is turned into an
    /// inclusive cell range; every cell in it may get the fill, and only the cells on the range's
    /// outer edge get borders.
    /// </summary>
    private void ApplyBorders()
    {
        foreach (KeyValuePair<Bounds, PropertyBag2> keyValue in frames)
        {
            // Start indices are one past the matching edge, since column j spans from edge j - 1
            // to edge j; a start of exactly 0 maps to column 0. End indices are the matching edge
            // itself. Example: columnEdges 10, 30, 50 and a key with Z() 10 and u() 50 give
            // columns 1 to 2.
            int num = ((keyValue.Key.Z() != 0.0) ? (columnEdges.FindIndex((double edge) => edge == keyValue.Key.Z()) + 1) : 0);
            int num2 = columnEdges.FindIndex((double edge) => edge == keyValue.Key.u());
            int num3 = ((keyValue.Key.C() != 0.0) ? (rowEdges.FindIndex((double edge) => edge == keyValue.Key.C()) + 1) : 0);
            int num4 = rowEdges.FindIndex((double edge) => edge == keyValue.Key.y());
            // A missing end edge gives FindIndex -1 and a missing start gives 0, so a negative
            // span here means the rectangle could not be placed and it is skipped.
            if (num2 - num >= 0 && num4 - num3 >= 0)
            {
                for (int i = num3; i <= num4; i++)
                {
                    for (int j = num; j <= num2; j++)
                    {
                        // The fill is set only when neither mao() nor map() holds for the frame's
                        // mode; ResolveColor falls back to Color.q.
                        if (!keyValue.Value.GetMode().mao() && !keyValue.Value.GetMode().map())
                        {
                            ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpv().Z(DrawingExtensions.ResolveColor(keyValue.Value.GetMode(), Color.q));
                        }
                        // The top border goes only on the first row of the range, and only when
                        // its edge kind is not 0. Example: rows 2 to 3 and columns 1 to 2 give top
                        // borders on (2,1) and (2,2), bottom on (3,1) and (3,2), left on (2,1) and
                        // (3,1), right on (2,2) and (3,2).
                        if (i == num3 && keyValue.Value.GetContext2()[BorderSide.Top]!.Z() != 0)
                        {
                            ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetColor(DrawingExtensions.ResolveColor(keyValue.Value.GetContext2()[BorderSide.Top]!.oiz(), Color.q));
                            // Edge kinds map to styles: 1 dotted, 2 dashed, 3 thin, 4 and 18
                            // thick, 5, 8 and 19 double, 6 dash-dot, 7 dash-dot-dot. Any other
                            // nonzero kind sets the border colour but no style.
                            switch (keyValue.Value.GetContext2()[BorderSide.Top]!.Z())
                            {
                                case (EdgeKind)1:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Dotted);
                                    break;
                                case (EdgeKind)2:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Dashed);
                                    break;
                                case (EdgeKind)3:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Thin);
                                    break;
                                case (EdgeKind)5:
                                case (EdgeKind)19:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Double);
                                    break;
                                case (EdgeKind)6:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.DashDot);
                                    break;
                                case (EdgeKind)4:
                                case (EdgeKind)18:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Thick);
                                    break;
                                case (EdgeKind)7:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.DashDotDot);
                                    break;
                                case (EdgeKind)8:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Double);
                                    break;
                            }
                        }
                        // The left border goes only on the first column of the range, with the
                        // same kind mapping as the top.
                        if (j == num && keyValue.Value.GetContext2()[BorderSide.Left]!.Z() != 0)
                        {
                            ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetColor(DrawingExtensions.ResolveColor(keyValue.Value.GetContext2()[BorderSide.Left]!.oiz(), Color.q));
                            switch (keyValue.Value.GetContext2()[BorderSide.Left]!.Z())
                            {
                                case (EdgeKind)1:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Dotted);
                                    break;
                                case (EdgeKind)2:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Dashed);
                                    break;
                                case (EdgeKind)3:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Thin);
                                    break;
                                case (EdgeKind)5:
                                case (EdgeKind)19:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Double);
                                    break;
                                case (EdgeKind)6:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.DashDot);
                                    break;
                                case (EdgeKind)4:
                                case (EdgeKind)18:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Thick);
                                    break;
                                case (EdgeKind)7:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.DashDotDot);
                                    break;
                                case (EdgeKind)8:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Double);
                                    break;
                            }
                        }
                        // The right border goes only on the last column; a one-column range gets
                        // left and right borders on the same cell.
                        if (j == num2 && keyValue.Value.GetContext2()[BorderSide.Right]!.Z() != 0)
                        {
                            ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetColor(DrawingExtensions.ResolveColor(keyValue.Value.GetContext2()[BorderSide.Right]!.oiz(), Color.q));
                            switch (keyValue.Value.GetContext2()[BorderSide.Right]!.Z())
                            {
                                case (EdgeKind)1:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Dotted);
                                    break;
                                case (EdgeKind)2:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Dashed);
                                    break;
                                case (EdgeKind)3:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Thin);
                                    break;
                                case (EdgeKind)5:
                                case (EdgeKind)19:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Double);
                                    break;
                                case (EdgeKind)6:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.DashDot);
                                    break;
                                case (EdgeKind)4:
                                case (EdgeKind)18:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Thick);
                                    break;
                                case (EdgeKind)7:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.DashDotDot);
                                    break;
                                case (EdgeKind)8:
                                    ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Double);
                                    break;
                            }
                        }
                        // The bottom border goes only on the last row; every other cell moves on
                        // to the next column here.
                        if (i != num4 || keyValue.Value.GetContext2()[BorderSide.Bottom]!.Z() == 0)
                        {
                            continue;
                        }
                        ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetColor(DrawingExtensions.ResolveColor(keyValue.Value.GetContext2()[BorderSide.Bottom]!.oiz(), Color.q));
                        switch (keyValue.Value.GetContext2()[BorderSide.Bottom]!.Z())
                        {
                            case (EdgeKind)1:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Dotted);
                                break;
                            case (EdgeKind)2:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Dashed);
                                break;
                            case (EdgeKind)3:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Thin);
                                break;
                            case (EdgeKind)5:
                            case (EdgeKind)19:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Double);
                                break;
                            case (EdgeKind)6:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.DashDot);
                                break;
                            case (EdgeKind)4:
                            case (EdgeKind)18:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Thick);
                                break;
                            case (EdgeKind)7:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.DashDotDot);
                                break;
                            case (EdgeKind)8:
                                ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Double);
                                break;
                        }
                    }
                }
            }
        }
        // Second pass with the same range rules, taking fill and borders from the table cell's
        // GetAppearance() instead of from a frame's mode and GetContext2().
        foreach (KeyValuePair<Bounds, GroupNode2> keyValue2 in groups)
        {
            int num5 = ((keyValue2.Key.Z() != 0.0) ? (columnEdges.FindIndex((double edge) => edge == keyValue2.Key.Z()) + 1) : 0);
            int num6 = columnEdges.FindIndex((double edge) => edge == keyValue2.Key.u());
            int num7 = ((keyValue2.Key.C() != 0.0) ? (rowEdges.FindIndex((double edge) => edge == keyValue2.Key.C()) + 1) : 0);
            int num8 = rowEdges.FindIndex((double edge) => edge == keyValue2.Key.y());
            if (num6 - num5 < 0 || num8 - num7 < 0)
            {
                continue;
            }
            for (int k = num7; k <= num8; k++)
            {
                for (int l = num5; l <= num6; l++)
                {
                    // The group fill follows the same mao() and map() test, applied to
                    // GetAppearance().oce().
                    if (!keyValue2.Value.GetAppearance().oce().mao() && !keyValue2.Value.GetAppearance().oce().map())
                    {
                        ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpv().Z(DrawingExtensions.ResolveColor(keyValue2.Value.GetAppearance().oce(), Color.q));
                    }
                    if (k == num7 && keyValue2.Value.GetAppearance().ocd()[BorderSide.Top]!.Z() != 0)
                    {
                        ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetColor(DrawingExtensions.ResolveColor(keyValue2.Value.GetAppearance().ocd()[BorderSide.Top]!.oiz(), Color.q));
                        switch (keyValue2.Value.GetAppearance().ocd()[BorderSide.Top]!.Z())
                        {
                            case (EdgeKind)1:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Dotted);
                                break;
                            case (EdgeKind)2:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Dashed);
                                break;
                            case (EdgeKind)3:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Thin);
                                break;
                            case (EdgeKind)5:
                            case (EdgeKind)19:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Double);
                                break;
                            case (EdgeKind)6:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.DashDot);
                                break;
                            case (EdgeKind)4:
                            case (EdgeKind)18:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Thick);
                                break;
                            case (EdgeKind)7:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.DashDotDot);
                                break;
                            case (EdgeKind)8:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Top].SetEffect(BorderStyle3.Double);
                                break;
                        }
                    }
                    if (l == num5 && keyValue2.Value.GetAppearance().ocd()[BorderSide.Left]!.Z() != 0)
                    {
                        ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetColor(DrawingExtensions.ResolveColor(keyValue2.Value.GetAppearance().ocd()[BorderSide.Left]!.oiz(), Color.q));
                        switch (keyValue2.Value.GetAppearance().ocd()[BorderSide.Left]!.Z())
                        {
                            case (EdgeKind)1:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Dotted);
                                break;
                            case (EdgeKind)2:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Dashed);
                                break;
                            case (EdgeKind)3:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Thin);
                                break;
                            case (EdgeKind)5:
                            case (EdgeKind)19:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Double);
                                break;
                            case (EdgeKind)6:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.DashDot);
                                break;
                            case (EdgeKind)4:
                            case (EdgeKind)18:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Thick);
                                break;
                            case (EdgeKind)7:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.DashDotDot);
                                break;
                            case (EdgeKind)8:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Left].SetEffect(BorderStyle3.Double);
                                break;
                        }
                    }
                    if (l == num6 && keyValue2.Value.GetAppearance().ocd()[BorderSide.Right]!.Z() != 0)
                    {
                        ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetColor(DrawingExtensions.ResolveColor(keyValue2.Value.GetAppearance().ocd()[BorderSide.Right]!.oiz(), Color.q));
                        switch (keyValue2.Value.GetAppearance().ocd()[BorderSide.Right]!.Z())
                        {
                            case (EdgeKind)1:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Dotted);
                                break;
                            case (EdgeKind)2:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Dashed);
                                break;
                            case (EdgeKind)3:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Thin);
                                break;
                            case (EdgeKind)5:
                            case (EdgeKind)19:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Double);
                                break;
                            case (EdgeKind)6:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.DashDot);
                                break;
                            case (EdgeKind)4:
                            case (EdgeKind)18:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Thick);
                                break;
                            case (EdgeKind)7:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.DashDotDot);
                                break;
                            case (EdgeKind)8:
                                ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Right].SetEffect(BorderStyle3.Double);
                                break;
                        }
                    }
                    if (k != num8 || keyValue2.Value.GetAppearance().ocd()[BorderSide.Bottom]!.Z() == 0)
                    {
                        continue;
                    }
                    ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetColor(DrawingExtensions.ResolveColor(keyValue2.Value.GetAppearance().ocd()[BorderSide.Bottom]!.oiz(), Color.q));
                    switch (keyValue2.Value.GetAppearance().ocd()[BorderSide.Bottom]!.Z())
                    {
                        case (EdgeKind)1:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Dotted);
                            break;
                        case (EdgeKind)2:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Dashed);
                            break;
                        case (EdgeKind)3:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Thin);
                            break;
                        case (EdgeKind)5:
                        case (EdgeKind)19:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Double);
                            break;
                        case (EdgeKind)6:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.DashDot);
                            break;
                        case (EdgeKind)4:
                        case (EdgeKind)18:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Thick);
                            break;
                        case (EdgeKind)7:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.DashDotDot);
                            break;
                        case (EdgeKind)8:
                            ((Renderer)sheet.GetRows()[k].Z()[l]).sKFgZ().lpz()[BorderSide2.Bottom].SetEffect(BorderStyle3.Double);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges rectangular blocks of empty cells. Each row is split into runs of consecutive empty
    /// columns, and a run with the same first and last column as one in the row above extends that
    /// block. Example: columns 2 to 4 empty in rows 0 and 1 give (2,4) counts 1 then 2; if row 2
    /// has column 3 filled, it yields runs (2,2) and (4,4), and the unmatched (2,4) with count 2 is
    /// merged over rows 0 to 1.
    /// </summary>
    private void MergeEmptyCells()
    {
        // dictionary collects this row's runs, keyed by first and last column, with the number of
        // consecutive rows each has lasted; dictionary2 holds the previous row's runs that have
        // not been matched yet.
        Dictionary<(int, int), int> dictionary = new Dictionary<(int, int), int>();
        Dictionary<(int, int), int> dictionary2 = new Dictionary<(int, int), int>();
        for (int i = 0; i < rowCount; i++)
        {
            int num = -1;
            int num2 = -1;
            for (int j = 0; j < columnCount; j++)
            {
                // A cell counts as empty only when jwb() is null and sKFgZ() is a LinkCollection
                // with no items; a null sKFgZ() fails the final test, so such a cell breaks the
                // run.
                if (sheet.GetRows()[i].Z()[j].jwb() == null && (((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ() == null || (((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ() is LinkCollection && (((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ() as LinkCollection)!.Count == 0)) && ((Renderer)sheet.GetRows()[i].Z()[j]).sKFgZ() != null)
                {
                    // num and num2 hold the first and last column of the open run, and are -1
                    // while none is open.
                    if (num == -1)
                    {
                        num = j;
                        num2 = j;
                    }
                    else
                    {
                        num2 = j;
                    }
                    continue;
                }
                // A non-empty cell closes the open run. A matching run from the row above is moved
                // here with its count raised by one, so it is not merged yet.
                if (num != -1 && num2 != -1)
                {
                    if (dictionary2.ContainsKey((num, num2)))
                    {
                        dictionary.Add((num, num2), dictionary2[(num, num2)] + 1);
                        dictionary2.Remove((num, num2));
                    }
                    else
                    {
                        dictionary.Add((num, num2), 1);
                    }
                }
                num = -1;
                num2 = -1;
            }
            // A run that reaches the last column is closed in the same way.
            if (num != -1 && num2 != -1)
            {
                if (dictionary2.ContainsKey((num, num2)))
                {
                    dictionary.Add((num, num2), dictionary2[(num, num2)] + 1);
                    dictionary2.Remove((num, num2));
                }
                else
                {
                    dictionary.Add((num, num2), 1);
                }
            }
            // Spans left in the previous-row map did not continue into this row, so they end at
            // row i - 1. Example: a span carried with a value of 2 and closed at i = 5 merges rows
            // 3 to 4.
            foreach (KeyValuePair<(int, int), int> item in dictionary2)
            {
                // A lone empty cell that lasted one row needs no merge.
                if (item.Value == 1 && item.Key.Item1 == item.Key.Item2)
                {
                    continue;
                }
                // A failing merge is ignored and the remaining runs are still processed.
                try
                {
                    new CellRange(sheet, i - item.Value, item.Key.Item1, i - 1, item.Key.Item2).SetMerged(true);
                }
                catch
                {
                }
            }
            // This row's runs become the previous row's runs for the next pass.
            dictionary2 = dictionary;
            dictionary = new Dictionary<(int, int), int>();
        }
    }

    /// <summary>
    /// Writes text into the grid, table-cell groups first and controls second. Each rectangle is
    /// mapped to its cell range with the same exact edge lookup as ApplyBorders, the text goes into
    /// the range's top-left cell, and the range is merged.
    /// </summary>
    private void FillCells()
    {
        foreach (KeyValuePair<Bounds, GroupNode2> keyValue in groups)
        {
            int num = ((keyValue.Key.Z() != 0.0) ? (columnEdges.FindIndex((double edge) => edge == keyValue.Key.Z()) + 1) : 0);
            int num2 = columnEdges.FindIndex((double edge) => edge == keyValue.Key.u());
            int num3 = ((keyValue.Key.C() != 0.0) ? (rowEdges.FindIndex((double edge) => edge == keyValue.Key.C()) + 1) : 0);
            int num4 = rowEdges.FindIndex((double edge) => edge == keyValue.Key.y());
            if (num2 - num < 0 || num4 - num3 < 0)
            {
                continue;
            }
            // Only the top-left cell gets content; the other cells of the range are covered by the
            // merge.
            Cell cell = sheet.GetRows()[num3].Z()[num];
            foreach (ElementNode2 item3 in keyValue.Value.GetChildren())
            {
                // Only ControlNode children contribute. Before their text, the cell takes a value
                // from PrimaryLink().GetWeight() divided by 10 and truncated, so a weight of 125
                // gives 12.
                if (item3 is ControlNode control)
                {
                    ((Renderer)cell).sKFgZ().Z((int)(control.PrimaryLink().GetWeight() / 10.0));
                    AppendText(cell, control.Context2());
                    // Once the cell holds any text this test passes for every later child too,
                    // even one that added nothing, so ApplyCellStyle is called again with that
                    // child's links.
                    if (((Renderer)cell).sKFgZ() != null && (((Renderer)cell).sKFgZ() as TextPartCollection)!.Count > 0)
                    {
                        ((Renderer)cell).sKFgZ().y(true);
                        ApplyCellStyle(cell, control.PrimaryLink(), control.SecondaryLink(), control.TertiaryLink());
                    }
                }
            }
            // A group that spans more than one cell is merged even when it wrote no text.
            if (num2 - num != 0 || num4 - num3 != 0)
            {
                try
                {
                    new CellRange(sheet, num3, num, num4, num2).SetMerged(true);
                }
                catch
                {
                }
            }
        }
        // Controls come after groups; a control whose rectangle matches a group's writes into the
        // same top-left cell, after the group's text.
        foreach (KeyValuePair<Bounds, ControlNode> keyValue2 in controls)
        {
            int num5 = ((keyValue2.Key.Z() != 0.0) ? (columnEdges.FindIndex((double edge) => edge == keyValue2.Key.Z()) + 1) : 0);
            int num6 = columnEdges.FindIndex((double edge) => edge == keyValue2.Key.u());
            int num7 = ((keyValue2.Key.C() != 0.0) ? (rowEdges.FindIndex((double edge) => edge == keyValue2.Key.C()) + 1) : 0);
            int num8 = rowEdges.FindIndex((double edge) => edge == keyValue2.Key.y());
            if (num6 - num5 < 0 || num8 - num7 < 0)
            {
                continue;
            }
            Cell cell2 = sheet.GetRows()[num7].Z()[num5];
            AppendText(cell2, keyValue2.Value.Context2());
            if (((Renderer)cell2).sKFgZ() != null && (((Renderer)cell2).sKFgZ() as TextPartCollection)!.Count > 0)
            {
                ((Renderer)cell2).sKFgZ().y(true);
                ApplyCellStyle(cell2, keyValue2.Value.PrimaryLink(), keyValue2.Value.SecondaryLink(), keyValue2.Value.TertiaryLink());
            }
            // A control is merged only when it spans several cells and its cell ended up with
            // text; empty ranges are left unmerged here.
            if (num6 - num5 == 0 && num8 - num7 == 0 || ((Renderer)cell2).sKFgZ() != null && (((Renderer)cell2).sKFgZ() as TextPartCollection)!.Count <= 0)
            {
                continue;
            }
            try
            {
                new CellRange(sheet, num7, num5, num8, num6).SetMerged(true);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Sets cell-level font and alignment from a control's links. Unlike AppendText, scope values
    /// 0, 7, 8 and 9 leave the underline as it was.
    /// </summary>
    private void ApplyCellStyle(Cell cell, ObjectStyle paragraph, CacheSettings format, IndexedSlot slot)
    {
        ((Renderer)cell).sKFgZ().lpy().Z((double)(int)format.GetInterval());
        // Scope 2 gives a double underline, 1 and 3 to 6 give a single one, and any other value
        // changes nothing.
        switch (format.GetScope())
        {
            case (Alignment2)2:
                ((Renderer)cell).sKFgZ().lpy().Z(UnderlineStyle.Double);
                break;
            case (Alignment2)1:
            case (Alignment2)3:
            case (Alignment2)4:
            case (Alignment2)5:
            case (Alignment2)6:
                ((Renderer)cell).sKFgZ().lpy().Z(UnderlineStyle.Single);
                break;
        }
        // Vertical justification is picked by comparing the paragraph's GetWidth() with its
        // GetFontSize(): greater gives Bottom, smaller gives Top, equal gives Center.
        if (paragraph.GetWidth() > paragraph.GetFontSize())
        {
            ((Renderer)cell).sKFgZ().Z(JustificationKind.Bottom);
        }
        else if (paragraph.GetWidth() < paragraph.GetFontSize())
        {
            ((Renderer)cell).sKFgZ().Z(JustificationKind.Top);
        }
        else
        {
            ((Renderer)cell).sKFgZ().Z(JustificationKind.Center);
        }
        // Direction 0 is left, 1 center, 2 right and 3 justify; other values keep the cell's
        // current alignment.
        switch (paragraph.GetDirection())
        {
            case (HorizontalAlign)0:
                ((Renderer)cell).sKFgZ().Z(HorizontalAlignment.Left);
                break;
            case (HorizontalAlign)2:
                ((Renderer)cell).sKFgZ().Z(HorizontalAlignment.Right);
                break;
            case (HorizontalAlign)1:
                ((Renderer)cell).sKFgZ().Z(HorizontalAlignment.Center);
                break;
            case (HorizontalAlign)3:
                ((Renderer)cell).sKFgZ().Z(HorizontalAlignment.Justify);
                break;
        }
        ((Renderer)cell).sKFgZ().lpy().Z(format.GetDisplayLabel());
        ((Renderer)cell).sKFgZ().lpy().Z(DrawingExtensions.ResolveColor(format.GetDefaultMode(), Color.q));
        ((Renderer)cell).sKFgZ().lpy().Z(format.IsSealed());
        // A locked format sets the value 700; an unlocked one leaves the existing value.
        if (format.IsLocked())
        {
            ((Renderer)cell).sKFgZ().lpy().Z(700);
        }
    }

    /// <summary>
    /// Adds one text part per supported item of parts to the cell's TextPartCollection, creating
    /// the collection first when the cell has none, so repeated calls for the same cell append.
    /// </summary>
    private void AppendText(Cell cell, LinkCollection parts)
    {
        if (((Renderer)cell).sKFgZ() == null)
        {
            cell.sKFgZ(new TextPartCollection());
        }
        foreach (NodeAxis item in parts)
        {
            NamedContainer part = null;
            // A run contributes its Context2() text.
            if (item is TextRun5 run)
            {
                part = new NamedContainer(run.Context2(), null);
            }
            else if (item is LineBreak)
            {
                // Breaks of kind Superscript, Subscript or SubscriptAnalytical become fixed
                // embedded strings; other break kinds and other item types add no part.
                BreakKind kind = ((LineBreak)item).Z();
                if (kind == BreakKind.Superscript)
                {
                    part = new NamedContainer(EmbeddedStrings.GetString(-1352016235), null);
                }
                else if (kind == BreakKind.Subscript || kind == BreakKind.SubscriptAnalytical)
                {
                    part = new NamedContainer(EmbeddedStrings.GetString(-1352016227), null);
                }
            }
            if (part != null)
            {
                // Formatting comes from the item's own G8FgZ() and is copied field by field onto
                // the part's Details.
                CacheSettings format = item.G8FgZ();
                part.Details.U(format.IsDeferred());
                part.Details.Z(format.IsLocked());
                // The colour falls back to Color.c here, while ApplyCellStyle falls back to
                // Color.q.
                part.Details.Z(DrawingExtensions.ResolveColor(format.GetDefaultMode(), Color.c));
                part.Details.C(format.IsAsync());
                part.Details.Z(format.GetDisplayLabel());
                part.Details.Z(format.GetInterval());
                part.Details.u(format.IsSealed());
                part.Details.y(format.IsForced());
                // Scope 0 clears the underline, 1, 3 to 7 and 9 give a single one, 2 and 8 give a
                // double one; other values set nothing.
                switch (format.GetScope())
                {
                    case (Alignment2)0:
                        part.Details.Z(UnderlineStyle.None);
                        break;
                    case (Alignment2)1:
                    case (Alignment2)3:
                    case (Alignment2)4:
                    case (Alignment2)5:
                    case (Alignment2)6:
                    case (Alignment2)7:
                    case (Alignment2)9:
                        part.Details.Z(UnderlineStyle.Single);
                        break;
                    case (Alignment2)2:
                    case (Alignment2)8:
                        part.Details.Z(UnderlineStyle.Double);
                        break;
                }
                (((Renderer)cell).sKFgZ() as TextPartCollection)!.Add(part);
            }
        }
    }

    /// <summary>
    /// Gathers edges and elements for one page. Each top-level layout group adds its own edges,
    /// with rows shifted by pageOffset, and then its children are walked with CollectNode inside
    /// the group's rectangle. The edge lists are sorted and the sheet grid sized once the page is
    /// done.
    /// </summary>
    private void CollectPage(PathBuilder2 page, Bounds bounds)
    {
        foreach (LayoutGroup item in page.Source().Children())
        {
            // Image nodes are collected as a lazy query chained per group; Export enumerates it
            // only after the whole page has been walked.
            if (images == null)
            {
                images = item.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement);
            }
            else
            {
                images = images.Concat(item.EnumerateAll(false).Where((LinkedNode node) => node is ContainerElement));
            }
            // num and num2 always end up as the group's Z() and C(); num3 and num4 take the
            // group's U() and b() only when those were new edges, and otherwise keep the page
            // rectangle's u() and y().
            double num = bounds.Z();
            double num2 = bounds.C() + pageOffset;
            double num3 = bounds.u();
            double num4 = bounds.y() + pageOffset;
            // Each new edge raises the matching counter and an edge already present is reused;
            // unlike CollectNode, no 0.05 snapping is done here.
            if (!columnEdges.Contains(((LinkedNode)item).GetBounds().Z()))
            {
                columnEdges.Add(((LinkedNode)item).GetBounds().Z());
                columnCount++;
            }
            num = ((LinkedNode)item).GetBounds().Z();
            if (!columnEdges.Contains(((LinkedNode)item).GetBounds().U()))
            {
                columnEdges.Add(((LinkedNode)item).GetBounds().U());
                columnCount++;
                num3 = ((LinkedNode)item).GetBounds().U();
            }
            if (!rowEdges.Contains(((LinkedNode)item).GetBounds().C() + pageOffset))
            {
                rowEdges.Add(((LinkedNode)item).GetBounds().C() + pageOffset);
                rowCount++;
            }
            num2 = ((LinkedNode)item).GetBounds().C() + pageOffset;
            if (!rowEdges.Contains(((LinkedNode)item).GetBounds().b() + pageOffset))
            {
                rowEdges.Add(((LinkedNode)item).GetBounds().b() + pageOffset);
                rowCount++;
                num4 = ((LinkedNode)item).GetBounds().b() + pageOffset;
            }
            // Children are placed inside the group's rectangle, passed as its start values and the
            // differences to its end values.
            foreach (LinkedNode item2 in item.Children())
            {
                CollectNode(item2, new Bounds(num, num2, num3 - num, num4 - num2));
            }
        }
        // Sorting here is what makes the index lookups in ApplyBorders, FillCells and
        // InsertPicture match cell positions.
        ApplyGridSizes();
    }

    /// <summary>
    /// Renders one image element to PNG and places it. offset is added to the element's C() and y()
    /// values so that in single-sheet mode the picture lands on its own page's rows.
    /// </summary>
    private void AddImage(ContainerElement element, double offset)
    {
        ContainerElement4 content = ((LinkedNode)(object)element).GetDefaultValue() as ContainerElement4;
        // The render size is the larger of u() and Z() from the content's Context2().u(),
        // truncated to int, or 200 when the content is not a ContainerElement4 or that value is
        // absent.
        int size = (content == null || !content.Context2().u().HasValue) ? 200 : (int)Math.Max(content.Context2().u().Value.u(), content.Context2().u().Value.Z());
        SKBitmap sKBitmap = renderer.RenderDocument(((LinkedNode)(object)element).GetDefaultValue() as SceneNode2, size, Color.q);
        MemoryStream memoryStream = new MemoryStream();
        // After PNG encoding at quality 100 the position is reset to 0, so the reader starts at
        // the first byte instead of at the end of the written data.
        sKBitmap.Encode(memoryStream, SKEncodedImageFormat.Png, 100);
        memoryStream.Position = 0L;
        MemoryStream z2 = memoryStream;
        // The bounds' Z() and u() are passed as left and right, and C() and y() plus offset as top
        // and bottom.
        double x = ((BoundsSlot)element).GetBounds().Value.Z();
        double y = ((BoundsSlot)element).GetBounds().Value.u();
        double num = ((BoundsSlot)element).GetBounds().Value.C() + offset;
        double num2 = ((BoundsSlot)element).GetBounds().Value.y() + offset;
        InsertPicture(z2, x, y, num, num2);
    }

    /// <summary>
    /// Anchors a picture by two corners: dK takes left and top, dK2 takes right and bottom, each as
    /// a column, a row and offsets into them. For each coordinate the cell is the first edge
    /// strictly greater than the value, and the offset is the distance from the previous edge,
    /// scaled by 9078 and the factor 1.4.
    /// </summary>
    private void InsertPicture(MemoryStream stream, double left, double right, double top, double bottom)
    {
        CacheKey dK = new CacheKey();
        CacheKey dK2 = new CacheKey();
        // Relies on sorted edges. Example: columnEdges 10, 30, 50 and left 18 give index 1 and an
        // offset of (18 - 10) * 9078 * 1.4 = 101673.6, which Convert.ToInt64 rounds to 101674. A
        // value equal to an edge moves to the next cell with offset 0.
        int num = columnEdges.FindIndex((double edge) => edge > left);
        int num2 = columnEdges.FindIndex((double edge) => edge > right);
        int num3 = rowEdges.FindIndex((double edge) => edge > top);
        int num4 = rowEdges.FindIndex((double edge) => edge > bottom);
        float num5 = 1.4f;
        // Past the last edge, counting goes on after the final column in steps of 49. Example:
        // edges 10, 30, 50 and left 150 leave 100 past the end, which becomes index 5 with 2 left
        // over, so the offset is 2 * 9078 * 1.4 = 25412.4, stored as 25412.
        if (num == -1)
        {
            num = columnEdges.Count;
            left -= columnEdges[num - 1];
            while (left > 49.0)
            {
                num++;
                left -= 49.0;
            }
            dK.SetOffset(Convert.ToInt64(left * 9078.0 * (double)num5));
        }
        else
        {
            // Column 0 is measured from 0, since it starts there.
            dK.SetOffset(Convert.ToInt64((left - ((num != 0) ? columnEdges[num - 1] : 0.0)) * 9078.0 * (double)num5));
        }
        if (num2 == -1)
        {
            num2 = columnEdges.Count;
            right -= columnEdges[num2 - 1];
            while (right > 49.0)
            {
                num2++;
                right -= 49.0;
            }
            dK2.SetOffset(Convert.ToInt64(right * 9078.0 * (double)num5));
        }
        else
        {
            dK2.SetOffset(Convert.ToInt64((right - ((num2 != 0) ? columnEdges[num2 - 1] : 0.0)) * 9078.0 * (double)num5));
        }
        // Rows work the same way, stepping 12.75 per extra row past the last row edge.
        if (num3 == -1)
        {
            num3 = rowEdges.Count;
            top -= rowEdges[num3 - 1];
            while (top > 12.75)
            {
                num3++;
                top -= 12.75;
            }
            dK.SetLimit(Convert.ToInt64(top * 9078.0 * (double)num5));
        }
        else
        {
            dK.SetLimit(Convert.ToInt64((top - ((num3 != 0) ? rowEdges[num3 - 1] : 0.0)) * 9078.0 * (double)num5));
        }
        if (num4 == -1)
        {
            num4 = rowEdges.Count;
            bottom -= rowEdges[num4 - 1];
            while (bottom > 12.75)
            {
                num4++;
                bottom -= 12.75;
            }
            dK2.SetLimit(Convert.ToInt64(bottom * 9078.0 * (double)num5));
        }
        else
        {
            dK2.SetLimit(Convert.ToInt64((bottom - ((num4 != 0) ? rowEdges[num4 - 1] : 0.0)) * 9078.0 * (double)num5));
        }
        // Columns and rows past the grid are addressed by index as well; ApplyGridSizes does not
        // size them.
        dK.SetSource(sheet.GetColumns()[num]);
        dK.SetTarget(sheet.GetRows()[num3]);
        dK2.SetSource(sheet.GetColumns()[num2]);
        dK2.SetTarget(sheet.GetRows()[num4]);
        // The PNG stream and both anchors are handed to GetCells().Z together with the PNG image
        // format value.
        sheet.GetCells().Z(stream, (Compression2)0, dK, dK2, ImageFormat3.Png);
    }

    /// <summary>
    /// Places one node inside its parent rectangle, snapping its edges into the grid, and then
    /// either recurses or files the node by type. bounds is read through Z(), u(), C() and y() into
    /// left, right, top and bottom.
    /// </summary>
    private void CollectNode(LinkedNode node, Bounds bounds)
    {
        double left = bounds.Z();
        double right = bounds.u();
        double bottom = bounds.y();
        double top = bounds.C();
        // A node whose U() added to left already reaches right keeps the parent's horizontal span,
        // and its own Z() is not added. Example: parent left 10 and right 60; a node with Z() 5
        // and U() 20 gets left 15 and right 35, while a node with U() 50 keeps 10 to 60 whatever
        // its Z().
        if (left + node.GetBounds().U() != right)
        {
            if (node.GetBounds().Z() != 0.0)
            {
                left += node.GetBounds().Z();
                // A new position within 0.05 of an existing edge takes that edge's exact value, so
                // the exact lookups later still find it; otherwise the position becomes a new edge
                // and the counter rises.
                double num = columnEdges.FirstOrDefault((double edge) => Math.Abs(edge - left) < 0.05);
                // FirstOrDefault returns 0.0 when no edge is close enough, and 0.0 is read as that
                // case.
                if (num == 0.0)
                {
                    columnEdges.Add(left);
                    columnCount++;
                }
                else
                {
                    left = num;
                }
            }
            if (left + node.GetBounds().U() != right)
            {
                right = left + node.GetBounds().U();
                double num2 = columnEdges.FirstOrDefault((double edge) => Math.Abs(edge - right) < 0.05);
                if (num2 == 0.0)
                {
                    columnEdges.Add(right);
                    columnCount++;
                }
                else
                {
                    right = num2;
                }
            }
        }
        // Rows follow the same rules, using C() and b() and the same 0.05 tolerance.
        if (top + node.GetBounds().b() != bottom)
        {
            if (node.GetBounds().C() != 0.0)
            {
                top += node.GetBounds().C();
                double num3 = rowEdges.FirstOrDefault((double edge) => Math.Abs(edge - top) < 0.05);
                if (num3 == 0.0)
                {
                    rowEdges.Add(top);
                    rowCount++;
                }
                else
                {
                    top = num3;
                }
            }
            if (top + node.GetBounds().b() != bottom)
            {
                bottom = top + node.GetBounds().b();
                double num4 = rowEdges.FirstOrDefault((double edge) => Math.Abs(edge - bottom) < 0.05);
                if (num4 == 0.0)
                {
                    rowEdges.Add(bottom);
                    rowCount++;
                }
                else
                {
                    bottom = num4;
                }
            }
        }
        // Container kinds recurse with the snapped rectangle; leaf kinds are filed in a
        // dictionary, and their children are not walked.
        if (node is ChildNode2 child)
        {
            foreach (LinkedNode item in child.Children())
            {
                CollectNode(item, new Bounds(left, top, right - left, bottom - top));
            }
            return;
        }
        // A layout node records its SequenceNode binding as a frame and still recurses, so table
        // cells and controls nested in it are collected too.
        if (node is LayoutNode layout)
        {
            frames[new Bounds(left, top, right - left, bottom - top)] = (((LinkedNode)(object)layout).GetDefaultValue() as SequenceNode)!.Binding();
            foreach (LinkedNode item2 in layout.Children())
            {
                CollectNode(item2, new Bounds(left, top, right - left, bottom - top));
            }
            return;
        }
        if (node is GroupLayout groupLayout)
        {
            foreach (LinkedNode item3 in groupLayout.Children())
            {
                CollectNode(item3, new Bounds(left, top, right - left, bottom - top));
            }
            return;
        }
        // Table cell content is not walked here; FillCells writes it later from the group's own
        // children.
        if (node is TableCell tableCell)
        {
            // Table cells and controls are keyed by their snapped rectangle. A second element with
            // the same rectangle is dropped, while a frame with the same rectangle replaces the earlier one.
            if (!groups.ContainsKey(new Bounds(left, top, right - left, bottom - top)))
            {
                groups.Add(new Bounds(left, top, right - left, bottom - top), ((LinkedNode)(object)tableCell).GetDefaultValue() as GroupNode2);
            }
            return;
        }
        // Flow nodes become controls whose text FillCells writes; nodes of any other type are
        // ignored.
        if (node is FlowLayoutNode flow && !controls.ContainsKey(new Bounds(left, top, right - left, bottom - top)))
        {
            controls.Add(new Bounds(left, top, right - left, bottom - top), (ControlNode)((LinkedNode)(object)flow).GetDefaultValue());
        }
    }

    /// <summary>
    /// Sorts both edge lists and sets each column and row size from the gap to the previous edge,
    /// with the first one measured from 0. Column gaps are multiplied by 50 and row gaps by 21,
    /// then truncated.
    /// </summary>
    private void ApplyGridSizes()
    {
        columnEdges.Sort();
        rowEdges.Sort();
        // Example: column edges 10 and 30.5 give sizes 500 and 1025; row edges 12 and 20 give 252
        // and 168.
        sheet.GetColumns()[0].Z((int)(columnEdges[0] * 50.0));
        for (int i = 1; i < columnEdges.Count; i++)
        {
            sheet.GetColumns()[i].Z((int)((columnEdges[i] - columnEdges[i - 1]) * 50.0));
        }
        sheet.GetRows()[0].Z((int)(rowEdges[0] * 21.0));
        for (int j = 1; j < rowEdges.Count; j++)
        {
            sheet.GetRows()[j].Z((int)((rowEdges[j] - rowEdges[j - 1]) * 21.0));
        }
    }
}
