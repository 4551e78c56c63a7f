/*
 * Turns a parsed list of drawing records into an SKBitmap by replaying them in order against one
 * Skia canvas. An ImageHeader2 record creates the bitmap and canvas. Until one arrives, any record
 * that touches the canvas throws on the null reference, and the catch around each record drops it
 * and moves on. Create records store pens, brushes and fonts in three dictionaries keyed by object
 * index, select records make one current, and shape records draw with the current brush and pen.
 * Path records build a shared SKPath that a fill record paints, and transform records rebuild the
 * canvas matrix on top of the page's down-scaling factor.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;

internal sealed class CanvasRenderer
{
    /// <summary>
    /// Returns null when no ImageHeader2 record is present. If several appear, each one replaces
    /// the bitmap and canvas, so only drawing after the last header ends up in the returned image.
    /// </summary>
    public static SKBitmap Render(RecordListReader pdfPageToRenderInImage)
    {
        SKPaint textPaint;
        SKPaint paint;

        SKCanvas canvas = null;
        SKPath path = null;
        // Created objects are looked up by the index their record carries. Dictionary.Add throws
        // on a repeated index, so a second create with a live index is dropped by the catch and
        // the first object stays.
        Dictionary<int, SKPaint> SkPens = new Dictionary<int, SKPaint>();
        Dictionary<int, SKPaint> SkBrushes = new Dictionary<int, SKPaint>();
        Dictionary<int, SKPaint> SkFonts = new Dictionary<int, SKPaint>();
        SKBitmap returnedImageWithPage = null;

        // paint is the current brush, skPen the current pen and textPaint the current font. The
        // polygon, polyline and Bezier branches and the text branch reset them to null after
        // drawing, so each selection draws once unless it is selected again.
        textPaint = null;
        paint = null;
        SKPaint skPen = null;

        // Stays 1 unless the page must be shrunk. The transform branches reapply it after
        // resetting the matrix, so later records keep drawing at the reduced size.
        float scale = 1;
        var imageScale = 10000; // Control maximum width/height of image
        // Fill rule used when a path is filled. It changes only through SetPolyFillModeRecord and
        // starts as Winding.
        SKPathFillType clipMode = SKPathFillType.Winding;
        foreach (var p in pdfPageToRenderInImage.GetRecords())
        {
            try /*excption for the cases when we receive incomplete consequence of commands sometimes from super sophisticated PDFs*/
            {

                // These record types are recognised but have no effect on the output, and the
                // continue moves straight to the next record.
                if (p is AlphaBlendRecord ||
                    p is BitBltRecord ||
                    p is StretchBltRecord ||
                    p is ChunkRecord ||
                    p is DeviceBitmapRecord ||
                    p is MaskBltRecord ||
                    p is TransparentBltRecord ||
                    p is PlgBltRecord ||
                    p is StretchDiBitsRecord ||
                    p is RecordEntry ||
                    p is BinaryRecord ||
                    p is SelectClipPathRecord ||
                    p is SetMetaRecord ||
                    p is CommentRecord ||
                    p is PathRecord ||
                    p is EndPathRecord ||
                    p is RestoreDcRecord ||
                    p is SaveDcRecord ||
                    p is SetBkColorRecord ||
                    p is FlagRecord ||
                    p is SetBrushOriginRecord ||
                    p is SetIcmModeRecord ||
                    p is SetLayoutRecord ||
                    p is SetRop2Record ||
                    p is SetStretchBltModeRecord ||
                    p is SetViewportOrgRecord ||
                    p is BinaryRecord5)
                {
                    continue;
                }
                else if (p is DrawImageRecord bmp)
                {
                    // Copies the source rectangle of the record's image into the destination
                    // rectangle. Both rectangles are in current canvas coordinates, so the page
                    // scale and world transform apply to the destination too.
                    canvas.DrawBitmap(bmp.GetImage().GetBitmap(),
                        new SKRect((float)bmp.SourceLeft(), (float)bmp.SourceTop(), (float)bmp.SourceRight(), (float)bmp.SourceBottom()),
                        new SKRect((float)bmp.DestLeft(), (float)bmp.DestTop(), (float)bmp.DestRight(), (float)bmp.DestBottom()),
                        null);
                }
                else if (p is ImageHeader2 session)
                {
                    // Ensure image dimensions are not too large, causing crashes or slow performance in converting page to image process
                    if (Math.Max(session.FirstBlock().Right() - session.FirstBlock().Left(), session.FirstBlock().Bottom() - session.FirstBlock().Top()) < imageScale)
                    {
                        // Bitmap size is the first block's width and height. For example, Left 0,
                        // Right 800, Top 0, Bottom 600 gives an 800 by 600 white page drawn at
                        // scale 1.
                        returnedImageWithPage = new SKBitmap(session.FirstBlock().Right() - session.FirstBlock().Left(), session.FirstBlock().Bottom() - session.FirstBlock().Top(), false);
                        canvas = new SKCanvas(returnedImageWithPage);
                        canvas.Clear(new SKColor(255, 255, 255));
                    }

                    else
                    {
                        // Larger pages are drawn 10000 pixels tall, and the width follows the
                        // block's proportions with integer division. A block 20000 wide and 40000
                        // high gives 10000 * 20000 / 40000 = 5000, so the bitmap is 5000 by 10000.
                        returnedImageWithPage = new SKBitmap(imageScale * (session.FirstBlock().Right() - session.FirstBlock().Left()) / (session.FirstBlock().Bottom() - session.FirstBlock().Top()), imageScale, false);
                        canvas = new SKCanvas(returnedImageWithPage);
                        canvas.Clear(new SKColor(255, 255, 255));
                        // The same ratio becomes the canvas scale, 10000 / 40000 = 0.25 in that
                        // example, so record coordinates in page units land inside the smaller
                        // bitmap.
                        scale =(float)imageScale / (session.FirstBlock().Bottom() - session.FirstBlock().Top());
                        canvas.Scale(scale);
                    }

                }
                // We are about to write down a text with the current text paint.
                else if (p is DrawingRecord txtTps)
                {
                    // Records of kind Compatible are skipped without drawing and without clearing
                    // the current font.
                    if (txtTps.Kind() == GraphicsMode.Compatible) continue;
                    // Text is drawn at the origin, so its position comes only from the canvas
                    // matrix set by earlier transform records. The font is then cleared, so the
                    // next text needs another SelectObject.
                    canvas.DrawText(txtTps.Style().GetText(), new SKPoint(0.0f, 0.0f), textPaint);
                    textPaint = null;
                }
                // Fill the path with the color or image.
                else if (p is RecordWrapper)
                {
                    // Fills the path built since BeginPath with the current brush and the current
                    // fill rule. Unlike the shape branches, this keeps both the path and the
                    // brush, so later records can extend the same path and fill it again.
                    if (path == null || paint == null) continue;
                    path.FillType = clipMode;
                    canvas.DrawPath(path, paint);
                }
                // Continue path. Draw continuous line to the current coordinates x,y
                else if (p is LineToRecord)
                {
                    // Line records only extend a path opened by BeginPath; without one they are
                    // ignored.
                    if (path == null) continue;
                    // Path.LineTo function adds a line segment to the path.
                    path.LineTo((float)((LineToRecord)p).Point().X(), (float)((LineToRecord)p).Point().Y());
                }
                // Draw a bezier curve with the points supplied
                else if (p is RecordWithEntries)
                {
                    // Entry 0 is the start point, and each following group of three is control,
                    // control, end. With 7 entries the loop runs for i = 3 and 6 and adds two
                    // curves; with 8, the last entry forms no full group and is left out.
                    SKPath bezierPath = new SKPath();
                    bezierPath.MoveTo(new SKPoint((float)((RecordWithEntries)p).GetEntries()[0].X(), (float)((RecordWithEntries)p).GetEntries()[0].Y()));
                    for (int i = 3; i < ((RecordWithEntries)p).GetEntryCount(); i += 3)
                    {
                        bezierPath.CubicTo(new SKPoint((float)((RecordWithEntries)p).GetEntries()[i - 2].X(), (float)((RecordWithEntries)p).GetEntries()[i - 2].Y()),
                                new SKPoint((float)((RecordWithEntries)p).GetEntries()[i - 1].X(), (float)((RecordWithEntries)p).GetEntries()[i - 1].Y()),
                                new SKPoint((float)((RecordWithEntries)p).GetEntries()[i].X(), (float)((RecordWithEntries)p).GetEntries()[i].Y()));
                    }

                    // Fills with the brush first and then strokes with the pen, so the outline
                    // lies on top of the fill. Each paint is cleared after one use.
                    if (paint != null)
                    {
                        canvas.DrawPath(bezierPath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(bezierPath, skPen);
                    skPen = null;
                }
                else if (p is EmfPolyBezierRecord)
                {
                    // Same construction as the branch above, reading the record's point list
                    // instead of its entries.
                    SKPath bezierPath = new SKPath();
                    bezierPath.MoveTo(new SKPoint((float)((EmfPolyBezierRecord)p).GetPoints()[0].X(), (float)((EmfPolyBezierRecord)p).GetPoints()[0].Y()));
                    for (int i = 3; i < ((EmfPolyBezierRecord)p).GetPointCount(); i += 3)
                    {
                        bezierPath.CubicTo(new SKPoint((float)((EmfPolyBezierRecord)p).GetPoints()[i - 2].X(), (float)((EmfPolyBezierRecord)p).GetPoints()[i - 2].Y()),
                                new SKPoint((float)((EmfPolyBezierRecord)p).GetPoints()[i - 1].X(), (float)((EmfPolyBezierRecord)p).GetPoints()[i - 1].Y()),
                                new SKPoint((float)((EmfPolyBezierRecord)p).GetPoints()[i].X(), (float)((EmfPolyBezierRecord)p).GetPoints()[i].Y()));
                    }

                    if (paint != null)
                    {
                        canvas.DrawPath(bezierPath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(bezierPath, skPen);
                    skPen = null;
                }
                // Draw a bezier curve with current points (using x2,y2 and x3,y3 as the next two control points)
                else if (p is PolyBezierTo16Record)
                {
                    // The curves continue from the path's current point, so each group of three
                    // points (control, control, end) adds one curve. With 6 points, i takes 2 and
                    // 5.
                    if (path == null) continue;
                    for (int i = 2; i < ((PolyBezierTo16Record)p).PointCount(); i += 3)
                    {
                        path.CubicTo(new SKPoint((float)((PolyBezierTo16Record)p).Points()[i - 2].X(), (float)((PolyBezierTo16Record)p).Points()[i - 2].Y()),
                                new SKPoint((float)((PolyBezierTo16Record)p).Points()[i - 1].X(), (float)((PolyBezierTo16Record)p).Points()[i - 1].Y()),
                                new SKPoint((float)((PolyBezierTo16Record)p).Points()[i].X(), (float)((PolyBezierTo16Record)p).Points()[i].Y()));
                    }
                }
                else if (p is ItemListRecord2)
                {
                    // Same grouping as PolyBezierTo16Record, appended to the open path.
                    if (path == null) continue;
                    for (int i = 2; i < ((ItemListRecord2)p).RecordCount(); i += 3)
                    {
                        path.CubicTo(new SKPoint((float)((ItemListRecord2)p).Items()[i - 2].X(), (float)((ItemListRecord2)p).Items()[i - 2].Y()),
                                new SKPoint((float)((ItemListRecord2)p).Items()[i - 1].X(), (float)((ItemListRecord2)p).Items()[i - 1].Y()),
                                new SKPoint((float)((ItemListRecord2)p).Items()[i].X(), (float)((ItemListRecord2)p).Items()[i].Y()));
                    }
                }
                // Draw a closed polygon with the points supplied
                else if (p is PolygonRecord polygon)
                {
                    SKPath polygonPath = new SKPath();
                    SKPoint[] polygonPoints = new SKPoint[(int)polygon.PointCount()];
                    for (int i = 0; i < polygon.PointCount(); i++)
                    {
                        polygonPoints[i] = new SKPoint((float)polygon.Points()[i].X(), (float)polygon.Points()[i].Y());
                    }
                    // With close set, AddPoly joins the last point back to the first, so the
                    // outline is closed even when the record does not repeat its start point.
                    polygonPath.AddPoly(polygonPoints, true);

                    if (paint != null)
                    {
                        canvas.DrawPath(polygonPath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(polygonPath, skPen);
                    skPen = null;
                }
                else if (p is PolygonRecord2 polygon2)
                {
                    // Same polygon handling for the record type that exposes GetPoints and
                    // GetPointCount.
                    SKPath polygonPath = new SKPath();
                    SKPoint[] polygonPoints = new SKPoint[(int)polygon2.GetPointCount()];
                    for (int i = 0; i < polygon2.GetPointCount(); i++)
                    {
                        polygonPoints[i] = new SKPoint((float)polygon2.GetPoints()[i].X(), (float)polygon2.GetPoints()[i].Y());
                    }
                    polygonPath.AddPoly(polygonPoints, true);

                    if (paint != null)
                    {
                        canvas.DrawPath(polygonPath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(polygonPath, skPen);
                    skPen = null;
                }
                // Draw a polyline with the points supplied
                else if (p is Polyline16Record polyline)
                {
                    SKPath polylinePath = new SKPath();
                    // The first point starts the contour with MoveTo and each later point adds a
                    // segment. The contour is left open, so the pen strokes only the listed
                    // segments.
                    for (int i = 0; i < polyline.RecordCount(); i++)
                    {
                        if (i == 0)
                            polylinePath.MoveTo((float)polyline.Points()[i].X(), (float)polyline.Points()[i].Y());
                        else
                            polylinePath.LineTo((float)polyline.Points()[i].X(), (float)polyline.Points()[i].Y());
                    }

                    if (paint != null)
                    {
                        canvas.DrawPath(polylinePath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(polylinePath, skPen);
                    skPen = null;
                }
                else if (p is RecordBlock2 polylineBlock)
                {
                    // Same polyline handling for the record that lists its points through
                    // Records().
                    SKPath polylinePath = new SKPath();
                    for (int i = 0; i < polylineBlock.RecordCount(); i++)
                    {
                        if (i == 0)
                            polylinePath.MoveTo((float)polylineBlock.Records()[i].X(), (float)polylineBlock.Records()[i].Y());
                        else
                            polylinePath.LineTo((float)polylineBlock.Records()[i].X(), (float)polylineBlock.Records()[i].Y());
                    }

                    if (paint != null)
                    {
                        canvas.DrawPath(polylinePath, paint);
                        paint = null;
                    }

                    if (skPen == null) continue;
                    canvas.DrawPath(polylinePath, skPen);
                    skPen = null;
                }
                // Continue the current path with lines to the points supplied
                else if (p is Polyline16Record2 polylineTo)
                {
                    // Unlike the polyline branches above, these records start no new contour: each
                    // point is a LineTo from the path's current point.
                    if (path == null) continue;
                    for (int i = 0; i < polylineTo.Count(); i++)
                    {
                        path.LineTo((float)polylineTo.Points()[i].X(), (float)polylineTo.Points()[i].Y());
                    }
                }
                else if (p is PolylineToRecord polylineTo2)
                {
                    if (path == null) continue;
                    for (int i = 0; i < polylineTo2.PointCount(); i++)
                    {
                        path.LineTo((float)polylineTo2.Points()[i].X(), (float)polylineTo2.Points()[i].Y());
                    }
                }
                // Create Fill Paint Object - Create a brush to draw from
                else if (p is CreateBrushIndirectRecord)
                {
                    SKPaint skFill = new SKPaint();
                    skFill.Style = SKPaintStyle.Fill;
                    // Red, green and blue come from the record; the three-argument SKColor makes
                    // the colour fully opaque.
                    skFill.Color = new SKColor(((CreateBrushIndirectRecord)p).GetLogBrush().Color().Red(), ((CreateBrushIndirectRecord)p).GetLogBrush().Color().Green(), ((CreateBrushIndirectRecord)p).GetLogBrush().Color().Blue());
                    SkBrushes.Add((int)((CreateBrushIndirectRecord)p).GetBrushIndex(), skFill);
                }
                // Create Text Paint Object - Create a text object using the font and size requested
                else if (p is CreateFontRecord)
                {
                    // Weight, width and slant come from the font descriptor, and any nonzero
                    // Italic value selects the italic slant.
                    SKFontStyle fontStyle = new SKFontStyle(((CreateFontRecord)p).FontDefinition().LogFont().Descriptor().Weight(), 
                                                             ((CreateFontRecord)p).FontDefinition().LogFont().Descriptor().Width(), 
                                                             ((CreateFontRecord)p).FontDefinition().LogFont().Descriptor().Italic() == 0 ? SKFontStyleSlant.Upright : SKFontStyleSlant.Italic);

                    // The typeface is looked up by face name with that style. Text size is half
                    // the absolute descriptor height, so a height of 24 or -24 both give size 12.
                    var paintText = new SKPaint(new SKFont(SKTypeface.FromFamilyName(((CreateFontRecord)p).FontDefinition().LogFont().Descriptor().FaceName(), fontStyle), Math.Abs(((CreateFontRecord)p).FontDefinition().LogFont().Descriptor().Height()) / 2, 1, 0));

                    // StrokeAndFill fills and outlines the glyphs with the same colour.
                    paintText.Style = SKPaintStyle.StrokeAndFill;
                    SkFonts.Add((int)((CreateFontRecord)p).Index(), paintText);
                }
                // Create Pen Object - And store for later on
                else if (p is PenRecord)
                {
                    var skPaintPen = new SKPaint();
                    skPaintPen.Style = SKPaintStyle.Stroke;
                    skPaintPen.Color = new SKColor(((PenRecord)p).BrushInfo().Color().Red(), ((PenRecord)p).BrushInfo().Color().Green(), ((PenRecord)p).BrushInfo().Color().Blue());
                    // Width is in record coordinates, so the canvas scale and world transform also
                    // scale the stroke.
                    skPaintPen.StrokeWidth = (float)((PenRecord)p).BrushInfo().Width();
                    // The flags are checked in turn. When both join flags are set Bevel wins, when
                    // both cap flags are set Square wins, and with neither flag set the paint
                    // keeps Skia's default join and cap.
                    if ((((PenRecord)p).BrushInfo().Style() & PenStyleFlags.JoinMiter) == PenStyleFlags.JoinMiter) { skPaintPen.StrokeJoin = SKStrokeJoin.Miter; }
                    if ((((PenRecord)p).BrushInfo().Style() & PenStyleFlags.JoinBevel) == PenStyleFlags.JoinBevel) { skPaintPen.StrokeJoin = SKStrokeJoin.Bevel; }
                    if ((((PenRecord)p).BrushInfo().Style() & PenStyleFlags.EndCapFlat) == PenStyleFlags.EndCapFlat) { skPaintPen.StrokeCap = SKStrokeCap.Butt; }
                    if ((((PenRecord)p).BrushInfo().Style() & PenStyleFlags.EndCapSquare) == PenStyleFlags.EndCapSquare) { skPaintPen.StrokeCap = SKStrokeCap.Square; }

                    SkPens.Add((int)((PenRecord)p).Handle(), skPaintPen);
                }
                // Release a previously created font, pen or brush
                else if (p is DeleteObjectRecord eoe)
                {
                    // The dictionaries are searched fonts, then pens, then brushes, and only the
                    // first one holding the index loses its entry. If the deleted object is the
                    // current selection, that selection is cleared too, so later drawing cannot
                    // use it.
                    if (SkFonts.ContainsKey((int)eoe.Index()))
                    {
                        if (textPaint == SkFonts[(int)eoe.Index()]) { textPaint = null; }
                        SkFonts.Remove((int)eoe.Index());
                    }
                    else if (SkPens.ContainsKey((int)eoe.Index()))
                    {
                        if (skPen == SkPens[(int)eoe.Index()]) { skPen = null; }
                        SkPens.Remove((int)eoe.Index());
                    }
                    else if (SkBrushes.ContainsKey((int)eoe.Index()))
                    {
                        if (paint == SkBrushes[(int)eoe.Index()]) { paint = null; }
                        SkBrushes.Remove((int)eoe.Index());
                    }
                }
                // Selects the Font, Pen or Brush Object created previously to draw with
                else if (p is SelectObjectRecord)
                {
                    // Created objects are searched in the same order as on delete. Only when no
                    // dictionary holds the index is it read as a stock object.
                    if (SkFonts.ContainsKey((int)((SelectObjectRecord)p).Index()))
                    {
                        textPaint = SkFonts[(int)((SelectObjectRecord)p).Index()];
                    }
                    else if (SkPens.ContainsKey((int)((SelectObjectRecord)p).Index()))
                    {
                        var skPen1 = SkPens[(int)((SelectObjectRecord)p).Index()];
                        skPen = skPen1;
                    }
                    else if (SkBrushes.ContainsKey((int)((SelectObjectRecord)p).Index()))
                    {
                        var skPaint = SkBrushes[(int)((SelectObjectRecord)p).Index()];
                        paint = skPaint;
                    }
                    else
                    {
                        // Each stock selection builds a new paint. Listed fonts become the default
                        // typeface at size 12, pens are zero-width strokes in black, transparent
                        // or white, and brushes are solid fills from black through greys to white.
                        // A stock value with no case leaves the current selection unchanged.
                        switch ((StockObject)((SelectObjectRecord)p).Index())
                        {
                            case StockObject.OemFixedFont:
                            case StockObject.AnsiFixedFont:
                            case StockObject.AnsiVarFont:
                            case StockObject.SystemFont:
                            case StockObject.DeviceDefaultFont:
                            case StockObject.SystemFixedFont:
                            case StockObject.DefaultGuiFont:
                                textPaint = new SKPaint(new SKFont(SKTypeface.Default, 12, 1, 0));
                                break;
                            case StockObject.BlackPen:
                            case StockObject.DcPen:
                                skPen = new SKPaint();
                                skPen.Style = SKPaintStyle.Stroke;
                                skPen.Color = new SKColor(0, 0, 0);
                                break;
                            case StockObject.NullPen:
                                skPen = new SKPaint();
                                skPen.Style = SKPaintStyle.Stroke;
                                skPen.Color = SKColors.Transparent;
                                break;
                            case StockObject.WhitePen:
                                skPen = new SKPaint();
                                skPen.Style = SKPaintStyle.Stroke;
                                skPen.Color = new SKColor(255, 255, 255);
                                break;
                            case StockObject.BlackBrush:
                            case StockObject.DcBrush:
                                paint = new SKPaint();
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = new SKColor(0, 0, 0);
                                break;
                            case StockObject.DkGrayBrush:
                                paint = new SKPaint();
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = new SKColor(169, 169, 169);
                                break;
                            case StockObject.GrayBrush:
                                paint = new SKPaint();
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = new SKColor(192, 192, 192);
                                break;
                            case StockObject.LtGrayBrush:
                                paint = new SKPaint();
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = new SKColor(211, 211, 211);
                                break;
                            case StockObject.WhiteBrush:
                                paint = new SKPaint();
                                paint.Style = SKPaintStyle.Fill;
                                paint.Color = new SKColor(255, 255, 255);
                                break;
                        }
                    }
                }
                // Create a path object, we will use this object to execute the drawing and then finally paint the path to the screen
                else if (p is BeginPathRecord)
                {
                   // A new path replaces any previous path that was never filled. Later MoveTo,
                   // LineTo, Bezier-to, polyline-to, close and fill records work on this one.
                   path =  new SKPath(); // Create new path to start pushing points to
                }
                // Closes the current path object = creates a closed shape
                else if (p is EmptyRecord3)
                {
                    // Closing ends the current contour, so a later stroke also draws a segment
                    // from its last point back to its start.
                    path.Close();
                }
                // MoveTo the coordinates specified, in the next command we will be drawing a line from this location, we use te move to command to update the current position
                else if (p is MoveToRecord)
                {
                    var skPoint = new SKPoint((float)((MoveToRecord)p).Payload().X(), (float)((MoveToRecord)p).Payload().Y());
                    if (path == null) continue;
                    // MoveTo starts a new contour, so the next line or curve record begins at this
                    // point.
                    path.MoveTo(skPoint);
                }
                // Set a mitre value for the line caps, defines how a join is drawn between two intersecting lines.
                else if (p is SetMiterLimitRecord)
                {
                    if (skPen == null) continue;
                    // Only the pen selected now gets this limit; a pen selected later keeps its
                    // own miter value.
                    skPen.StrokeMiter = (float)((SetMiterLimitRecord)p).Limit();
                }
                // Get clipmode Fill style
                else if (p is SetPolyFillModeRecord)
                {
                    PolyFillMode strokeFillMode = ((SetPolyFillModeRecord)p).RecordType();
                    // Alternate maps to even-odd and Winding to nonzero winding. Any other value
                    // keeps the previous rule, which takes effect at the next path fill.
                    switch (strokeFillMode)
                    {
                        case PolyFillMode.Alternate:
                            clipMode = SKPathFillType.EvenOdd;
                            break;
                        case PolyFillMode.Winding:
                            clipMode = SKPathFillType.Winding;
                            break;
                    }
                }
                // Set text alignment
                else if (p is SetTextAlignRecord balm)
                {
                    if (textPaint == null) continue;
                    // Alignment is reset to Left and then compared by exact equality, so a flag
                    // value that combines Center or Right with other bits leaves the text
                    // left-aligned. The change is made on the stored font object, so the font
                    // keeps this alignment when it is selected again.
                    textPaint.TextAlign = SKTextAlign.Left;
                    if (balm.GetTextAlignment() == TextAlignFlags.Center)
                    {
                        textPaint.TextAlign = SKTextAlign.Center;
                    }
                    if (balm.GetTextAlignment() == TextAlignFlags.Right)
                    {
                        textPaint.TextAlign = SKTextAlign.Right;
                    }
                }
                // Sets the text color
                else if (p is ContentRecord tcur)
                {
                    // The colour is written onto the stored font object itself. With no font
                    // selected the call throws and the record is dropped.
                    textPaint.Color = new SKColor(tcur.Body().Red(), tcur.Body().Green(), tcur.Body().Blue());
                }
                // Replace the transformation matrix of the canvas
                else if (p is ModifyWorldTransformRecord)
                {
                    // Only the LeftMultiply and Set modes are handled; any other mode leaves the
                    // canvas matrix as it is.
                    switch (((ModifyWorldTransformRecord)p).Mode())
                    {
                        case TransformMode.LeftMultiply:
                            {
                                // No reset here: Concat applies the record's transform on top of the current one.
                                SKMatrix units = new SKMatrix(((ModifyWorldTransformRecord)p).Transform().M11(), ((ModifyWorldTransformRecord)p).Transform().M21(), ((ModifyWorldTransformRecord)p).Transform().Dx(), ((ModifyWorldTransformRecord)p).Transform().M12(), ((ModifyWorldTransformRecord)p).Transform().M22(), ((ModifyWorldTransformRecord)p).Transform().Dy(), 0, 0, 1);
                                canvas.Concat(ref units);
                            }
                            break;
                        case TransformMode.Set:
                            {
                                // Set discards earlier transforms but restores the page scale
                                // first, so the record's matrix applies inside the shrunken page.
                                // With scale 0.25, a Dx of 400 moves drawing 100 pixels.
                                canvas.ResetMatrix();
                                canvas.Scale(scale);
                                // M11, M21 and Dx fill Skia's first row and M12, M22 and Dy its
                                // second. A point therefore maps to x' = M11·x + M21·y + Dx and y'
                                // = M12·x + M22·y + Dy.
                                SKMatrix units = new SKMatrix(((ModifyWorldTransformRecord)p).Transform().M11(), ((ModifyWorldTransformRecord)p).Transform().M21(), ((ModifyWorldTransformRecord)p).Transform().Dx(), ((ModifyWorldTransformRecord)p).Transform().M12(), ((ModifyWorldTransformRecord)p).Transform().M22(), ((ModifyWorldTransformRecord)p).Transform().Dy(), 0, 0, 1);
                                canvas.Concat(ref units);
                            }
                            break;
                    }

                }
                // Retreive the tranformation matix and pass this to the canvas for rendering
                else if (p is EmfSetWorldTransform)
                {
                    // Works like the Set mode above: reset, reapply the page scale, then apply the
                    // record's matrix with the same element mapping.
                    canvas.ResetMatrix();
                    canvas.Scale(scale);
                    SKMatrix units = new SKMatrix(((EmfSetWorldTransform)p).Transform().M11(), ((EmfSetWorldTransform)p).Transform().M21(), ((EmfSetWorldTransform)p).Transform().Dx(), ((EmfSetWorldTransform)p).Transform().M12(), ((EmfSetWorldTransform)p).Transform().M22(), ((EmfSetWorldTransform)p).Transform().Dy(), 0, 0, 1);
                    canvas.Concat(ref units);
                }
            }
            catch
            {

            }
        }
        return returnedImageWithPage;
    }
}
