/*
 * Renders one page of a record stream onto DrawTarget, scaling the header's extent to fit the
 * given bounds. Records are walked in order as a state machine. Creation records store paints in
 * handle-keyed tables, and selection records make one of them current. Transform and save/restore
 * records change the working matrix, and shape records become paths. A begin-path record opens a
 * path that later shape records add to until a close-path record fills it; outside a path each
 * shape is closed and drawn at once, and each paint used is then cleared.
 */
using System.Collections.Generic;

internal sealed class PageRenderer
{
    /// <summary>
    /// The painter every shape is drawn on; DrawSkiaPath receives the path, the paint and the
    /// working transform as it stands at that moment.
    /// </summary>
    internal DocumentPainter DrawTarget;

    internal PageRenderer( DocumentPainter a_List0 )
    {
        this.DrawTarget = a_List0;
    }

    /// <summary>
    /// Draws the records of stream into bounds, so the record order decides which paint and
    /// transform each shape gets. pageMarginsPercent gives per-side margins as percentages of the
    /// header extent; those margins fall outside bounds.
    /// </summary>
    internal void RenderPage( System.IO.Stream stream, PrivovanSoft.Document.Drawing.Rectangle bounds, Matrix cm, PrivovanSoft.Document.Padding? pageMarginsPercent )
    {
        DocumentReader reader = DocumentReader.Load( stream );
        // The first header record supplies the source extent that both scale factors divide by.
        var header = ( FileHeaderRecord )reader.Records().Find( e => e is FileHeaderRecord );
        double s;
        if ( !pageMarginsPercent.HasValue )
            s = bounds.Width / ( header.Bounds().Right() - header.Bounds().Left() );//coefficient of scale.
        else
        {
            // With margins only the inner width is mapped: header width 1000 with Left 10 and
            // Right 10 gives 1000 / 100 * 80 = 800, so bounds.Width 500 gives s = 0.625.
            s = bounds.Width / ( ( header.Bounds().Right() - header.Bounds().Left() ) / 100 * ( 100 - pageMarginsPercent.Value.Left - pageMarginsPercent.Value.Right ) );
        }
        double s1;
        // The vertical factor uses the header height with the Top and Bottom margins, so width and
        // height may scale differently.
        if ( !pageMarginsPercent.HasValue )
            s1 = bounds.Height / ( header.Bounds().Bottom() - header.Bounds().Top() );
        else
            s1 = bounds.Height / ( ( header.Bounds().Bottom() - header.Bounds().Top() ) / 100 * ( 100 - pageMarginsPercent.Value.Top - pageMarginsPercent.Value.Bottom ) );
        // Scale and Translate are called on the caller's cm, which then serves as the base page
        // transform that later Set and world-transform records reset to.
        cm.Scale( s, s1 );
        // The shift is the left and top margins in header units: a header width of 1000 with Left
        // 10 gives -100 horizontally.
        if ( pageMarginsPercent.HasValue )
            cm.Translate( -( header.Bounds().Right() - header.Bounds().Left() ) * pageMarginsPercent.Value.Left / 100,
                -( header.Bounds().Bottom() - header.Bounds().Top() ) * pageMarginsPercent.Value.Top / 100 );
        // cm1 is the working transform passed to every draw; transform and restore records change
        // it, while cm stays as the base.
        Matrix cm1 = cm.Clone();
        // Created paints are kept by integer handle, one table per kind, until a release record
        // removes them; selection records look them up here.
        Dictionary<int, ShimSkiaSharp.SKPaint> stroke = new Dictionary<int, ShimSkiaSharp.SKPaint>();
        Dictionary<int, ShimSkiaSharp.SKPaint> fill = new Dictionary<int, ShimSkiaSharp.SKPaint>();
        Dictionary<int, ShimSkiaSharp.SKPaint> text = new Dictionary<int, ShimSkiaSharp.SKPaint>();
        // The selected paints; a null paint means that draw step is skipped for the next shape.
        ShimSkiaSharp.SKPaint currentTextPaint, currentFillPaint, currentStrokePaint;
        currentTextPaint = currentFillPaint = currentStrokePaint = null;
        // Path opened by a begin-path record; while it is non-null, shape records add to it
        // instead of drawing at once.
        ShimSkiaSharp.SKPath closedPath = null;
        // Stack of saved copies of cm1, pushed by save records and cut back by restore records.
        List<Matrix> list = new List<Matrix>();
        // Current position, changed only by move records; a newly begun path starts here.
        ShimSkiaSharp.SKPoint cur = new ShimSkiaSharp.SKPoint( 0, 0 );
        // Applied to each path just before it is drawn, and kept until a fill-rule record changes
        // it.
        ShimSkiaSharp.SKPathFillType fillRule = ShimSkiaSharp.SKPathFillType.Winding;

        // Records are handled strictly in stream order, because each one reads or changes the
        // paint, path and transform state left by the ones before it.
        foreach ( var b1 in reader.Records() )
        {
            // An exception from one record is caught below, so that record is dropped and the loop
            // goes on with whatever state it had already changed.
            try
            {
                if ( b1 is AlphaBlendRecord || b1 is BitBltRecord2 || b1 is GroupBegin || b1 is GroupEnd || b1 is SetDibitsToDeviceRecord || b1 is ImageDrawB || b1 is StretchDibitsRecord || b1 is TransparentBltRecord || b1 is MarkerA || b1 is BrushItem || b1 is ImageBatchItem || b1 is ClipItem || b1 is HatchItem || b1 is NoOpRecord || b1 is CommentItem || b1 is NoOpItemAl || b1 is FileHeaderRecord )
                    //Don't need these objects for our work.
                    continue;
                else if ( b1 is AngleArcRecord || b1 is ArcRecord || b1 is ArcToRecord )
                    continue;
                else if ( b1 is CompoundRecord || b1 is NoOpItemB || b1 is NoOpItemC )
                    continue;
                else if ( b1 is TextItem )
                {
                    var textItem = b1 as TextItem;
                    // Text records draw nothing; one not in compatible mode only clears the
                    // selected text paint, so later text colour records do nothing until a font is
                    // selected again.
                    if ( textItem.GraphicsMode() == TextMode.Compatible )
                        continue;
                    else
                        currentTextPaint = null;
                }
                else if ( b1 is GlyphRun )
                {
                    var glyphRun = b1 as GlyphRun;
                    if ( glyphRun.GraphicsMode() == TextMode.Compatible )
                        continue;
                    else
                        currentTextPaint = null;
                }
                else if ( b1 is ClosePathItem )
                { //Fill current path.
                    // Closing fills the built path with the current fill paint only; no stroke is
                    // drawn here, and with no fill paint the path is just dropped.
                    if ( closedPath != null && currentFillPaint != null )
                    {
                        closedPath.FillType = fillRule;
                        this.DrawTarget.DrawSkiaPath( closedPath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    // The path is discarded either way, so shape records after this draw on their
                    // own again.
                    closedPath = null;
                }
                else if ( b1 is NoOpItemD || b1 is RegionRecord || b1 is NoOpItemF )
                    continue;
                else if ( b1 is LineToRecord )
                {
                    var w = b1 as LineToRecord;
                    // Outside a path a line record is ignored, and it does not move the current
                    // position.
                    if ( closedPath != null )
                        closedPath.LineTo( ( float )w.WordCount().X(), ( float )w.WordCount().Y() );
                }
                else if ( b1 is NoOpItemG || b1 is NoOpItemH )
                    continue;
                else if ( b1 is CubicPathItem )
                {
                    var x = b1 as CubicPathItem;
                    if ( closedPath != null )
                    {
                        // Inside a path the points are appended as a new subpath starting at point
                        // 0, and nothing is drawn yet.
                        closedPath.MoveTo( ( float )x.Points()[0].X(), ( float )x.Points()[0].Y() );
                        // After the first point they come in threes, two controls and one end:
                        // with 7 points i takes 3 and 6, giving curves through points 1-3 and 4-6;
                        // leftover points are ignored.
                        for ( int i = 3; i < x.PointCount(); i += 3 )
                        {
                            closedPath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                               ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                                ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                        }
                        continue;
                    }
                    // Outside a path the curve becomes its own closed shape, filled first and then
                    // stroked.
                    var lpath = new ShimSkiaSharp.SKPath();
                    lpath.MoveTo( ( float )x.Points()[0].X(), ( float )x.Points()[0].Y() );
                    for ( int i = 3; i < x.PointCount(); i += 3 )
                    {
                        lpath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                            ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                             ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    }
                    lpath.Close();
                    lpath.FillType = fillRule;
                    // Each paint is cleared after use, so it draws only this shape unless a record
                    // selects it again.
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is CubicRunSegment )
                {
                    // Same handling as the previous curve record: a subpath inside a path,
                    // otherwise a closed shape drawn at once.
                    var x = b1 as CubicRunSegment;
                    if ( closedPath != null )
                    {
                        closedPath.MoveTo( ( float )x.Points()[0].X(), ( float )x.Points()[0].Y() );
                        for ( int i = 3; i < x.PointCount(); i += 3 )
                        {
                            closedPath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                               ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                                ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                        }
                        continue;
                    }
                    var lpath = new ShimSkiaSharp.SKPath();
                    lpath.MoveTo( ( float )x.Points()[0].X(), ( float )x.Points()[0].Y() );
                    for ( int i = 3; i < x.PointCount(); i += 3 )
                    {
                        lpath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                            ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                             ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    }
                    lpath.Close();
                    lpath.FillType = fillRule;
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is BezierChainItem )
                {
                    var x = b1 as BezierChainItem;
                    // These curves continue from the path's current point with no start point of
                    // their own, so they are used only inside a path.
                    if ( closedPath == null )
                        continue;
                    // Starting at 2 takes the points in whole threes: with 6 points i is 2 and 5,
                    // using points 0-2 and 3-5; with 5 points only the first three are used.
                    for ( int i = 2; i < x.PointCount(); i += 3 )
                    {
                        closedPath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                            ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                             ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    }
                }
                else if ( b1 is CurveBatch )
                {
                    // Same chaining as the previous record, again only inside a path.
                    var x = b1 as CurveBatch;
                    if ( closedPath == null )
                        continue;
                    for ( int i = 2; i < x.PointCount(); i += 3 )
                    {
                        closedPath.CubicTo( ( float )x.Points()[i - 2].X(), ( float )x.Points()[i - 2].Y(),
                            ( float )x.Points()[i - 1].X(), ( float )x.Points()[i - 1].Y(),
                             ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    }
                }
                else if ( b1 is NoOpItemI || b1 is NoOpItemJ )
                    continue;
                else if ( b1 is PolyPolygon16Record )
                {
                    var x = b1 as PolyPolygon16Record;
                    // Points are copied into an array so AddPoly can take them in one call;
                    // passing true closes the polygon.
                    var points = new ShimSkiaSharp.SKPoint[( int )x.PointCount()];
                    for ( int i = 0; i < x.PointCount(); i++ )
                        points[i] = new ShimSkiaSharp.SKPoint( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    // Inside a path the polygon is added as a closed contour and left for the
                    // close-path record to fill.
                    if ( closedPath != null )
                    {
                        closedPath.AddPoly( points, true );
                        continue;
                    }
                    var lpath = new ShimSkiaSharp.SKPath();
                    lpath.AddPoly( points, true );
                    lpath.Close();
                    lpath.FillType = fillRule;
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is OpenPolygon )
                {
                    // Handled like the previous polygon record, so this shape is also closed, both
                    // inside and outside a path.
                    var x = b1 as OpenPolygon;
                    var points = new ShimSkiaSharp.SKPoint[( int )x.PointCount()];
                    for ( int i = 0; i < x.PointCount(); i++ )
                        points[i] = new ShimSkiaSharp.SKPoint( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    if ( closedPath != null )
                    {
                        closedPath.AddPoly( points, true );
                        continue;
                    }
                    var lpath = new ShimSkiaSharp.SKPath();
                    lpath.AddPoly( points, true );
                    lpath.Close();
                    lpath.FillType = fillRule;
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is LinePath )
                {//Create new path with a line.
                    var x = b1 as LinePath;
                    // The path has no explicit start point, so the first point begins the shape;
                    // the shape is closed and drawn right away.
                    var lpath = new ShimSkiaSharp.SKPath();
                    for ( int i = 0; i < x.PointCount(); i++ )
                        if ( i == 0 )
                            lpath.MoveTo( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                        else
                            lpath.LineTo( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    lpath.Close();
                    lpath.FillType = fillRule;
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is LineStrip )
                {//Create new path with a line.
                    var x = b1 as LineStrip;
                    // Always builds its own path, even while one is open, and closes it before
                    // drawing; with no points an empty path still goes to the painter.
                    var lpath = new ShimSkiaSharp.SKPath();
                    for ( int i = 0; i < x.PointCount(); i++ )
                        if ( i == 0 )
                            lpath.MoveTo( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                        else
                            lpath.LineTo( ( float )x.Points()[i].X(), ( float )x.Points()[i].Y() );
                    lpath.Close();
                    lpath.FillType = fillRule;
                    if ( currentFillPaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentFillPaint, cm1 );
                        currentFillPaint = null;
                    }
                    if ( currentStrokePaint != null )
                    {
                        this.DrawTarget.DrawSkiaPath( lpath, currentStrokePaint, cm1 );
                        currentStrokePaint = null;
                    }
                }
                else if ( b1 is PolyLine16Record )
                {
                    var polyLine = b1 as PolyLine16Record;
                    // Points are appended as straight segments from the path's current point;
                    // outside a path the record is ignored.
                    if ( closedPath == null )
                        continue;
                    for ( int p = 0; p < polyLine.PointCount(); p++ )
                        closedPath.LineTo( ( float )polyLine.Points()[p].X(), ( float )polyLine.Points()[p].Y() );
                }
                else if ( b1 is PolylineToRecord )
                {
                    // Same as the previous polyline record, read through GetCount and GetPoints.
                    var polylineTo = b1 as PolylineToRecord;
                    if ( closedPath == null )
                        continue;
                    for ( int p = 0; p < polylineTo.GetCount(); p++ )
                        closedPath.LineTo( ( float )polylineTo.GetPoints()[p].X(), ( float )polylineTo.GetPoints()[p].Y() );
                }
                else if ( b1 is LayerItem || b1 is ExtentItem || b1 is AnchorItem || b1 is LabelItem || b1 is CaptionItem || b1 is HeaderItem || b1 is FooterItem || b1 is SmallTextOutRecord || b1 is StrokeFillPathRecord || b1 is StrokePathRecord )
                    continue;
                else if ( b1 is CreateBrushIndirectRecord )
                {
                    var brush = ( CreateBrushIndirectRecord )b1;
                    // Only the brush colour is read, giving a fill paint at full opacity.
                    var p = new ShimSkiaSharp.SKPaint();
                    p.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                    p.Color = new ShimSkiaSharp.SKColor( brush.Brush().Color().R(), brush.Brush().Color().G(),
                        brush.Brush().Color().B(), 255 );
                    // Dictionary.Add throws on a handle already in the table, so a second brush
                    // with that handle is dropped and the first one stays.
                    fill.Add( ( int )brush.WordCount(), p );
                }
                else if ( b1 is EllipseItem || b1 is CreateColorSpaceRecord || b1 is CreateDibPatternBrushPtRecord || b1 is CreateBrushRecord2 || b1 is CreatePaletteRecord2 || b1 is ArcRadiusItem )
                    continue;
                else if ( b1 is ExtCreateFontIndirectRecord )
                {
                    var @is = ( ExtCreateFontIndirectRecord )b1;
                    // Only the face name comes from the font record; weight, width and slant are
                    // fixed at normal, and no text size is set.
                    ShimSkiaSharp.SKFontStyleWeight weight = ShimSkiaSharp.SKFontStyleWeight.Normal;
                    ShimSkiaSharp.SKFontStyleWidth width = ShimSkiaSharp.SKFontStyleWidth.Normal;
                    ShimSkiaSharp.SKFontStyleSlant slant = ShimSkiaSharp.SKFontStyleSlant.Upright;
                    var font = ShimSkiaSharp.SKTypeface.FromFamilyName( @is.GetPayload().LogFont().FaceName().Text(), weight, width, slant );
                    var s2 = new ShimSkiaSharp.SKPaint();
                    s2.Typeface = font;
                    s2.Style = ShimSkiaSharp.SKPaintStyle.StrokeAndFill;
                    // Fonts go into the text table under the record's handle; a repeated handle
                    // throws and is dropped, as with brushes.
                    text.Add( ( int )@is.WordCount(), s2 );
                }
                else if ( b1 is PenDefinition )
                {
                    var pen = b1 as PenDefinition;
                    // Pen colour and width map directly onto the stroke paint, at full opacity.
                    var p = new ShimSkiaSharp.SKPaint();
                    p.Style = ShimSkiaSharp.SKPaintStyle.Stroke;
                    p.Color = new ShimSkiaSharp.SKColor( pen.LogPen().Color().R(), pen.LogPen().Color().G(), pen.LogPen().Color().B(), 255 );
                    p.StrokeWidth = ( float )pen.LogPen().Width();
                    // The flags are checked in order, so when both join flags are set bevel wins,
                    // and when both cap flags are set square wins; with none set the paint keeps
                    // its defaults.
                    if ( ( pen.LogPen().Style() & StrokeFlags.JoinMiter ) == StrokeFlags.JoinMiter )
                        p.StrokeJoin = ShimSkiaSharp.SKStrokeJoin.Miter;
                    if ( ( pen.LogPen().Style() & StrokeFlags.JoinBevel ) == StrokeFlags.JoinBevel )
                        p.StrokeJoin = ShimSkiaSharp.SKStrokeJoin.Bevel;
                    if ( ( pen.LogPen().Style() & StrokeFlags.EndCapFlat ) == StrokeFlags.EndCapFlat )
                        p.StrokeCap = ShimSkiaSharp.SKStrokeCap.Butt;
                    if ( ( pen.LogPen().Style() & StrokeFlags.EndCapSquare ) == StrokeFlags.EndCapSquare )
                        p.StrokeCap = ShimSkiaSharp.SKStrokeCap.Square;
                    // Pens are keyed by Handle() while brushes and fonts use WordCount();
                    // selection and release look the same integer up in all three tables.
                    stroke.Add( ( int )pen.Handle(), p );
                }
                else if ( b1 is ColorCorrectPaletteRecord || b1 is FlagsRecord )
                    continue;
                else if ( b1 is PaintRelease )
                {
                    var release = b1 as PaintRelease;
                    // Tables are searched text, stroke, fill; only the first table holding the
                    // handle loses its entry, and the current paint is cleared if it is the one
                    // released.
                    if ( text.ContainsKey( ( int )release.Handle() ) )
                    {
                        if ( currentTextPaint == text[( int )release.Handle()] )
                            currentTextPaint = null;
                        text.Remove( ( int )release.Handle() );
                        continue;
                    }
                    if ( stroke.ContainsKey( ( int )release.Handle() ) )
                    {
                        if ( currentStrokePaint == stroke[( int )release.Handle()] )
                            currentStrokePaint = null;
                        stroke.Remove( ( int )release.Handle() );
                        continue;
                    }
                    if ( fill.ContainsKey( ( int )release.Handle() ) )
                    {
                        if ( currentFillPaint == fill[( int )release.Handle()] )
                            currentFillPaint = null;
                        fill.Remove( ( int )release.Handle() );
                        continue;
                    }
                }
                else if ( b1 is NoOpItemU )
                    continue;
                else if ( b1 is SelectObjectRecord )
                {
                    var ip = b1 as SelectObjectRecord;
                    // Lookup order is text, stroke, then fill, so a handle present in several
                    // tables selects only the first match.
                    if ( text.ContainsKey( ( int )ip.WordCount() ) )
                        currentTextPaint = text[( int )ip.WordCount()];
                    else if ( stroke.ContainsKey( ( int )ip.WordCount() ) )
                        currentStrokePaint = stroke[( int )ip.WordCount()];
                    else if ( fill.ContainsKey( ( int )ip.WordCount() ) )
                        currentFillPaint = fill[( int )ip.WordCount()];
                    else
                    {
                        // A handle found in no table is read as a stock object; each stock
                        // selection creates a fresh paint, and values not listed change nothing.
                        switch ( ( PaintKind )ip.WordCount() )
                        {
                            case PaintKind.OemFixedFont:
                            case PaintKind.AnsiFixedFont:
                            case PaintKind.AnsiVarFont:
                            case PaintKind.SystemFont:
                            case PaintKind.DeviceDefaultFont:
                            case PaintKind.SystemFixedFont:
                            case PaintKind.DefaultGuiFont:
                                // All stock fonts map to one family name from the string table,
                                // with normal style.
                                currentTextPaint = new ShimSkiaSharp.SKPaint();
                                currentTextPaint.Typeface = ShimSkiaSharp.SKTypeface.FromFamilyName( StringTable.Get( -1806867985 ),
                                         ShimSkiaSharp.SKFontStyleWeight.Normal, ShimSkiaSharp.SKFontStyleWidth.Normal, ShimSkiaSharp.SKFontStyleSlant.Upright );
                                break;
                            case PaintKind.BlackPen:
                                currentStrokePaint = new ShimSkiaSharp.SKPaint();
                                currentStrokePaint.Style = ShimSkiaSharp.SKPaintStyle.Stroke;
                                currentStrokePaint.Color = new ShimSkiaSharp.SKColor( 0, 0, 0, 255 );
                                break;
                            case PaintKind.NullPen:
                                // The null pen gets a stroke paint with no colour assigned.
                                currentStrokePaint = new ShimSkiaSharp.SKPaint();
                                currentStrokePaint.Style = ShimSkiaSharp.SKPaintStyle.Stroke;
                                break;
                            case PaintKind.WhitePen:
                            // The DC pen and DC brush get fixed colours here: white for the pen,
                            // black for the brush.
                            case PaintKind.DcPen:
                                currentStrokePaint = new ShimSkiaSharp.SKPaint();
                                currentStrokePaint.Style = ShimSkiaSharp.SKPaintStyle.Stroke;
                                currentStrokePaint.Color = new ShimSkiaSharp.SKColor( 255, 255, 255, 255 );
                                break;
                            case PaintKind.BlackBrush:
                            case PaintKind.DcBrush:
                                currentFillPaint = new ShimSkiaSharp.SKPaint();
                                currentFillPaint.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                                currentFillPaint.Color = new ShimSkiaSharp.SKColor( 0, 0, 0, 255 );
                                break;
                            case PaintKind.DarkGrayBrush:
                                currentFillPaint = new ShimSkiaSharp.SKPaint();
                                currentFillPaint.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                                currentFillPaint.Color = new ShimSkiaSharp.SKColor( 169, 169, 169, 255 );
                                break;
                            case PaintKind.GrayBrush:
                                currentFillPaint = new ShimSkiaSharp.SKPaint();
                                currentFillPaint.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                                currentFillPaint.Color = new ShimSkiaSharp.SKColor( 192, 192, 192, 255 );
                                break;
                            case PaintKind.LightGrayBrush:
                                currentFillPaint = new ShimSkiaSharp.SKPaint();
                                currentFillPaint.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                                currentFillPaint.Color = new ShimSkiaSharp.SKColor( 211, 211, 211, 255 );
                                break;
                            case PaintKind.WhiteBrush:
                                currentFillPaint = new ShimSkiaSharp.SKPaint();
                                currentFillPaint.Style = ShimSkiaSharp.SKPaintStyle.Fill;
                                currentFillPaint.Color = new ShimSkiaSharp.SKColor( 255, 255, 255, 255 );
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if ( b1 is SelectPaletteRecord || b1 is ValueRecord || b1 is NestedItemC || b1 is ColorRefItem || b1 is NoOpItemZ || b1 is ContextItem )
                    continue;
                else if ( b1 is BeginPathItem )
                {
                    // Beginning a path discards any path still open and starts a new one at the
                    // current position.
                    closedPath = new ShimSkiaSharp.SKPath();
                    closedPath.MoveTo( cur.X, cur.Y );
                }
                else if ( b1 is CloseFigureRecord )
                    closedPath.Close();
                else if ( b1 is NoOpItemAa || b1 is FillPathRefItem || b1 is NoOpItemAc )
                    continue;
                else if ( b1 is MoveCommand )
                {
                    var move = b1 as MoveCommand;
                    // The position is updated even outside a path, so the next path begins here.
                    cur = new ShimSkiaSharp.SKPoint( ( float )move.Point().X(), ( float )move.Point().Y() );
                    if ( closedPath != null )
                        closedPath.MoveTo( cur.X, cur.Y );
                }
                else if ( b1 is MatrixRefItem )
                {
                    var restore = b1 as MatrixRefItem;
                    // Restoring takes the saved transform as it is; a saved copy already
                    // contains cm.
                    int idx = list.Count + restore.RelativeIndex();
                    // RelativeIndex is expected to be negative: -1 picks the last saved entry.
                    // The picked entry and all later ones are removed, and an index out of range
                    // throws and is swallowed.
                    var m = list[idx];
                    // For three saved entries and RelativeIndex -2, idx is 1: entry 1 becomes cm1,
                    // and entries 1 and 2 are removed, leaving one.
                    list.RemoveRange( idx, list.Count - idx );
                    cm1 = m.Clone();
                }
                else if ( b1 is SaveDcRecord )
                    list.Add( cm1.Clone() );
                else if ( b1 is ColorItem || b1 is NoOpItemAd || b1 is ReaderRecord || b1 is IcmModeRecord || b1 is LayoutRecord2 )
                    continue;
                else if ( b1 is MiterLimitRecord )
                {
                    var miter = b1 as MiterLimitRecord;
                    // The limit changes only the selected stroke paint; with none selected the
                    // record has no effect, and a later pen selection does not carry it.
                    if ( currentStrokePaint != null )
                        currentStrokePaint.StrokeMiter = ( float )miter.WordCount();
                }
                else if ( b1 is FillRuleHolder )
                {
                    var rule = b1 as FillRuleHolder;
                    // Values other than the two listed leave the fill rule unchanged.
                    switch ( rule.Rule() )
                    {
                        case FillRule.Alternate:
                            fillRule = ShimSkiaSharp.SKPathFillType.EvenOdd;
                            break;
                        case FillRule.Winding:
                            fillRule = ShimSkiaSharp.SKPathFillType.Winding;
                            break;
                    }
                }
                else if ( b1 is ModeRecord || b1 is ModeItem )
                    continue;
                else if ( b1 is TextAlignItem )
                {
                    var align = b1 as TextAlignItem;
                    // Only centre and right change the alignment; any other value leaves the
                    // previous alignment in place.
                    if ( align.Alignment() == TextAlignment.Center )
                        currentTextPaint.TextAlign = ShimSkiaSharp.SKTextAlign.Center;
                    if ( align.Alignment() == TextAlignment.Right )
                        currentTextPaint.TextAlign = ShimSkiaSharp.SKTextAlign.Right;
                }
                else if ( b1 is TextColorItem )
                {
                    var textColor = b1 as TextColorItem;
                    // Only the RGB of the text colour is used, at full opacity.
                    if ( currentTextPaint != null )
                        currentTextPaint.Color = new ShimSkiaSharp.SKColor( textColor.Color().R(), textColor.Color().G(),
                                textColor.Color().B(), 255 );
                }
                else if ( b1 is DeviceItem || b1 is SetWindowOrgRecord )
                    continue;
                else if ( b1 is TransformRecord )
                {
                    var ip = b1 as TransformRecord;
                    switch ( ip.GetRecordType() )
                    {
                        // LeftMultiply combines the record's matrix into the current working
                        // transform, so successive records build on each other.
                        case ImageKind.LeftMultiply:
                            {
                                // The six values form an affine matrix: M11, M12, M21 and M22 for
                                // scale, rotation and shear, Dx and Dy for the offset.
                                var s2 = new Matrix( ( double )ip.WordCount().M11(), ( double )ip.WordCount().M12(), ( double )ip.WordCount().M21(), ( double )ip.WordCount().M22(), ( double )ip.WordCount().Dx(), ( double )ip.WordCount().Dy() );
                                cm1.Multiply( s2, false );
                            }
                            break;
                        case ImageKind.Set:
                            {
                                // Set starts again from the page transform cm, so earlier world
                                // transforms are dropped while the page scale and margin shift are
                                // kept.
                                cm1 = cm.Clone();
                                var s2 = new Matrix( ( double )ip.WordCount().M11(), ( double )ip.WordCount().M12(), ( double )ip.WordCount().M21(), ( double )ip.WordCount().M22(), ( double )ip.WordCount().Dx(), ( double )ip.WordCount().Dy() );
                                cm1.Multiply( s2, false );
                            }
                            break;
                    }
                }
                else if ( b1 is SetWorldTransformRecord )
                {
                    var ip = b1 as SetWorldTransformRecord;
                    // Same as the Set case: the world transform replaces the previous one on top
                    // of the page transform.
                    cm1 = cm.Clone();
                    var m = new Matrix( ( double )ip.WordCount().M11(), ( double )ip.WordCount().M12(), ( double )ip.WordCount().M21(), ( double )ip.WordCount().M22(), ( double )ip.WordCount().Dx(), ( double )ip.WordCount().Dy() );
                    cm1.Multiply( m, false );
                }
            }
            catch { }
        }
    }
}
