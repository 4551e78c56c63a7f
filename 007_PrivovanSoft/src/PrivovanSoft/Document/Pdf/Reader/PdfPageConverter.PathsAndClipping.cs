/*
 * Paints the current path and keeps the clipping path up to date by turning Skia paths into point
 * lists, intersecting them in ssv and reading the resulting polygons back from ssu. Fill and
 * stroke requests transform the current path ssr by the CTM, set the sta flag, clip, and hand the
 * pieces to stc. Images are cut to the clip region in a new bitmap, polygon groups are rasterized
 * into pictures, and pictures can be merged into one. Because ssv, ssu, ssr and sta are shared
 * fields, every operation clears or resets them before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using SHPoint = SkiaSharp.SKPoint;
using SkiaSharp;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal partial class PdfPageConverter : IRenderListener
	{
		/// <summary>
		/// Every contour of path becomes one polygon in ssv with the given role.
		/// CreateIterator(true) force-closes each contour, so each one reaches the Close branch.
		/// For a line segment only buffer[0] is collected. Cubics are flattened only while sta is
		/// true; otherwise their four control points are added as they are.
		/// </summary>
		private void AddPathToClipper(SKPath path, PolyType polyType)
		{
			var buffer = new SHPoint[4];
			var points = new List<SHPoint>();
			var iterator = path.CreateIterator(true);
			while (true)
			{
				var verb = iterator.Next(buffer);
				if (verb == SKPathVerb.Line)
				{
					points.Add(buffer[0]);
				}
				else if (verb == SKPathVerb.Cubic)
				{
					if (sta)
						points.AddRange(SkiaExtensions.FlattenCubic(buffer[0], buffer[1], buffer[2], buffer[3]));
					else
					{
						points.Add(buffer[0]);
						points.Add(buffer[1]);
						points.Add(buffer[2]);
						points.Add(buffer[3]);
					}
				}
				else if (verb == SKPathVerb.Close)
				{
					// An empty contour is skipped. Clearing the list afterwards keeps points from
					// running into the next contour.
					if (points.Count > 0)
					{
						//	close contour
						if (path.LastPoint == path.Points[0] && points.First() != points.Last())
							points.Add(points.First());
						ssv.AddPolygon(stc(points.ToArray()), polyType);
					}
					points.Clear();
				}
				else if (verb == SKPathVerb.Done)
					break;
			}
			iterator.Dispose();
		}



		/// <summary>
		/// Adds a copy of the first outer point to polygon.outer, so the caller's polygon is
		/// changed. With holes, PolygonHoleFixer.Execute merges the outer ring and the holes into
		/// one point array.
		/// </summary>
		private SHPoint[] ToPoints(ExPolygon polygon)
		{
			polygon.outer.Add(polygon.outer[0]);
			if (polygon.holes.Count > 0)
			{
				var outer = stc(polygon.outer);
				var holes = new SHPoint[polygon.holes.Count][];
				for (var i = 0; i < polygon.holes.Count; i++)
					holes[i] = stc(polygon.holes[i]);
				return PolygonHoleFixer.Execute(outer, holes);
			}
			return stc(polygon.outer);
		}



		/// <summary>
		/// Works on a copy, so the source path is left unchanged. The matrix (1,0,0,1,dx,dy) is a
		/// pure translation.
		/// </summary>
		private SKPath CreateTranslatedPath(SKPath path, float dx, float dy)
		{
			var result = new SKPath(path);
			result.Transform(SkiaExtensions.ToSKMatrix(new Matrix(1, 0, 0, 1, dx, dy)));
			return result;
		}



		/// <summary>
		/// Nothing is drawn when the stroke colour is empty or fully transparent, or when there is
		/// no clipping path.
		/// </summary>
		private void StrokeClippedPath(GraphicsState state)
		{
			var color = state.GetStrokingColor();
			if (color.IsEmpty || color.A == 0 || state.clippingPath.PointCount == 0)
				return;
			//	Combine both path to compute one valid region.
			var clipIterator = state.clippingPath.CreateIterator(true);
			var clipBuffer = new SKPoint[4];
			var clipPoints = new List<SHPoint>();
			var pathIterator = ssr.CreateIterator(true);
			var pathBuffer = new SKPoint[4];
			var pathPoints = new List<SHPoint>();
			while (true)
			{
				var clipVerb = clipIterator.Next(clipBuffer);
				if (clipVerb == SKPathVerb.Line)
				{
					clipPoints.Add(clipBuffer[0]);
				}
				else if (clipVerb == SKPathVerb.Cubic)
				{
					if (sta)
						clipPoints.AddRange(SkiaExtensions.FlattenCubic(clipBuffer[0], clipBuffer[1], clipBuffer[2], clipBuffer[3]));
					else
					{
						clipPoints.Add(clipBuffer[0]);
						clipPoints.Add(clipBuffer[1]);
						clipPoints.Add(clipBuffer[2]);
						clipPoints.Add(clipBuffer[3]);
					}
				}
				else if (clipVerb == SKPathVerb.Close)
				{
					//	close contour
					if (state.clippingPath.LastPoint == state.clippingPath.Points[0] && clipPoints.First() != clipPoints.Last())
						clipPoints.Add(clipPoints.First());
					// The iterator over ssr is recreated for each clip contour, so the whole path
					// is walked again against every clip contour. The cost is contours of ssr
					// times contours of the clip.
					pathIterator.Dispose();
					pathIterator = ssr.CreateIterator(true);
					pathPoints.Clear();
					while (true)
					{
						var pathVerb = pathIterator.Next(pathBuffer);
						if (pathVerb == SKPathVerb.Line)
						{
							pathPoints.Add(pathBuffer[0]);
						}
						else if (pathVerb == SKPathVerb.Cubic)
						{
							if (sta)
								pathPoints.AddRange(SkiaExtensions.FlattenCubic(pathBuffer[0], pathBuffer[1], pathBuffer[2], pathBuffer[3]));
							else
							{
								pathPoints.Add(pathBuffer[0]);
								pathPoints.Add(pathBuffer[1]);
								pathPoints.Add(pathBuffer[2]);
								pathPoints.Add(pathBuffer[3]);
							}
						}
						else if (pathVerb == SKPathVerb.Close)
						{
							// A rectangle that yields exactly four points gets its first point
							// repeated, so the clipper receives a closed ring.
							if (ssr.IsRect && pathPoints.Count == 4)
								pathPoints.Add(pathPoints.First());
							if (ssr.LastPoint == ssr.Points[0] && pathPoints.First() != pathPoints.Last())
								pathPoints.Add(pathPoints.First());
							// Only the pieces of the path polyline that fall inside the current
							// clip contour come back in segments. Each piece goes to stc with
							// true, the same flag value that the unfilled polygon path uses.
							if (PolylineClippper.Execute(pathPoints.ToArray(), clipPoints.ToArray(), out var segments))
							{
								for (var i = 0; i < segments.Length; i++)
									stc(segments[i], true, state);
							}
							pathPoints.Clear();
						}
						else if (pathVerb == SKPathVerb.Done)
							break;
					}
					clipPoints.Clear();
				}
				else if (clipVerb == SKPathVerb.Done)
					break;
			}
			clipIterator.Dispose();
			pathIterator.Dispose();
		}



		/// <summary>
		/// A pattern colour space may have an empty colour, so the colour check applies only to
		/// other colour spaces.
		/// </summary>
		private void FillClippedPath(GraphicsState state)
		{
			var color = state.GetNonStrokingColor();
			if (state.clippingPath.PointCount == 0)
				return;
			//	Check if we need to fill with pattern
			if (!(state.nonstrokingColorSpace is PatternColorSpace))
				if (color.IsEmpty || color.A == 0)
					return;
			//	Make a region intersection
			ssv.Clear();
			AddPathToClipper(state.clippingPath, PolyType.ptClip);
			AddPathToClipper(ssr, PolyType.ptSubject);
			// The subject keeps the fill rule of ssr (even-odd or non-zero). The clip side uses
			// pftPositive.
			var fillType = ssr.FillType == SKPathFillType.EvenOdd
					? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero;
			ssv.Execute(ClipType.ctIntersection, ssu, fillType, PolyFillType.pftPositive);
			foreach (var polygon in ssu)
			{
				var points = ToPoints(polygon);
				// With a pattern and no solid colour, each result polygon becomes a closed path
				// filled by the pattern. Otherwise the points go to stc with false.
				if (state.nonstrokingColorSpace is PatternColorSpace && color.IsEmpty)
				{
					var path = new SKPath();
					path.AddPoly(points, true);
					stc(state, (state.nonstrokingColorSpace as PatternColorSpace).pattern, path, new Matrix());
				}
				else
					stc(points, false, state);
			}
		}



		/// <summary>
		/// Does nothing unless graphics are kept. ssr is transformed in place by the CTM before
		/// clipping, so it must still hold user-space coordinates when this is called. sta is set
		/// so that curves are flattened during clipping, and reset afterwards.
		/// </summary>
		private void StrokePath(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;
			ssr.Transform(SkiaExtensions.ToSKMatrix(state.ctm));
			sta = true;
			StrokeClippedPath(state);
			sta = false;
		}



		private void FillPath(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;
			ssr.Transform(SkiaExtensions.ToSKMatrix(state.ctm));
			sta = true;
			FillClippedPath(state);
			sta = false;
		}



		/// <summary>
		/// Fill runs before stroke, so the stroke output comes after the fill output.
		/// </summary>
		private void FillStrokePath(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;
			ssr.Transform(SkiaExtensions.ToSKMatrix(state.ctm));
			sta = true;
			FillClippedPath(state);
			StrokeClippedPath(state);
			sta = false;
		}


		/// <summary>
		/// The new clip is the intersection of path with the existing clip, or with sst when no
		/// clip is set yet. path is transformed in place, so the caller's path object changes.
		/// </summary>
		internal void DoModifyClippingPath(GraphicsState state, SKPath path)
		{
			if (path.PointCount == 0)
				return;
			var fillType = path.FillType == SKPathFillType.EvenOdd
					? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero;

			ssv.Clear();
			if (state.clippingPath.PointCount > 0)
				AddPathToClipper(state.clippingPath, PolyType.ptClip);
			else
				ssv.AddPolygon(sst, PolyType.ptClip);
			path.Transform(SkiaExtensions.ToSKMatrix(state.GetCTM().Rot()));
			// Only the new path is flattened. The existing clip goes through AddPathToClipper with
			// sta as it stands at the time of the call.
			sta = true;
			AddPathToClipper(path, PolyType.ptSubject);
			sta = false;
			ssv.Execute(ClipType.ctIntersection, ssu, fillType, PolyFillType.pftPositive);
			// The old clip is replaced, not combined, so the result polygons are its only content.
			state.clippingPath.Reset();
			foreach (var polygon in ssu)
			{
				SHPoint[] points;
				polygon.outer.Add(polygon.outer[0]);
				if (polygon.holes.Count > 0)
				{
					var outer = stc(polygon.outer);
					var holes = new SHPoint[polygon.holes.Count][];
					for (var i = 0; i < polygon.holes.Count; i++)
						holes[i] = stc(polygon.holes[i]);
					points = PolygonHoleFixer.Execute(outer, holes);
				}
				else
					points = stc(polygon.outer);
				// A closed quadrilateral comes back with five points, point 4 repeating point 0.
				// For example, (0,0),(10,0),(10,10),(0,10),(0,0) is cut to its four corners, and
				// AddPoly closes the shape itself.
				if (points.Count() > 4 && points[0].X == points[4].X && points[0].Y == points[4].Y)
					points = new[] { points[0], points[1], points[2], points[3] };
				state.clippingPath.AddPoly(points, true);
			}
		}


		private SKBitmap ClipImage(ImageRenderInfo renderInfo, SKBitmap bitmap, out bool hasTransparentPixels)
		{
			// checker keeps the image region in stx for the comparison below.
			var checker = new afz();
			var state = renderInfo.GetGraphicsState();
			var clipPath = new SKPath(state.clippingPath);
			// The unit square is the image space of the XObject, so mapping it by the CTM gives
			// the image quadrilateral on the page.
			var corners = new[]{
				new SHPoint(0, 0),
				new SHPoint(1, 0),
				new SHPoint(1, 1),
				new SHPoint(0, 1)
			};
			corners = SkiaExtensions.ToSKMatrix(state.GetCTM()).MapPoints(corners);

			ssv.Clear();
			AddPathToClipper(clipPath, PolyType.ptClip);
			checker.stx = stc(corners);
			ssv.AddPolygon(checker.stx, PolyType.ptSubject);
			// Only a single intersection polygon without holes and with at least four points is
			// compared. Its outer ring is reordered with checker's sty and stz, and its first four
			// points are checked against stx.
			if (ssv.Execute(ClipType.ctIntersection, ssu) && ssu.Count > 0 &&
				ssu[0].holes.Count == 0 && ssu[0].outer.Count >= 4)
			{
				//	the image is clipped if the intersection differs from the image region
				hasTransparentPixels = !checker.stx.SequenceEqual(
						ssu[0].outer.SkipWhile(checker.sty).Concat(ssu[0].outer.TakeWhile(checker.stz)).Take(4));
			}
			var size = renderInfo.GetSize();
			var matrix = new Matrix();
			// Moves the image origin (ctm[4], ctm[5]) to zero, then applies the axis directions
			// and flips y around size.Height into image orientation.
			matrix.Translate(-state.ctm[4], -state.ctm[5]);
			clipPath.Transform(SkiaExtensions.ToSKMatrix(matrix));
			//	Extract rotation matrix from ctm
			var xAxis = state.ctm.GetOrientationVector(new Vector(1, 0, 1));
			var yAxis = state.ctm.GetOrientationVector(new Vector(0, 1, 1));
			matrix = new Matrix(xAxis[0], -yAxis[0], xAxis[1], -yAxis[1], 0, size.Height);
			clipPath.Transform(SkiaExtensions.ToSKMatrix(matrix));
			// Page units per pixel, taken from the longer bitmap side. For example, size.Width 200
			// and a bitmap 800 wide give scale 0.25, and 200 / 0.25 = 800 pixels.
			var scale = 50f;
			if (bitmap.Width > bitmap.Height)
				scale = size.Width / bitmap.Width;
			else
				scale = size.Height / bitmap.Height;
			matrix = new Matrix();
			matrix.Scale(1 / scale, 1 / scale);
			clipPath.Transform(SkiaExtensions.ToSKMatrix(matrix));
			// When the clip is a rectangle covering the bitmap to within one pixel and the output
			// size equals the bitmap size, the original bitmap is returned and no copy is made.
			if (clipPath.IsRect && Math.Abs(clipPath.Bounds.Width - bitmap.Width) < 1 &&
				Math.Abs(clipPath.Bounds.Height - bitmap.Height) < 1 &&
				(int)(size.Width / scale) == bitmap.Width && (int)(size.Height / scale) == bitmap.Height)
			{
				hasTransparentPixels = bitmap.AlphaType != SkiaSharp.SKAlphaType.Opaque;
				return bitmap;
			}
			//	Scale the bitmap and clip it by the clipping path
			var result = new SKBitmap(Math.Max(1, (int)(size.Width / scale)), Math.Max(1, (int)(size.Height / scale)), false);
			var canvas = new SKCanvas(result);
			try
			{
				// The clear colour is fully transparent, so anything outside the clip stays
				// transparent.
				canvas.Clear(new SkiaSharp.SKColor(255, 255, 255, 0));
				canvas.ClipPath(clipPath, SKClipOperation.Intersect, false);
				canvas.DrawBitmap(bitmap, new SKRect(0, 0, result.Width, result.Height));
			}
			finally
			{
				canvas.Dispose();
			}
			clipPath.Dispose();
			hasTransparentPixels = result.AlphaType != SkiaSharp.SKAlphaType.Opaque;
			return result;
		}

		/// <summary>
		/// Checks if two colors is same
		/// </summary>
		internal static bool IsSameColor(Color color1, Color color2)
		{
			// Each colour channel may differ by up to 3, while alpha must match exactly. For
			// example, R 100 against 103 counts as the same, but 100 against 104 does not.
			return Math.Abs(color1.R - color2.R) < 4
					&& Math.Abs(color1.G - color2.G) < 4
					&& Math.Abs(color1.B - color2.B) < 4
					&& color1.A == color2.A;
		}


		private void DrawPolygon(SKCanvas canvas, CPolygon polygon)
		{
			if (polygon.stroke)
			{
				var paint = new SkiaSharp.SKPaint();
				paint.Color = SkiaExtensions.ToSKColor(polygon.color, new Color(0, 0, 0, 0));
				paint.Style = SkiaSharp.SKPaintStyle.Stroke;
				// The stroke width never drops below charoverlap_linerule, so thin lines stay
				// visible.
				paint.StrokeWidth = polygon.linewidth > charoverlap_linerule ? polygon.linewidth : charoverlap_linerule;
				// Cap codes follow the PDF numbering: 1 is round, 2 is projecting square, and any
				// other value is butt.
				switch (polygon.linecap)
				{
					case 1:
						paint.StrokeCap = SkiaSharp.SKStrokeCap.Round;
						break;
					case 2:
						paint.StrokeCap = SkiaSharp.SKStrokeCap.Square;
						break;
					default:
						paint.StrokeCap = SkiaSharp.SKStrokeCap.Butt;
						break;
				}

				// Join codes: 1 is round and 2 is bevel. Any other value is a miter, and only that
				// case uses the polygon's miter limit.
				switch (polygon.linejoin)
				{
					case 1:
						paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Round;
						break;
					case 2:
						paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Bevel;
						break;
					default:
						paint.StrokeJoin = SkiaSharp.SKStrokeJoin.Miter;
						paint.StrokeMiter = polygon.miterlimit;
						break;
				}

				// Polygon mode connects consecutive points with lines, but does not join the last
				// point back to the first.
				canvas.DrawPoints(SkiaSharp.SKPointMode.Polygon, polygon.points, paint);
				paint.Dispose();
			}
			else
			{
				var paint = new SkiaSharp.SKPaint();
				paint.Color = SkiaExtensions.ToSKColor(polygon.color, new Color(0, 0, 0, 0));
				paint.Style = SkiaSharp.SKPaintStyle.Fill;
				var path = new SkiaSharp.SKPath();
				path.AddPoly(polygon.points, true);
				canvas.DrawPath(path, paint);
				path.Dispose();
				paint.Dispose();
			}
		}


		private CPicture CreatePictureFromPolygons(CBlock block)
		{
			//	convert CPolygon objs to pixels only
			//	1. create memory bitmap with special size
			//	2. set world matrix
			//	3. convert all polygons to pixels w.r.t. z-order
			//	4. return bitmap with its position and size		
			var picWidth = (int)(((block.Width + 1) / 72d * 300));
			var picHeight = (int)(((block.Height + 1) / 72d * 300));
			if (picWidth == 0 || picHeight == 0)
				return null;
			var bitmap = new SkiaSharp.SKBitmap(picWidth, picHeight, SKColorType.Rgba8888, SkiaSharp.SKAlphaType.Premul);
			var canvas = new SkiaSharp.SKCanvas(bitmap);
			try
			{
				canvas.Clear();
				var scale = ((double)300 / 72);
				// Maps x to scale * (x - Left) and y to scale * (Top - y), so block.Top becomes
				// pixel row 0 and y grows downward.
				canvas.SetMatrix(SkiaExtensions.ToSKMatrix(new Matrix(scale, 0, 0, -scale, -block.Left * scale, block.Top * scale)));
				block.SortByZOrder();
				// Every item must be a CPolygon, because the foreach casts each one. Sorting first
				// makes later z-orders paint over earlier ones.
				foreach (CPolygon polygon in block.list)
					DrawPolygon(canvas, polygon);
				return new CPicture(bitmap)
				{
					Bounds = block.Bounds,
					ZOrder = block.ZOrder,
					HasTransparentPixels = true,
				};
			}
			finally
			{
				canvas.Dispose();
			}
		}


		private CPicture MergePictures(CBlock block)
		{
			// Merged pictures use two pixels per unit.
			var picWidth = (int)(Math.Abs(block.Width) * 2f);
			var picHeight = (int)(Math.Abs(block.Height) * 2f);
			if (picWidth == 0 || picHeight == 0)
				return null;
			var bitmap = new SkiaSharp.SKBitmap(picWidth, picHeight, false);
			var canvas = new SkiaSharp.SKCanvas(bitmap);
			try
			{
				canvas.Clear();
				block.SortByZOrder();
				foreach (CPicture picture in block.list)
				{
					// Each picture is placed relative to the block's left and top edges, with y
					// flipped. For example, block Left 10 and Top 100 with a picture at Left 20,
					// Top 90 and width 9 gives a rectangle from (20,20) to (40, ...).
					var destination = new SkiaSharp.SKRect((int)((picture.Left - block.Left) * 2f),
																(int)((block.Top - picture.Top) * 2f),
																(int)((picture.Left - block.Left) * 2f) + (int)(Math.Abs(picture.Width + 1) * 2f),
																(int)((block.Top - picture.Top) * 2f) + (int)(Math.Abs(picture.Height + 1) * 2f));
					//	Do not use dpi info to render the image here, just use pixels				
					canvas.DrawImage(SkiaSharp.SKImage.FromBitmap(picture.Picture), new SkiaSharp.SKRect(0, 0, picture.Picture.Width, picture.Picture.Height), destination);
				}
				// Every item must be a CPicture. The merge takes the lowest z-order of its parts
				// and is transparent if any part is.
				return new CPicture(bitmap)
				{
					Bounds = block.Bounds,
					ZOrder = block.list.Min(frame => frame.ZOrder),
					HasTransparentPixels = block.list.Cast<CPicture>().Any(p => p.HasTransparentPixels),
				};
			}
			finally
			{
				canvas.Dispose();
			}
		}

		/// <summary>
		/// Splits the items of block1 into groups of items whose bounds intersect within the given proximity
		/// </summary>
		/// <param name="block1"></param>
		/// <param name="proximity"></param>
		protected CBlock GetIntersectingRegions(CBlock block1, float proximity)
		{
			// Grouping is transitive, and block1 is emptied along the way. If A touches B and B
			// touches C, all three end up in one group even when A and C are apart.
			var groups = new CBlock();
			while (block1.ItemsCount > 0)
			{
				//	A list of polygons.
				var list = new CBlock();
				groups.AddItem(list);
				list.AddItem(block1[0]);
				block1.RemoveItem(0);
				var pos = 0;
				while (true)
				{
					// count is fixed before the pass, so items added during the pass are checked
					// in the next pass, which starts at pos.
					var count = list.ItemsCount;
					//	Try to add more items that intersects with polygons.
					for (var i = pos; i < count; i++)
					{
						var j = 0;
						var bounds = list[i].Bounds;
						while (j < block1.ItemsCount)
						{
							//	Pick up the polygon from the original collection and add to the list.
							if (block1[j].IntersectWith(bounds, proximity))
							{
								list.AddItem(block1[j]);
								// After a removal j stays the same, because the next item has
								// moved into slot j.
								block1.RemoveItem(j);
							}
							else
								j++;
						}
					}
					pos = count;
					// The loop stops when a pass adds nothing or when nothing is left to take.
					if (pos >= list.ItemsCount || block1.ItemsCount <= 0)
						break;
				}
				list.ComputeBounds();
			}
			return groups;
		}


		/// <summary>
		/// Splits the polygons of block1 into groups of polygons that intersect within the given proximity
		/// </summary>
		/// <param name="block1"></param>
		/// <param name="proximity"></param>
		/// <returns></returns>
		private CBlock GroupIntersectingPolygons(CBlock block1, float proximity)
		{
			// Works like GetIntersectingRegions, but tests polygon against polygon instead of
			// against bounds. Every item must be a CPolygon, because the as casts give null for
			// anything else. block1 is emptied.
			var groups = new CBlock();
			while (block1.ItemsCount > 0)
			{
				//	A list of polygons.
				var list = new CBlock();
				groups.AddItem(list);
				list.AddItem(block1[0]);
				block1.RemoveItem(0);
				var pos = 0;
				while (true)
				{
					var count = list.ItemsCount;
					//	Try to add more items that intersects with polygons.
					for (var i = pos; i < count; i++)
					{
						var j = 0;
						// Only the items found in the previous pass act as seeds. Earlier seeds
						// have already been tested against every remaining item.
						CPolygon pi = list[i] as CPolygon;
						CPolygon pj;
						while (j < block1.ItemsCount)
						{
							pj = block1[j] as CPolygon;
							//	Pick up the polygon from the original collection and add to the list.
							if (pj.IntersectWith(pi, proximity))
							{
								list.AddItem(pj);
								block1.RemoveItem(j);
							}
							else
								j++;
						}
					}
					//	if no more polygons found for list then we are done
					pos = count;
					if (pos >= list.ItemsCount || block1.ItemsCount <= 0)
						break;
				}
				//	Get the list bounds, so we can get the box
				list.ComputeBounds();
			}
			return groups;
		}
	}
}
