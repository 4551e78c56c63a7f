/*
 * Replays a sequence of metafile records onto a SkiaSharp bitmap and passes over the record types
 * it does not act on. Pens and brushes live in a slot dictionary: creation records take the lowest
 * free slot, deletion frees a slot, and selection makes the slot's paint current according to its
 * paint style. The canvas exists only after a MetafileHeader or PlaceableHeader record, so drawing
 * and transform records rely on one of those coming first. Null is returned when neither appears.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

internal sealed class MetafileRenderer
{
	public static SKBitmap RenderToBitmap(PathBuilder records)
	{
		DibStretchBltRecord dibStretch;
		SKCanvas canvas;
		PlaceableHeader header;
		StretchDibRecord stretchDib;
		SKPaint pen;
		SKBitmap bitmap;

		canvas = null;
		Dictionary<int, SKPaint> objects;
		// Maps slot numbers to the SKPaint objects created by brush and pen records; delete and
		// select records address entries by these numbers.
		objects = new Dictionary<int, SKPaint>();
		pen = null;
		SKPaint brush = null;
		SKPath polygonPath;
		SKPath polyPolygonPath;
		// Fill mode and stretch mode persist across records and apply to every later polygon or
		// stretch until another mode record changes them.
		SKPathFillType fillType = SKPathFillType.Winding;
		Yl stretchMode = Yl.BLACKONWHITE;
		bitmap = null;
		PolygonRecord polygon;
		PolyPolygonRecord3 polyPolygon;
		BrushRecord brushRecord;
		PenRecord2 penRecord;
		ae deleteRecord;
		WordRecord selectRecord;
		Xl mapModeRecord;
		Gl fillModeRecord;
		Kl stretchModeRecord;

		foreach (BinaryRecord4 record in records.Commands())
		{
			if (record is BitBltRecord3 || record is BitBltRecord2)
			{
				continue;
			}
			else if ((dibStretch = record as DibStretchBltRecord) != null)
			{
				// In halftone mode the source is drawn one destination pixel at a time, limited to
				// rows and columns inside the canvas's local clip. For example, a 200-wide source
				// stretched to 100 destination pixels gives scaleX 2, so destination column 7
				// samples source x from SourceX+14 to SourceX+16.
				if (stretchMode == Yl.HALFTONE)
				{
					SKRect visible = canvas.LocalClipBounds;
					double firstRow = Math.Max(0, Math.Floor(visible.Top - dibStretch.DestY()));
					double lastRow = Math.Min(dibStretch.DestHeight(), Math.Ceiling(visible.Bottom - dibStretch.DestY()));
					double firstColumn = Math.Max(0, Math.Floor(visible.Left - dibStretch.DestX()));
					double lastColumn = Math.Min(dibStretch.DestWidth(), Math.Ceiling(visible.Right - dibStretch.DestX()));
					var source = dibStretch.Bits().nxs();
					float scaleX = (float)dibStretch.Size() / dibStretch.DestWidth();
					float scaleY = (float)dibStretch.SourceHeight() / dibStretch.DestHeight();
					for (int row = (int)firstRow; row < lastRow; row++)
					{
						for (int column = (int)firstColumn; column < lastColumn; column++)
						{
							canvas.DrawBitmap(source, new SKRect(dibStretch.SourceX() + column * scaleX, dibStretch.SourceY() + row * scaleY, dibStretch.SourceX() + (column + 1) * scaleX, dibStretch.SourceY() + (row + 1) * scaleY), new SKRect(dibStretch.DestX() + column, dibStretch.DestY() + row, dibStretch.DestX() + column + 1, dibStretch.DestY() + row + 1), null);
						}
					}
				}
				else
				{
					canvas.DrawBitmap(dibStretch.Bits().nxs(), new SKRect(dibStretch.SourceX(), dibStretch.SourceY(), dibStretch.SourceX() + dibStretch.Size(), dibStretch.SourceY() + dibStretch.SourceHeight()), new SKRect(dibStretch.DestX(), dibStretch.DestY(), dibStretch.DestX() + dibStretch.DestWidth(), dibStretch.DestY() + dibStretch.DestHeight()), null);
				}
			}
			else if (record is SetDibToDevRecord || record is StretchBltRecord)
			{
				continue;
			}
			else if ((stretchDib = record as StretchDibRecord) != null)
			{
				canvas.DrawBitmap
					(stretchDib.BitmapCopy().nxs(),
					 new SKRect(stretchDib.XSrc(), stretchDib.YSrc(), stretchDib.XSrc() + stretchDib.Size(), stretchDib.YSrc() + stretchDib.SrcHeight()),
					 new SKRect(stretchDib.XDest(), stretchDib.YDest(), stretchDib.XDest() + stretchDib.DestWidth(), stretchDib.YDest() + stretchDib.DestHeight()),
					 null);
			}
			else if (record is TerminatorRecord)
			{
				continue;
			}
			else if (record is MetafileHeader)
			{
				// A 1000 by 1000 white bitmap is created only if no earlier header made one; a
				// later PlaceableHeader can still replace it.
				if (bitmap == null)
				{
					bitmap = new SKBitmap(1000, 1000, false);
					canvas = new SKCanvas(bitmap);
					canvas.Clear(new SKColor(255, 255, 255));
				}
				continue;
			}
			else if (record is CompactBounds || record is We || record is MetaEllipseRecord || record is le || record is FontTableEntry || record is ShortPairRecord2 || record is MetaFrameRegionRecord || record is bl || record is PointRecord || record is PaintRegionData || record is el || record is PointRect)
			{
				continue;
			}
			else if ((polygon = record as PolygonRecord) != null)
			{
				// The fill type is fixed when the path is built, so a fill-mode record affects
				// only later polygons. The brush fills before the pen outlines, and either step is
				// skipped while that paint is null.
				polygonPath = new SKPath();
				polygonPath.FillType = fillType;
				polygonPath.AddPoly(polygon.GetPoints().ToArray(), true);
				if (brush != null)
				{
					canvas.DrawPath(polygonPath, brush);
				}
				if (pen != null)
				{
					canvas.DrawPath(polygonPath, pen);
				}
			}
			else if (record is PolylineRecord)
			{
				continue;
			}
			else if ((polyPolygon = record as PolyPolygonRecord3) != null)
			{
				int index = 0;
				polyPolygonPath = new SKPath();
				polyPolygonPath.FillType = fillType;
				var polyPoints = polyPolygon.GetPoints();
				foreach (int pointCount in polyPolygon.GetPointCounts())
				{
					// Stops adding rings at a negative count or at one needing more points than
					// remain. With 10 points and counts 4, 4, 5, two rings are added and the third
					// is dropped.
					if (pointCount < 0 || pointCount > polyPoints.Count - index)
					{
						break;
					}
					polyPolygonPath.AddPoly(polyPoints.GetRange(index, pointCount).ToArray(), true);
					index += pointCount;
				}
				if (brush != null)
				{
					canvas.DrawPath(polyPolygonPath, brush);
				}
				if (pen != null)
				{
					canvas.DrawPath(polyPolygonPath, pen);
				}
			}
			else if (record is RectRecord || record is El || record is Pl || record is TextOutRecord)
			{
				continue;
			}
			else if ((brushRecord = record as BrushRecord) != null)
			{
				// Each brush record creates a new fill paint, makes it current at once and stores
				// it in the lowest unused slot, so slots freed by deletions are reused first.
				brush = new SKPaint();
				brush.Color = brushRecord.GetColor();
				brush.Style = SKPaintStyle.Fill;
				int slot = 0;
				while (true)
				{
					if (!objects.ContainsKey(slot))
					{
						objects.Add(slot, brush);
						break;
					}
					slot++;
				}
			}
			else if (record is FontRecord2 || record is we || record is PayloadRecord2)
			{
				continue;
			}
			else if ((penRecord = record as PenRecord2) != null)
			{
				pen = new SKPaint();
				pen.Color = penRecord.jtb();
				pen.Style = SKPaintStyle.Stroke;
				PenStyle penStyle;
				penStyle = penRecord.Z();
				switch (penStyle)
				{

					// Dash arrays alternate on and off lengths, and the zero-length on intervals
					// form the dots.
					case PenStyle.PS_DASH:
						pen.PathEffect = SKPathEffect.CreateDash(
   new float[] { 10, 5 }, 0);
						break;
					case PenStyle.PS_DOT:
						pen.PathEffect = SKPathEffect.CreateDash(
   new float[] { 0, 5 }, 0);
						break;
					case PenStyle.PS_DASHDOT:
						pen.PathEffect = SKPathEffect.CreateDash(
   new float[] { 10, 5, 0, 5 }, 0);
						break;
					case PenStyle.PS_DASHDOTDOT:
						pen.PathEffect = SKPathEffect.CreateDash(
   new float[] { 10, 5, 0, 5, 0, 5 }, 0);
						break;
					// A null pen still strokes, but with a fully transparent color.
					case PenStyle.PS_NULL:
						pen.Color = SKColors.Empty;
						break;

					default:
						break;
				}
				pen.StrokeWidth = penRecord.jta().X;
				// Pens share slot numbering with brushes, so the creation order of both decides
				// which slot a later select or delete refers to.
				int slot = 0;
				while (true)
				{
					if (!objects.ContainsKey(slot))
					{
						objects.Add(slot, pen);
						break;
					}
					slot++;
				}
			}
			else if (record is CreateRegionRecord)
			{
				continue;
			}
			else if ((deleteRecord = record as ae) != null)
			{
				// Deleting an unknown slot is ignored, and a deleted paint stays current if it was
				// selected.
				if (objects.ContainsKey((int)deleteRecord.Z()))
				{
					objects.Remove((int)deleteRecord.Z());
				}
				continue;
			}
			else if (record is DibPatternBrushRecord || record is SelectClipRegionRecord)
			{
				continue;
			}
			else if ((selectRecord = record as WordRecord) != null)
			{
				SKPaint selected;
				// Selecting an empty slot leaves the current pen and brush unchanged; otherwise
				// stroke-style paints become the pen and all others become the brush.
				if (!objects.TryGetValue((int)selectRecord.Type(), out selected))
				{
					continue;
				}
				if (selected.Style == SKPaintStyle.Stroke)
				{
					pen = selected;
				}
				else
				{
					brush = selected;
				}
			}
			else if (record is SelectPaletteRecord || record is PixelPoint || record is EmptyRecord || record is ShortValueRecord2 || record is vl || record is BkModeRecord)
			{
				continue;
			}
			else if ((mapModeRecord = record as Xl) != null)
			{
				MappingMode mapMode = mapModeRecord.Type();
				// Text, twips, isotropic and anisotropic modes leave the canvas unchanged. The
				// metric and English modes multiply the current canvas matrix by a fixed factor,
				// so repeated mode records compound.
				switch (mapMode)
				{
					case MappingMode.MM_TEXT:
						break;
					case MappingMode.MM_TWIPS:
						break;
					case MappingMode.MM_ISOTROPIC:
						break;
					case MappingMode.MM_ANISOTROPIC:
						break;
					case MappingMode.MM_LOENGLISH:
						canvas.Scale(0.96f, 0.96f);
						break;
					case MappingMode.MM_HIENGLISH:
						canvas.Scale(0.0960f, 0.0960f);
						break;
					case MappingMode.MM_LOMETRIC:
						canvas.Scale(0.377950f, 0.377950f);
						break;
					case MappingMode.MM_HIMETRIC:
						canvas.Scale(0.0377950f, 0.0377950f);
						break;
					default:
						break;
				}
			}
			else if ((fillModeRecord = record as Gl) != null)
			{
				// ALTERNATE maps to even-odd filling and any other value to winding.
				if (fillModeRecord.Z() == Te.ALTERNATE)
				{
					fillType = SKPathFillType.EvenOdd;
				}
				else
				{
					fillType = SKPathFillType.Winding;
				}
			}
			else if (record is SetTextAlignRecord2)
			{
				continue;
			}
			else if ((stretchModeRecord = record as Kl) != null)
			{
				stretchMode = stretchModeRecord.Z();
			}
			else if (record is UShortRecord || record is TextColorRecord || record is OffsetRecord)
			{
				continue;
			}
			else if (record is SetWindowExtRecord)
			{
				SetWindowExtRecord extent = record as SetWindowExtRecord;
				// Dividing by the current matrix scale makes the total scale equal bitmap size
				// over window extent. For example, a 1000-wide bitmap with extent 2000 and current
				// ScaleX 0.5 scales by 1, leaving a total of 0.5. Size() gives the horizontal
				// extent and Type() the vertical one.
				canvas.Scale(bitmap.Width / (float)extent.Size() / canvas.TotalMatrix.ScaleX, bitmap.Height / (float)extent.Type() / canvas.TotalMatrix.ScaleY);
			}
			else if (record is SetWindowOrgRecord)
			{
				SetWindowOrgRecord origin = record as SetWindowOrgRecord;
				canvas.Translate(-origin.Size(), -origin.Type());
			}
			else if ((header = record as PlaceableHeader) != null)
			{
				// A header with zero or negative width or height falls back to the 1000 by 1000
				// bitmap if none exists yet.
				if (header.GetRight() - header.GetLeft() <= 0 || header.GetBottom() - header.GetTop() <= 0)
				{
					if (bitmap == null)
					{
						bitmap = new SKBitmap(1000, 1000, false);
						canvas = new SKCanvas(bitmap);
						canvas.Clear(new SKColor(255, 255, 255));
					}
					continue;
				}
				// Bounds under 1000 in both directions give a bitmap of exactly that size. Larger
				// bounds give a bitmap 1000 tall with proportional width and a matching scale,
				// e.g. 3000 by 2000 yields 1500 by 1000 scaled by 0.5.
				if (Math.Max(header.GetRight() - header.GetLeft(), header.GetBottom() - header.GetTop()) < 1000)
				{
					bitmap = new SKBitmap(header.GetRight() - header.GetLeft(), header.GetBottom() - header.GetTop(), false);
					canvas = new SKCanvas(bitmap);
					canvas.Clear(new SKColor(255, 255, 255));
				}
				else
				{
					bitmap = new SKBitmap(1000 * (header.GetRight() - header.GetLeft()) / (header.GetBottom() - header.GetTop()), 1000, false);
					canvas = new SKCanvas(bitmap);
					canvas.Clear(new SKColor(255, 255, 255));
					canvas.Scale(1000F / (header.GetBottom() - header.GetTop()));
				}
			}
			else if (record is Wl)
			{
				continue;
			}
		}
		return bitmap;
	}
}
