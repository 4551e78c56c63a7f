/*
 * Plays back metafile records onto a SkiaSharp bitmap and returns it. A single pass keeps the
 * current pen, brush, fill type, scale and an object table keyed by slot index, and drawing
 * records read that state. Bounds and header records create the bitmap, polygon records draw with
 * the current paints, and many record types are matched only to be ignored. The order of records
 * matters: a drawing record that arrives before any bitmap exists has no canvas.
 */
using System;
using System.Collections.Generic;

using SkiaSharp;

internal sealed class MetafileRenderer {
	public MetafileRenderer() {}

	public static SKBitmap Render(Metafile metafile) {
		SKCanvas canvas = null;
		Dictionary<int, SKPaint> objects = new Dictionary<int, SKPaint>();
		SKPaint pen = null;
		SKPaint brush = null;
		float scale = 1f;

		SKPathFillType fillType = SKPathFillType.Winding;
		// Caps the longer side of the bitmap created from a bounds record, in pixels.
		int maxSize = 5000;

		SKBitmap bitmap = null;
		foreach (RecordBase2 record in metafile.GetRecords()) {
			if (record is BitBltRecord || record is DibBitBltRecord) {
				continue;
			}
			StretchBltRecord3 stretch = record as StretchBltRecord3;
			if (stretch != null) {
				canvas.DrawBitmap(stretch.Info().ToBitmap(), new SKRect((float)stretch.SourceHeight(), (float)stretch.SourceWidth(), (float)(stretch.SourceHeight() + stretch.DestinationY()), (float)(stretch.SourceWidth() + stretch.DestinationX())), new SKRect((float)stretch.Height(), (float)stretch.Width(), (float)(stretch.Height() + stretch.SourceY()), (float)(stretch.Width() + stretch.SourceX())), null);
				continue;
			}
			if (record is PatBltRecord || record is StretchBltRecord) {
				continue;
			}
			DibStretchBltRecord dibStretch = record as DibStretchBltRecord;
			if (dibStretch != null) {
				canvas.DrawBitmap(dibStretch.GetImage().ToBitmap(), new SKRect((float)dibStretch.SourceX(), (float)dibStretch.SourceY(), (float)dibStretch.SourceXEnd(), (float)dibStretch.SourceYEnd()), new SKRect((float)dibStretch.DestX(), (float)dibStretch.DestY(), (float)dibStretch.DestXEnd(), (float)dibStretch.DestYEnd()), null);
				continue;
			}
			if (record is EndOfFileRecord) {
				continue;
			}
			if (record is MetafileHeader) {
				// A header only creates a white 1000 by 1000 fallback bitmap when none exists yet;
				// a later bounds record replaces it with one sized to the drawing.
				if (bitmap == null) {
					bitmap = new SKBitmap(1000, 1000, false);
					canvas = new SKCanvas(bitmap);
					canvas.Clear(new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue));
				}
				continue;
			}
			// These record kinds have no effect on the output.
			if (record is EllipseRecord || record is RectPointRecord || record is RectangleRecord || record is ExtFloodFillRecord || record is RoundRectRecord || record is LineToRecord || record is MoveToRecord || record is PolylineRecord || record is PointRecord2 || record is PaintRegionRecord || record is TextOutRecord || record is ExtTextOutRecord) {
				continue;
			}
			PolygonRecord polygon = record as PolygonRecord;
			if (polygon != null) {
				SKPath path = new SKPath();
				path.FillType = fillType;
				path.AddPoly(polygon.GetPoints().ToArray(), true);
				// The fill is drawn before the outline so the pen stroke stays visible on top.
				if (brush != null) {
					canvas.DrawPath(path, brush);
				}
				if (pen != null) {
					canvas.DrawPath(path, pen);
				}
				continue;
			}
			if (record is FloodFillRecord) {
				continue;
			}
			PolyPolygonRecord polyPolygon = record as PolyPolygonRecord;
			if (polyPolygon != null) {
				int start = 0;
				SKPath path = new SKPath();
				path.FillType = fillType;
				var polyPoints = polyPolygon.GetPoints();
				// The counts split one flat point list into consecutive polygons. A negative count
				// or one that runs past the remaining points stops the split; for example with 10
				// points and counts 4, 4 and 5, two polygons are added and the third is dropped.
				foreach (int count in polyPolygon.GetPolygonCounts()) {
					if (count < 0 || count > polyPoints.Count - start) {
						break;
					}
					path.AddPoly(polyPoints.GetRange(start, count).ToArray(), true);
					start += count;
				}
				if (brush != null) {
					canvas.DrawPath(path, brush);
				}
				if (pen != null) {
					canvas.DrawPath(path, pen);
				}
				continue;
			}
			if (record is SetBkColorRecord || record is SetBkModeRecord || record is SetPixelRecord || record is SetTextAlignRecord) {
				continue;
			}
			CreateBrushRecord createBrush = record as CreateBrushRecord;
			if (createBrush != null) {
				brush = new SKPaint {
					Color = createBrush.GetBrushColor(),
					Style = SKPaintStyle.Fill
				};
				// Each new object takes the lowest free slot index, so slots freed by a delete
				// record are reused by the next created brush or pen.
				int brushSlot = 0;
				while (true) {
					if (!objects.ContainsKey(brushSlot)) {
						objects.Add(brushSlot, brush);
						break;
					}
					brushSlot++;
				}
				continue;
			}
			if (record is CreateFontRecord || record is CreatePaletteRecord || record is PatternBrushRecord) {
				continue;
			}
			CreatePenRecord createPen = record as CreatePenRecord;
			if (createPen != null) {
				pen = new SKPaint {
					Color = createPen.GetPenColor(),
					Style = SKPaintStyle.Stroke
				};
				PenStyle penStyle = createPen.GetPenStyle();

				switch (penStyle) {
				case PenStyle.PS_DASH:
					pen.PathEffect = SKPathEffect.CreateDash([10f, 5f], 0f);
					break;
				case PenStyle.PS_DOT:
					pen.PathEffect = SKPathEffect.CreateDash([0f, 5f], 0f);
					break;
				case PenStyle.PS_DASHDOT:
					pen.PathEffect = SKPathEffect.CreateDash([10f, 5f, 0f, 5f], 0f);
					break;
				case PenStyle.PS_DASHDOTDOT:
					pen.PathEffect = SKPathEffect.CreateDash([10f, 5f, 0f, 5f, 0f, 5f], 0f);
					break;
				case PenStyle.PS_NULL:
					// A null pen stays in use but paints with a transparent colour, so outlines
					// vanish.
					pen.Color = SKColors.Empty;
					break;
				case PenStyle.PS_COSMETIC:
					break;
				}

				// Only the X part of the pen width is used as the stroke width.
				pen.StrokeWidth = createPen.GetPenWidth().X;
				int penSlot = 0;
				while (true) {
					if (!objects.ContainsKey(penSlot)) {
						objects.Add(penSlot, pen);
						break;
					}
					penSlot++;
				}
				continue;
			}
			if (record is NestedRecord) {
				continue;
			}
			DeleteObjectRecord deleteObject = record as DeleteObjectRecord;
			if (deleteObject != null) {
				// Deleting a slot does not clear the current pen or brush, which may still point
				// at the removed paint.
				if (objects.ContainsKey(deleteObject.GetObjectIndex())) {
					objects.Remove(deleteObject.GetObjectIndex());
				}
				continue;
			}
			if (record is DibPatternBrushRecord || record is CreateRegionRecord) {
				continue;
			}
			SelectObjectRecord selectObject = record as SelectObjectRecord;
			if (selectObject != null) {
				if (objects.TryGetValue(selectObject.GetObjectIndex(), out SKPaint selected)) {
					// Slots hold both pens and brushes, so the paint style decides which current
					// paint a selected object replaces.
					if (selected.Style == SKPaintStyle.Stroke) {
						pen = selected;
					} else {
						brush = selected;
					}
				}
				continue;
			}
			if (record is SaveDcRecord || record is PointRecord || record is PaletteRecord2 || record is RestoreDcRecord || record is NoOpRecord2 || record is EscapeRecord) {
				continue;
			}
			SetMapModeRecord setMapMode = record as SetMapModeRecord;
			if (setMapMode != null) {
				// The fixed factors scale the canvas from each mode's logical unit to pixels;
				// text, twips, isotropic and anisotropic modes leave the matrix as it is.
				switch (setMapMode.GetMapMode()) {
				case MapMode.MM_TEXT:
				case MapMode.MM_TWIPS:
				case MapMode.MM_ISOTROPIC:
				case MapMode.MM_ANISOTROPIC:
					break;
				case MapMode.MM_LOENGLISH:
					canvas.Scale(0.96f, 0.96f);
					break;
				case MapMode.MM_HIENGLISH:
					canvas.Scale(0.096f, 0.096f);
					break;
				case MapMode.MM_LOMETRIC:
					canvas.Scale(0.37795f, 0.37795f);
					break;
				case MapMode.MM_HIMETRIC:
					canvas.Scale(0.037795f, 0.037795f);
					break;
				}
				continue;
			}
			PolyFillModeRecord setFillMode = record as PolyFillModeRecord;
			if (setFillMode != null) {
				// Alternate fill maps to even-odd, and every other mode to winding.
				fillType = setFillMode.FillMode() == FillMode.ALTERNATE ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
				continue;
			}
			if (record is SetStretchBltModeRecord) {
				continue;
			}
			StretchBltRecord2 stretch2 = record as StretchBltRecord2;
			if (stretch2 != null) {
				stretch2.GetRecordType();
				continue;
			}
			if (record is SetRop2Record || record is SetTextColorRecord || record is UInt16PairRecord) {
				continue;
			}
			ShortPairRecord extent = record as ShortPairRecord;
			if (extent != null) {
				// Each ratio is divided by the current matrix scale, so after the call the total
				// scale equals the ratio of bitmap size to extent. When either factor is not
				// positive the scale pivots on the centre of the clip, so a flip mirrors the
				// drawing in place instead of moving it off the bitmap.
				float widthRatio = (float)bitmap.Width / (float)extent.YOffset();
				SKMatrix matrix = canvas.TotalMatrix;
				float scaleX = widthRatio / matrix.ScaleX;
				float heightRatio = (float)bitmap.Height / (float)extent.XOffset();
				matrix = canvas.TotalMatrix;
				float scaleY = heightRatio / matrix.ScaleY;
				if (scaleX > 0f && scaleY > 0f) {
					canvas.Scale(scaleX, scaleY);
				} else {
					SKRect clip = canvas.LocalClipBounds;
					float midX = clip.MidX;
					clip = canvas.LocalClipBounds;
					canvas.Scale(scaleX, scaleY, midX, clip.MidY);
				}
				continue;
			}
			if (record is SetViewportOrgRecord) {
				continue;
			}
			BoundsRecord bounds = record as BoundsRecord;
			if (bounds != null) {
				int width = bounds.GetRight() - bounds.GetLeft();
				int height = bounds.GetBottom() - bounds.GetTop();
				if (width > 0 && height > 0) {
					int bitmapWidth;
					int bitmapHeight;
					// Drawings smaller than maxSize on both sides map one unit to one pixel.
					// Otherwise the longer side is shrunk to maxSize: bounds 10000 by 4000 give
					// scale 0.5 and a 5000 by 2000 bitmap.
					if (Math.Max(width, height) < maxSize) {
						scale = 1f;
						bitmapWidth = width;
						bitmapHeight = height;
					} else {
						float largest = Math.Max(width, height);
						scale = (float)maxSize / largest;
						bitmapWidth = (int)((float)width * scale);
						bitmapHeight = (int)((float)height * scale);
					}
					bitmap = new SKBitmap(bitmapWidth, bitmapHeight, false);
					canvas = new SKCanvas(bitmap);
					canvas.Scale(scale, scale, 0f, 0f);
					// Translating after scaling shifts by unscaled units, so the top-left corner
					// of the bounds lands at pixel (0, 0).
					canvas.Translate(-bounds.GetLeft(), -bounds.GetTop());
					canvas.Clear(SKColors.White);
				}
			}
		}
		// Null when the records hold neither a header nor a bounds record with positive size.
		return bitmap;
	}
}
