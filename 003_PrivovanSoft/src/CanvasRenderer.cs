/*
 * Plays back the records from a DocumentReader onto a white SkiaSharp bitmap whose size comes from
 * reader.ixa(). Records are handled strictly in order against local drawing state: an optional
 * open path, the current point, the selected brush, pen and text paint, handle-keyed tables of
 * created paints, a stack of saved matrices and the fill rule. Create records fill the tables,
 * select records choose the current paint, and most shape and text records clear the paint they
 * used. Each record runs in its own try block, so a failing record is skipped and playback goes
 * on.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

#nullable disable

internal sealed class CanvasRenderer
{
  public static SKBitmap Render(DocumentReader reader)
  {
    float scale = 1f;
    // The output's longer side is kept under this limit, and very small drawings are enlarged
    // toward a 100-pixel shorter side.
    int maxSize = 5000;
    SKBitmap bitmap;
    SKCanvas canvas;
    if ((long)Math.Max(reader.ixa().Z(), reader.ixa().u()) < (long)maxSize)
    {
      // When the shorter side is under 100, the whole picture is enlarged by an integer factor.
      // For 40 by 20, shortSide is 20 and longSide is 40, so the factor is max(1, min(100/20+1,
      // 5000/40)) = 6 and the bitmap is 240 by 120.
      if ((long)Math.Min(reader.ixa().Z(), reader.ixa().u()) < 100L)
      {
        long shortSide = Math.Max(1L, (long) Math.Min(reader.ixa().Z(), reader.ixa().u()));
        long longSide = Math.Max(1L, (long) Math.Max(reader.ixa().Z(), reader.ixa().u()));
        scale = (float) Math.Max(1L, Math.Min(100L / shortSide + 1L, (long) maxSize / longSide));
        bitmap = new SKBitmap((int) reader.ixa().Z() * (int) scale, (int) reader.ixa().u() * (int) scale);
        canvas = new SKCanvas(bitmap);
        canvas.Clear(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
        canvas.Scale(scale);
      }
      else
      {
        // Drawings between 100 and the limit are drawn at their own size, with the scale left at
        // 1.
        bitmap = new SKBitmap((int) reader.ixa().Z(), (int) reader.ixa().u());
        canvas = new SKCanvas(bitmap);
        canvas.Clear(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
      }
    }
    else
    {
      // Oversized drawings are shrunk so the longer side becomes maxSize. For 10000 by 5000 the
      // bitmap is 5000 by 2500 and the scale is 0.5.
      long longSide = (long) Math.Max(reader.ixa().Z(), reader.ixa().u());
      int width = (int) ((long) maxSize * (long) reader.ixa().Z() / longSide);
      int height = (int) ((long) maxSize * (long) reader.ixa().u() / longSide);
      bitmap = new SKBitmap(width, height);
      canvas = new SKCanvas(bitmap);
      canvas.Clear(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
      scale = (float) maxSize / (float) longSide;
      canvas.Scale(scale);
    }
    // The state below lives for the whole playback. The three tables map a record's handle index
    // to the paint it created, and selection and release look paints up by that index.
    SKPath currentPath = (SKPath) null;
    List<SKMatrix> savedMatrices = new List<SKMatrix>();
    SKPoint currentPoint = new SKPoint(0.0f, 0.0f);
    SKPaint brush = (SKPaint) null;
    SKPaint pen = (SKPaint) null;
    SKPaint textPaint = (SKPaint) null;
    Dictionary<int, SKPaint> pens = new Dictionary<int, SKPaint>();
    Dictionary<int, SKPaint> fonts = new Dictionary<int, SKPaint>();
    Dictionary<int, SKPaint> brushes = new Dictionary<int, SKPaint>();
    SKPathFillType fillType = SKPathFillType.Winding;
    foreach (object record in reader.Z())
    {
      // Any exception from a record, such as a duplicate handle, a missing path, a bad point index
      // or a missing paint, is swallowed. Only that record is lost.
      try
      {
        switch (record)
        {
          case AlphaBlendRecord alphaBlend:
            if (alphaBlend.Bitmap() != null)
            {
              // The source rectangle of the record's bitmap is copied into the destination
              // rectangle. Both rectangles are given as position plus size.
              canvas.DrawBitmap(alphaBlend.Bitmap().kam(), SKRect.Create((float) alphaBlend.SourceX(), (float) alphaBlend.SourceY(), (float) alphaBlend.SourceWidth(), (float) alphaBlend.SourceHeight()), SKRect.Create((float) alphaBlend.DestX(), (float) alphaBlend.ByteSize(), (float) alphaBlend.DestWidth(), (float) alphaBlend.DestHeight()));
              continue;
            }
            continue;
          case BitBltRecord2 bitBlt:
            if (bitBlt.GetDibData() != null)
            {
              // The source rectangle comes from the record's bounds as left, top, right and
              // bottom, while the destination uses position plus size.
              canvas.DrawBitmap(bitBlt.GetDibData().kam(), new SKRect((float) bitBlt.GetBounds().Z(), (float) bitBlt.GetBounds().u(), (float) bitBlt.GetBounds().C(), (float) bitBlt.GetBounds().y()), SKRect.Create((float) bitBlt.GetDestX(), (float) bitBlt.ByteSize(), (float) bitBlt.GetDestWidth(), (float) bitBlt.GetDestHeight()));
              continue;
            }
            continue;
          // These record types draw nothing in this renderer and are passed over.
          case GroupBegin _:
          case GroupEnd _:
          case SetDibitsToDeviceRecord _:
          case ImageDrawB _:
            continue;
          case StretchDibitsRecord stretch:
            canvas.DrawBitmap(stretch.GetDibData().kam(), SKRect.Create((float) stretch.GetDestWidth(), (float) stretch.GetDestHeight(), (float) stretch.GetSourceX(), (float) stretch.GetSourceY()), SKRect.Create((float) stretch.GetDestX(), (float) stretch.ByteSize(), (float) stretch.GetSourceWidth(), (float) stretch.GetSourceHeight()));
            continue;
          case TransparentBltRecord _:
          case MarkerA _:
          case BrushItem _:
          case ImageBatchItem _:
          case ClipItem _:
          case HatchItem _:
          case NoOpRecord _:
          case CommentItem _:
          case NoOpItemAl _:
          case FileHeaderRecord _:
            continue;
          case AngleArcRecord angleArc:
            if (currentPath != null)
            {
              // The arc is taken from the square around the center point with the record's radius
              // on each side. It is only added when a path is open.
              currentPath.AddArc(new SKRect((float) (angleArc.WordCount().Z() - (long) angleArc.Radius()), (float) (angleArc.WordCount().u() - (long) angleArc.Radius()), (float) (angleArc.WordCount().Z() + (long) angleArc.Radius()), (float) (angleArc.WordCount().u() + (long) angleArc.Radius())), angleArc.StartAngle(), angleArc.ByteSize());
              continue;
            }
            continue;
          case ArcRecord _:
          case ArcToRecord _:
          case CompoundRecord _:
          case NoOpItemB _:
          case NoOpItemC _:
            continue;
          case TextItem text:
            if (text.iuq() == TextMode.Compatible)
            {
              // Both text modes draw the same way. The text paint is cleared after the draw, so
              // each text record needs a fresh font selection.
              canvas.DrawText(text.ius().lpa(), new SKPoint((float) text.Z().Z(), (float) text.Z().y()), textPaint);
              textPaint = (SKPaint) null;
              continue;
            }
            canvas.DrawText(text.ius().lpa(), new SKPoint((float) text.Z().Z(), (float) text.Z().y()), textPaint);
            textPaint = (SKPaint) null;
            continue;
          case GlyphRun glyphRun:
            if (glyphRun.kgd() == TextMode.Compatible)
            {
              canvas.DrawText(glyphRun.kgf().lpa(), new SKPoint((float) glyphRun.Z().Z(), (float) glyphRun.Z().y()), textPaint);
              textPaint = (SKPaint) null;
              continue;
            }
            canvas.DrawText(glyphRun.kgf().lpa(), new SKPoint((float) glyphRun.Z().Z(), (float) glyphRun.Z().y()), textPaint);
            textPaint = (SKPaint) null;
            continue;
          case ClosePathItem _:
            // Fills and ends the open path with the selected brush, using the current fill rule.
            // Without a brush the path stays open.
            if (currentPath != null && brush != null)
            {
              currentPath.FillType = fillType;
              canvas.DrawPath(currentPath, brush);
              brush = (SKPaint) null;
              currentPath = (SKPath) null;
              continue;
            }
            continue;
          case NoOpItemD _:
          case RegionRecord _:
          case NoOpItemF _:
            continue;
          case LineToRecord lineTo:
            if (currentPath != null)
            {
              // Line segments only extend an open path and are ignored otherwise.
              currentPath.LineTo((float) lineTo.WordCount().Z(), (float) lineTo.WordCount().u());
              continue;
            }
            continue;
          case NoOpItemG _:
          case NoOpItemH _:
            continue;
          case CubicPathItem cubicItem:
            if (currentPath != null)
            {
              // The first point starts a figure, and each later group of three points (two
              // controls, then an end point) adds one cubic. With 7 points the groups are indices
              // 1 to 3 and 4 to 6. With 5 points only 1 to 3 is used and the last point is
              // dropped.
              currentPath.MoveTo((float) cubicItem.kju()[0].Z(), (float) cubicItem.kju()[0].u());
              for (int index = 3; (long) index < (long) cubicItem.kjt(); index += 3)
                currentPath.CubicTo(new SKPoint((float) cubicItem.kju()[index - 2].Z(), (float) cubicItem.kju()[index - 2].u()), new SKPoint((float) cubicItem.kju()[index - 1].Z(), (float) cubicItem.kju()[index - 1].u()), new SKPoint((float) cubicItem.kju()[index].Z(), (float) cubicItem.kju()[index].u()));
              continue;
            }
            // Without an open path the curve becomes its own closed shape. It is filled with the
            // brush and then stroked with the pen, and each paint is cleared once used.
            SKPath cubicShape = new SKPath();
            cubicShape.MoveTo((float) cubicItem.kju()[0].Z(), (float) cubicItem.kju()[0].u());
            for (int index = 3; (long) index < (long) cubicItem.kjt(); index += 3)
              cubicShape.CubicTo(new SKPoint((float) cubicItem.kju()[index - 2].Z(), (float) cubicItem.kju()[index - 2].u()), new SKPoint((float) cubicItem.kju()[index - 1].Z(), (float) cubicItem.kju()[index - 1].u()), new SKPoint((float) cubicItem.kju()[index].Z(), (float) cubicItem.kju()[index].u()));
            cubicShape.Close();
            cubicShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(cubicShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(cubicShape, pen);
            pen = (SKPaint) null;
            continue;
          // Handled exactly like the cubic item above, reading its point list and count through
          // kvb() and kva().
          case CubicRunSegment run:
            if (currentPath != null)
            {
              currentPath.MoveTo((float) run.kvb()[0].Z(), (float) run.kvb()[0].u());
              for (int index = 3; (long) index < (long) run.kva(); index += 3)
                currentPath.CubicTo(new SKPoint((float) run.kvb()[index - 2].Z(), (float) run.kvb()[index - 2].u()), new SKPoint((float) run.kvb()[index - 1].Z(), (float) run.kvb()[index - 1].u()), new SKPoint((float) run.kvb()[index].Z(), (float) run.kvb()[index].u()));
              continue;
            }
            SKPath runShape = new SKPath();
            runShape.MoveTo((float) run.kvb()[0].Z(), (float) run.kvb()[0].u());
            for (int index = 3; (long) index < (long) run.kva(); index += 3)
              runShape.CubicTo(new SKPoint((float) run.kvb()[index - 2].Z(), (float) run.kvb()[index - 2].u()), new SKPoint((float) run.kvb()[index - 1].Z(), (float) run.kvb()[index - 1].u()), new SKPoint((float) run.kvb()[index].Z(), (float) run.kvb()[index].u()));
            runShape.Close();
            runShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(runShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(runShape, pen);
            pen = (SKPaint) null;
            continue;
          case BezierChainItem chain:
            if (currentPath != null)
            {
              // No MoveTo is issued, so the curves continue from the path's current point. The
              // groups of three start at index 0, so 6 points give the curves 0 to 2 and 3 to 5.
              for (int index = 2; (long) index < (long) chain.jbb(); index += 3)
                currentPath.CubicTo(new SKPoint((float) chain.jbc()[index - 2].Z(), (float) chain.jbc()[index - 2].u()), new SKPoint((float) chain.jbc()[index - 1].Z(), (float) chain.jbc()[index - 1].u()), new SKPoint((float) chain.jbc()[index].Z(), (float) chain.jbc()[index].u()));
              continue;
            }
            continue;
          case CurveBatch batch:
            if (currentPath != null)
            {
              // Same grouping as the chain above: each three points continue the open path from
              // its current point.
              for (int index = 2; (long) index < (long) batch.lcs(); index += 3)
                currentPath.CubicTo(new SKPoint((float) batch.lct()[index - 2].Z(), (float) batch.lct()[index - 2].u()), new SKPoint((float) batch.lct()[index - 1].Z(), (float) batch.lct()[index - 1].u()), new SKPoint((float) batch.lct()[index].Z(), (float) batch.lct()[index].u()));
              continue;
            }
            continue;
          case NoOpItemI _:
          case NoOpItemJ _:
            continue;
          case PolyPolygon16Record polyPolygon:
            if (currentPath != null)
            {
              // All points are copied into one array and added to the open path as a single closed
              // polygon.
              SKPoint[] points = new SKPoint[polyPolygon.PointCount()];
              for (long index = 0; index < (long) polyPolygon.PointCount(); ++index)
                points[index] = new SKPoint((float) polyPolygon.Points()[index].Z(), (float) polyPolygon.Points()[index].u());
              currentPath.AddPoly(points, true);
              continue;
            }
            // Without an open path the polygon is drawn at once as its own shape, filled and then
            // stroked like the standalone curves.
            SKPath polygonShape = new SKPath();
            SKPoint[] polygonPoints = new SKPoint[polyPolygon.PointCount()];
            for (long index = 0; index < (long) polyPolygon.PointCount(); ++index)
              polygonPoints[index] = new SKPoint((float) polyPolygon.Points()[index].Z(), (float) polyPolygon.Points()[index].u());
            polygonShape.AddPoly(polygonPoints, true);
            polygonShape.Close();
            polygonShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(polygonShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(polygonShape, pen);
            pen = (SKPaint) null;
            continue;
          // Treated the same as the 16-bit polygon: the points are added as a closed polygon even
          // though the record is handled separately.
          case OpenPolygon openPolygon:
            if (currentPath != null)
            {
              SKPoint[] points = new SKPoint[openPolygon.kah()];
              for (long index = 0; index < (long) openPolygon.kah(); ++index)
                points[index] = new SKPoint((float) openPolygon.kai()[index].Z(), (float) openPolygon.kai()[index].u());
              currentPath.AddPoly(points, true);
              continue;
            }
            SKPath openShape = new SKPath();
            SKPoint[] openPoints = new SKPoint[openPolygon.kah()];
            for (long index = 0; index < (long) openPolygon.kah(); ++index)
              openPoints[index] = new SKPoint((float) openPolygon.kai()[index].Z(), (float) openPolygon.kai()[index].u());
            openShape.AddPoly(openPoints, true);
            openShape.Close();
            openShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(openShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(openShape, pen);
            pen = (SKPaint) null;
            continue;
          case LinePath linePath:
            // The first point starts the shape and each later point adds a line to it.
            SKPath lineShape = new SKPath();
            for (int index = 0; (long) index < (long) linePath.klv(); ++index)
            {
              if (index == 0)
                lineShape.MoveTo((float) linePath.klw()[index].Z(), (float) linePath.klw()[index].u());
              else
                lineShape.LineTo((float) linePath.klw()[index].Z(), (float) linePath.klw()[index].u());
            }
            // The line shape is always closed and always drawn right away, whether or not a path
            // is open.
            lineShape.Close();
            lineShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(lineShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(lineShape, pen);
            pen = (SKPaint) null;
            continue;
          // Same as the line path above: a closed shape from the points, filled and then stroked
          // with the selected paints.
          case LineStrip lineStrip:
            SKPath stripShape = new SKPath();
            for (int index = 0; (long) index < (long) lineStrip.jvd(); ++index)
            {
              if (index == 0)
                stripShape.MoveTo((float) lineStrip.jve()[index].Z(), (float) lineStrip.jve()[index].u());
              else
                stripShape.LineTo((float) lineStrip.jve()[index].Z(), (float) lineStrip.jve()[index].u());
            }
            stripShape.Close();
            stripShape.FillType = fillType;
            if (brush != null)
            {
              canvas.DrawPath(stripShape, brush);
              brush = (SKPaint) null;
            }
            if (pen == null)
              continue;
            canvas.DrawPath(stripShape, pen);
            pen = (SKPaint) null;
            continue;
          case PolyLine16Record polyline16:
            if (currentPath != null)
            {
              // Every point, including the first, adds a line from the path's current point, so
              // the run continues the open figure.
              for (int index = 0; (long) index < (long) polyline16.PointCount(); ++index)
                currentPath.LineTo((float) polyline16.Points()[index].Z(), (float) polyline16.Points()[index].u());
              continue;
            }
            continue;
          case PolylineToRecord polylineTo:
            if (currentPath != null)
            {
              // Like the 16-bit polyline, every point extends the open path, and nothing is drawn
              // without one.
              for (int index = 0; (long) index < (long) polylineTo.GetCount(); ++index)
                currentPath.LineTo((float) polylineTo.GetPoints()[index].Z(), (float) polylineTo.GetPoints()[index].u());
              continue;
            }
            continue;
          case LayerItem _:
          case ExtentItem _:
          case AnchorItem _:
          case LabelItem _:
          case CaptionItem _:
          case HeaderItem _:
          case FooterItem _:
          case SmallTextOutRecord _:
          case StrokeFillPathRecord _:
          case StrokePathRecord _:
            continue;
          case CreateBrushIndirectRecord createBrush:
            SKPaint newBrush = new SKPaint();
            newBrush.Style = SKPaintStyle.Fill;
            // Brushes are solid fills taken from the record's color components. Registering a
            // handle index that is already in the table throws, so the earlier brush stays.
            newBrush.Color = new SKColor(createBrush.Brush().iaf().Z(), createBrush.Brush().iaf().u(), createBrush.Brush().iaf().C());
            brushes.Add((int) createBrush.WordCount(), newBrush);
            continue;
          case EllipseItem _:
          case CreateColorSpaceRecord _:
          case CreateDibPatternBrushPtRecord _:
          case CreateBrushRecord2 _:
          case CreatePaletteRecord2 _:
          case ArcRadiusItem _:
            continue;
          case ExtCreateFontIndirectRecord createFont:
            // Weight and width come from the logical font, and any nonzero italic value gives an
            // italic slant.
            SKFontStyle fontStyle = new SKFontStyle(createFont.GetPayload().kth().Z().U(), createFont.GetPayload().kth().Z().u(), createFont.GetPayload().kth().Z().ivu() == (short) 0 ? SKFontStyleSlant.Upright : SKFontStyleSlant.Italic);
            // The size is half the absolute font height; the canvas matrix scales it when the text
            // is drawn. Negative heights end up the same size as positive ones.
            SKFont font = new SKFont(SKTypeface.FromFamilyName(createFont.GetPayload().kth().Z().ivv(), fontStyle), Math.Abs(createFont.GetPayload().kth().Z().Z()) / 2, 1f, 0.0f);
            // The paint wraps the font, and its color is set later by a text color record.
            SKPaint newFont = new SKPaint(font);
            newFont.Style = SKPaintStyle.StrokeAndFill;
            fonts.Add((int) createFont.WordCount(), newFont);
            continue;
          case PenDefinition penDefinition:
            SKPaint newPen = new SKPaint();
            newPen.Style = SKPaintStyle.Stroke;
            // Width and color come straight from the pen record. The join and cap flags are
            // checked in order, so bevel wins over miter and square wins over flat when both are
            // set.
            newPen.Color = new SKColor(penDefinition.kbt().imr().Z(), penDefinition.kbt().imr().u(), penDefinition.kbt().imr().C());
            newPen.StrokeWidth = (float) penDefinition.kbt().imp();
            if ((penDefinition.kbt().Z() & StrokeFlags.JoinMiter) == StrokeFlags.JoinMiter)
              newPen.StrokeJoin = SKStrokeJoin.Miter;
            if ((penDefinition.kbt().Z() & StrokeFlags.JoinBevel) == StrokeFlags.JoinBevel)
              newPen.StrokeJoin = SKStrokeJoin.Bevel;
            if ((penDefinition.kbt().Z() & StrokeFlags.EndCapFlat) == StrokeFlags.EndCapFlat)
              newPen.StrokeCap = SKStrokeCap.Butt;
            if ((penDefinition.kbt().Z() & StrokeFlags.EndCapSquare) == StrokeFlags.EndCapSquare)
              newPen.StrokeCap = SKStrokeCap.Square;
            // Unlike brushes and fonts, pens are keyed by kbs() rather than WordCount().
            pens.Add((int) penDefinition.kbs(), newPen);
            continue;
          case ColorCorrectPaletteRecord _:
          case FlagsRecord _:
            continue;
          case PaintRelease release:
            // The tables are searched as fonts, then pens, then brushes, and only the first match
            // is removed. A paint that is still selected is deselected first, so later draws
            // cannot use a released object.
            if (fonts.ContainsKey((int) release.Z()))
            {
              if (textPaint == fonts[(int) release.Z()])
                textPaint = (SKPaint) null;
              fonts.Remove((int) release.Z());
              continue;
            }
            if (pens.ContainsKey((int) release.Z()))
            {
              if (pen == pens[(int) release.Z()])
                pen = (SKPaint) null;
              pens.Remove((int) release.Z());
              continue;
            }
            if (!brushes.ContainsKey((int) release.Z()))
              continue;
            if (brush == brushes[(int) release.Z()])
              brush = (SKPaint) null;
            brushes.Remove((int) release.Z());
            continue;
          case NoOpItemU _:
            continue;
          case SelectObjectRecord selectObject:
            // Handles created by the document are checked first, in the order fonts, pens,
            // brushes. An index found in none of the tables is read as a stock object kind
            // instead.
            if (fonts.ContainsKey((int) selectObject.WordCount()))
            {
              textPaint = fonts[(int) selectObject.WordCount()];
              continue;
            }
            if (pens.ContainsKey((int) selectObject.WordCount()))
            {
              pen = pens[(int) selectObject.WordCount()];
              continue;
            }
            if (brushes.ContainsKey((int) selectObject.WordCount()))
            {
              brush = brushes[(int) selectObject.WordCount()];
              continue;
            }
            switch ((PaintKind) selectObject.WordCount())
            {
              case PaintKind.OemFixedFont:
              case PaintKind.AnsiFixedFont:
              case PaintKind.AnsiVarFont:
              case PaintKind.SystemFont:
              case PaintKind.DeviceDefaultFont:
              case PaintKind.SystemFixedFont:
              case PaintKind.DefaultGuiFont:
                // Every stock font maps to the default typeface at size 12.
                textPaint = new SKPaint(new SKFont(SKTypeface.Default, 12f));
                continue;
              // Each stock selection builds a new paint, which replaces the current pen or brush
              // of that kind.
              case PaintKind.BlackPen:
                pen = new SKPaint();
                pen.Style = SKPaintStyle.Stroke;
                pen.Color = new SKColor((byte) 0, (byte) 0, (byte) 0);
                continue;
              case PaintKind.NullPen:
                // The null pen is transparent, so strokes drawn with it leave no mark.
                pen = new SKPaint();
                pen.Style = SKPaintStyle.Stroke;
                pen.Color = SKColors.Transparent;
                continue;
              // The DC pen has no color of its own here and is treated as white.
              case PaintKind.WhitePen:
              case PaintKind.DcPen:
                pen = new SKPaint();
                pen.Style = SKPaintStyle.Stroke;
                pen.Color = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
                continue;
              // The DC brush likewise has no color of its own here and is treated as black.
              case PaintKind.BlackBrush:
              case PaintKind.DcBrush:
                brush = new SKPaint();
                brush.Style = SKPaintStyle.Fill;
                brush.Color = new SKColor((byte) 0, (byte) 0, (byte) 0);
                continue;
              case PaintKind.DkGrayBrush:
                brush = new SKPaint();
                brush.Style = SKPaintStyle.Fill;
                brush.Color = new SKColor((byte) 169, (byte) 169, (byte) 169);
                continue;
              case PaintKind.GrayBrush:
                brush = new SKPaint();
                brush.Style = SKPaintStyle.Fill;
                brush.Color = new SKColor((byte) 192, (byte) 192, (byte) 192);
                continue;
              case PaintKind.LtGrayBrush:
                brush = new SKPaint();
                brush.Style = SKPaintStyle.Fill;
                brush.Color = new SKColor((byte) 211, (byte) 211, (byte) 211);
                continue;
              case PaintKind.WhiteBrush:
                brush = new SKPaint();
                brush.Style = SKPaintStyle.Fill;
                brush.Color = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
                continue;
              default:
                continue;
            }
          case SelectPaletteRecord _:
          case ValueRecord _:
          case NestedItemC _:
          case ColorRefItem _:
          case NoOpItemZ _:
          case ContextItem _:
            continue;
          case BeginPathItem _:
            // A new path starts at the current point and replaces any path that was still open,
            // which is discarded undrawn.
            currentPath = new SKPath();
            currentPath.MoveTo(currentPoint);
            continue;
          case CloseFigureRecord _:
            // With no open path this throws, and the record is skipped by the catch.
            currentPath.Close();
            continue;
          case NoOpItemAa _:
          case FillPathRefItem _:
          case NoOpItemAc _:
            continue;
          case MoveCommand move:
            // The current point is kept even with no path open, so a later path start begins here.
            currentPoint = new SKPoint((float) move.Z().Z(), (float) move.Z().u());
            if (currentPath != null)
            {
              currentPath.MoveTo(currentPoint);
              continue;
            }
            continue;
          case MatrixRefItem matrixRef:
            // Saved entries are canvas total matrices, which already include the output scale, so
            // reset-then-concat restores the exact earlier transform.
            canvas.ResetMatrix();
            // The index counts back from the end, so -1 gives the last saved matrix. The restored
            // entry and those after it are popped, and an index outside the list throws and the
            // record is skipped.
            int restoredIndex = savedMatrices.Count + matrixRef.Z();
            SKMatrix restored = savedMatrices[restoredIndex];
            savedMatrices.RemoveRange(restoredIndex, savedMatrices.Count - restoredIndex);
            canvas.Concat(in restored);
            continue;
          case SaveDcRecord _:
            // Only the transform is saved. Paint selections and the fill rule are not part of the
            // saved state.
            savedMatrices.Add(canvas.TotalMatrix);
            continue;
          case ColorItem _:
          case NoOpItemAd _:
          case ReaderRecord _:
          case IcmModeRecord _:
          case LayoutRecord2 _:
            continue;
          case MiterLimitRecord miterLimit:
            if (pen != null)
            {
              // The miter limit applies only to the pen selected at that moment, and newly
              // selected pens do not inherit it.
              pen.StrokeMiter = (float) miterLimit.WordCount();
              continue;
            }
            continue;
          case FillRuleHolder fillRuleHolder:
            // The fill rule applies to every shape filled afterwards, until the next fill rule
            // record.
            switch (fillRuleHolder.Z())
            {
              case FillRule.Alternate:
                fillType = SKPathFillType.EvenOdd;
                continue;
              case FillRule.Winding:
                fillType = SKPathFillType.Winding;
                continue;
              default:
                continue;
            }
          case ModeRecord _:
          case ModeItem _:
            continue;
          case TextAlignItem textAlign:
            if (textPaint == null)
              continue;
            // Alignment is reset to left first, so any value other than center or right means
            // left.
            textPaint.TextAlign = SKTextAlign.Left;
            if (textAlign.Z() == TextAlignment.Center)
              textPaint.TextAlign = SKTextAlign.Center;
            if (textAlign.Z() != TextAlignment.Right)
              continue;
            textPaint.TextAlign = SKTextAlign.Right;
            continue;
          case TextColorItem textColor:
            if (textPaint != null)
            {
              textPaint.Color = new SKColor(textColor.Z().Z(), textColor.Z().u(), textColor.Z().C());
              continue;
            }
            continue;
          case DeviceItem _:
          case SetWindowOrgRecord _:
            continue;
          case TransformRecord transform:
            switch (transform.GetRecordType())
            {
              case ImageKind.LeftMultiply:
                // The record's six values fill the affine part of the matrix, and the perspective
                // row stays identity. Left-multiply composes the record's matrix with the current
                // canvas transform.
                SKMatrix multiplied = new SKMatrix(transform.WordCount().Z(), transform.WordCount().u(), transform.WordCount().U(), transform.WordCount().C(), transform.WordCount().y(), transform.WordCount().b(), 0.0f, 0.0f, 1f);
                canvas.Concat(in multiplied);
                continue;
              case ImageKind.Set:
                // Set replaces the world transform, but the output scale is applied again first so
                // the bitmap sizing survives.
                canvas.ResetMatrix();
                canvas.Scale(scale);
                SKMatrix replaced = new SKMatrix(transform.WordCount().Z(), transform.WordCount().u(), transform.WordCount().U(), transform.WordCount().C(), transform.WordCount().y(), transform.WordCount().b(), 0.0f, 0.0f, 1f);
                canvas.Concat(in replaced);
                continue;
              default:
                continue;
            }
          case SetWorldTransformRecord worldTransform:
            // Same as the Set case: reset, apply the output scale again, then apply the record's
            // matrix.
            canvas.ResetMatrix();
            canvas.Scale(scale);
            SKMatrix world = new SKMatrix(worldTransform.WordCount().Z(), worldTransform.WordCount().u(), worldTransform.WordCount().U(), worldTransform.WordCount().C(), worldTransform.WordCount().y(), worldTransform.WordCount().b(), 0.0f, 0.0f, 1f);
            canvas.Concat(in world);
            continue;
          // Record types without a case are ignored.
          default:
            continue;
        }
      }
      catch
      {
      }
    }
    // The bitmap is returned even if every record failed, in which case it is plain white.
    return bitmap;
  }
}

#nullable restore
