/*
 * Turns PDF path, clipping and shading operations into polygons and pictures, and merges such
 * items into combined pictures. Drawing operations flatten the current path held in puo by the CTM
 * and intersect it with the state's clipping path through the polygon clipper pur, which writes
 * its results into puq. The pieces go to AddPolygon or, for pattern fills, to the shading
 * renderer, which adds a CPicture to pictures. Because pur and puq are shared, each step that uses
 * them clears pur first and reads puq before the next step starts. Grouping helpers split blocks
 * into intersecting groups, which the block converters render at fixed resolutions, and
 * CreateEmptyParagraphs fills leftover vertical space with empty paragraphs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal partial class PdfPageConverter : IRenderListener
	{
		#region Utilities

		/// <summary>
		/// Inflates polygons,
		/// so that all sharp corners will be rounded in some degree,
		/// that very handy when a thin polygon should be converted using GraphicsPath.FromPoints.
		/// </summary>
		/// <param name="polygon">A polygon to be inflated.</param>
		/// <returns>Points of inflated polygon.</returns>
		private PointF[] Inflate(ExPolygon polygon)
		{
			// Appending the first point closes the outer ring. This mutates the passed polygon, so
			// calling this twice on the same ExPolygon adds the point twice.
			polygon.outer.Add(polygon.outer[0]);

			// With holes, each ring is inflated on its own and PolygonHoleFixer merges the outer
			// ring and the holes into the single point array this method returns.
			if (polygon.holes.Count > 0)
			{
				PointF[] ro = Inflate(polygon.outer);
				PointF[][] rh = new PointF[polygon.holes.Count][];

				for (int i = 0; i < polygon.holes.Count; i++)
				{
					rh[i] = Inflate(polygon.holes[i]);
				}

				return PolygonHoleFixer.Execute(ro, rh);
			}
			else
				return Inflate(polygon.outer);
		}

		/// <summary>
		/// Translates path.
		/// </summary>
		/// <param name="path">Path to transform.</param>
		/// <param name="dx">x-axis offset.</param>
		/// <param name="dy">y-axis offset.</param>
		/// <returns>Translated path.</returns>
		private System.Drawing.Drawing2D.GraphicsPath TranslatePath(
			System.Drawing.Drawing2D.GraphicsPath path, float dx, float dy)
		{
			// Cloning leaves the caller's path untouched; only the copy is moved, by a pure
			// translation matrix with identity scale and offsets dx, dy.
			System.Drawing.Drawing2D.GraphicsPath rpath = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
			rpath.Transform(new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, dx, dy));
			return rpath;
		}

		/// <summary>
		/// Inflates path.
		/// </summary>
		/// <param name="path">Path to inflate.</param>
		/// <param name="offset">Offset scale.</param>
		/// <returns>Points of inflated path.</returns>
		private PointF[] Inflate(System.Drawing.Drawing2D.GraphicsPath path, float offset)
		{
			// Each copy is shifted by half the offset, so offset 2 moves the copies 1 unit in each
			// of the eight compass directions. Their union with the original widens the outline by
			// about 1 unit on every side, which gives hairline polygons a fillable area.
			float dx = offset / 2f;

			// pur is shared with the other clipping steps, so it must be cleared before subjects
			// are added, or earlier input would join the union.
			pur.Clear();

			AddPath(path, PolyType.ptSubject);
			AddPath(TranslatePath(path, dx, dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, -dx, -dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, dx, -dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, -dx, dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, 0, dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, 0, -dx), PolyType.ptSubject);
			AddPath(TranslatePath(path, dx, 0), PolyType.ptSubject);
			AddPath(TranslatePath(path, -dx, 0), PolyType.ptSubject);
			// pftPositive keeps regions with a winding count above zero, so overlapping copies of
			// the same orientation merge. When the union is empty, the unmodified path points are
			// returned. Otherwise the first resulting polygon is converted through the ExPolygon
			// overload, which closes it and merges its holes.
			pur.Execute(ClipType.ctUnion, puq, PolyFillType.pftPositive, PolyFillType.pftPositive);

			if (puq.Count == 0)
				return path.PathPoints;
			else
				return Inflate(puq[0]);
		}

		/// <summary>
		/// Every subpath of puo is clipped as an open polyline against every subpath of the
		/// clipping path, and each surviving piece becomes a stroked polygon. Nothing is drawn for
		/// an empty or fully transparent stroking colour or for an empty clipping path.
		/// </summary>
		private void DoStroke(GraphicsState state)
		{
			System.Drawing.Color color = state.GetStrokingColor();

			if (color.IsEmpty || color.A == 0 || state.clippingPath.PointCount == 0)
				return;

			System.Drawing.Drawing2D.GraphicsPathIterator clip = new System.Drawing.Drawing2D.GraphicsPathIterator(state.clippingPath);
			System.Drawing.Drawing2D.GraphicsPath pathClip = new System.Drawing.Drawing2D.GraphicsPath();

			System.Drawing.Drawing2D.GraphicsPathIterator item = new System.Drawing.Drawing2D.GraphicsPathIterator(puo);
			System.Drawing.Drawing2D.GraphicsPath pathItem = new System.Drawing.Drawing2D.GraphicsPath();

			// The item iterator is rewound for each clip subpath, so the work grows with the
			// number of clip subpaths times the number of path subpaths.
			clip.Rewind();
			bool isClosed;
			while (clip.NextSubpath(pathClip, out isClosed) > 0)
			{
				item.Rewind();
				while (item.NextSubpath(pathItem, out isClosed) > 0)
				{
					PointF[][] result;
					// PolylineClippper returns its pieces in result. They are added only on a true
					// return, each as a separate stroked polyline.
					if (PolylineClippper.Execute(pathItem.PathPoints, pathClip.PathPoints, out result))
					{
						for (int i = 0; i < result.Length; i++)
						{
							AddPolygon(result[i], true, state);
						}
					}
				}
			}

			clip.Dispose();
			item.Dispose();
		}

		/// <summary>
		/// Fills the flattened current path intersected with the clipping path. Pattern colour
		/// spaces skip the colour check because their colour can be empty while the pattern
		/// supplies the paint.
		/// </summary>
		private void DoFill(GraphicsState state)
		{
			System.Drawing.Color color = state.GetNonStrokingColor();

			if (state.clippingPath.PointCount == 0)
				return;

			if (!(state.nonstrokingColorSpace is PatternColorSpace))
			{
				if (color.IsEmpty || color.A == 0)
					return;
			}

			pur.Clear();
			AddPath(state.clippingPath, PolyType.ptClip);
			AddPath(puo, PolyType.ptSubject);
			// Alternate fill mode (even-odd) maps to pftEvenOdd and Winding maps to pftNonZero, so
			// the subject keeps the fill rule chosen for the path; the clip side uses positive
			// fill.
			PolyFillType type = (puo.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero);
			pur.Execute(ClipType.ctIntersection, puq, type, PolyFillType.pftPositive);

			foreach (var path in puq)
			{
				// Each intersection piece is closed and inflated, with its holes merged, into one
				// point array.
				System.Drawing.PointF[] points = Inflate(path);

				// An empty colour in a pattern space means the pattern paints the piece. The
				// points are rebuilt into a GraphicsPath with a start type, line types and a final
				// closing line, then rendered by the pattern overload with an identity matrix.
				if (state.nonstrokingColorSpace is PatternColorSpace && color.IsEmpty)
				{
					byte[] p = new byte[points.Length];
					p[0] = (byte)System.Drawing.Drawing2D.PathPointType.Start;
					p[p.Length - 1] = (byte)(System.Drawing.Drawing2D.PathPointType.CloseSubpath | System.Drawing.Drawing2D.PathPointType.Line);

					for (int i = 1; i < p.Length - 1; i++)
					{
						p[i] = (byte)System.Drawing.Drawing2D.PathPointType.Line;
					}

					System.Drawing.Drawing2D.GraphicsPath pp = new System.Drawing.Drawing2D.GraphicsPath(points, p);
					DoFill(state, ((state.nonstrokingColorSpace as PatternColorSpace).pattern), pp, new System.Drawing.Drawing2D.Matrix());
				}
				else
				{
					// Otherwise the piece is added as a filled, not stroked, polygon.
					AddPolygon(points, false, state);
				}
			}
		}

		/// <summary>
		/// Stroke-only operation; it does nothing unless the PreserveGraphics option is on.
		/// </summary>
		private void DoDraw(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;

			// Flatten mutates puo in place. Curves become line segments and the points move into
			// the space given by the CTM, so the path must be flattened exactly once before
			// DoStroke or DoFill read it.
			puo.Flatten(state.GetCTM(), PdfPageConverter.CurveFlatness);
			DoStroke(state);
		}

		private void DoFillPath(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;

			puo.Flatten(state.GetCTM(), PdfPageConverter.CurveFlatness);
			DoFill(state);
		}

		/// <summary>
		/// Fill runs before stroke so the outline is added after the interior, the order in which
		/// PDF fill-and-stroke operators paint.
		/// </summary>
		private void DoFillDraw(GraphicsState state)
		{
			if (!_options.PreserveGraphics)
				return;

			puo.Flatten(state.GetCTM(), PdfPageConverter.CurveFlatness);
			DoFill(state);
			DoStroke(state);
		}

		/// <summary>
		/// Intersects the current clipping path with a new one and stores the result back in
		/// state.clippingPath. An empty new path leaves the clip unchanged.
		/// </summary>
		internal void DoModifyClippingPath(GraphicsState state, System.Drawing.Drawing2D.GraphicsPath newClippingPath)
		{
			if (newClippingPath.PointCount == 0)
				return;

			PolyFillType type = (newClippingPath.FillMode == System.Drawing.Drawing2D.FillMode.Alternate ? PolyFillType.pftEvenOdd : PolyFillType.pftNonZero);

			pur.Clear();
			// Without a current clip, pup serves as the clip side, so the first clip is taken
			// relative to it.
			if (state.clippingPath.PointCount > 0)
				AddPath(state.clippingPath, PolyType.ptClip);
			else
				pur.AddPolygon(pup, PolyType.ptClip);
			// The new path is flattened by the CTM in place, which changes the caller's object.
			// The current clip, built from earlier flattened results, is already in that space.
			newClippingPath.Flatten(state.GetCTM(), PdfPageConverter.CurveFlatness);
			AddPath(newClippingPath, PolyType.ptSubject);
			pur.Execute(ClipType.ctIntersection, puq, type, PolyFillType.pftPositive);

			// The clip is reset only after Execute has read it. An empty intersection leaves it
			// with no points, so later strokes and fills on this state return without drawing.
			state.clippingPath.Reset();

			foreach (ExPolygon poly in puq)
			{
				System.Drawing.PointF[] contour;
				// Each result is closed, inflated and hole-merged as in the ExPolygon Inflate
				// overload, and each resulting contour is added as its own polygon of the clip.
				poly.outer.Add(poly.outer[0]);
				if (poly.holes.Count > 0)
				{
					System.Drawing.PointF[] ro = Inflate(poly.outer);
					System.Drawing.PointF[][] rh = new PointF[poly.holes.Count][];

					for (int i = 0; i < poly.holes.Count; i++)
					{
						rh[i] = Inflate(poly.holes[i]);
					}

					contour = PolygonHoleFixer.Execute(ro, rh);
				}
				else
					contour = Inflate(poly.outer);

				state.clippingPath.AddPolygon(contour);
			}
		}

		/// <summary>
		/// Renders an image into a new ARGB bitmap clipped by the state's clipping path, expressed
		/// in the image's own pixel space. ByteAlign is false only when the clip leaves the image's
		/// placed quadrilateral unchanged.
		/// </summary>
		private System.Drawing.Image GetClippedImage(ImageRenderInfo info, System.Drawing.Image Image, out bool ByteAlign)
		{
			Analizer analizer = new Analizer();
			GraphicsState state = info.GetGraphicsState();
			System.Drawing.Drawing2D.GraphicsPath pathTemplate = (System.Drawing.Drawing2D.GraphicsPath)state.clippingPath.Clone();
			// A PDF image occupies the unit square of its image space, and the CTM maps that
			// square to the image's quadrilateral on the page.
			System.Drawing.PointF[] pathResult = new PointF[]{
				new System.Drawing.PointF(0, 0),
				new System.Drawing.PointF(1, 0),
				new System.Drawing.PointF(1, 1),
				new System.Drawing.PointF(0, 1)};
			state.GetCTM().TransformPoints(pathResult);

			pur.Clear();
			AddPath(pathTemplate, PolyType.ptClip);
			analizer.pathBase = Inflate(pathResult);
			pur.AddPolygon(analizer.pathBase, PolyType.ptSubject);

			ByteAlign = true;
			// The intersection's outer ring is rotated to start at its first vertex found in
			// pathBase. If its first four points then equal pathBase, the clip did not cut the
			// image. A failed, empty or holed intersection, or one with fewer than four points,
			// leaves ByteAlign true.
			if (pur.Execute(ClipType.ctIntersection, puq) && puq.Count > 0 && puq[0].holes.Count == 0 && puq[0].outer.Count >= 4)
				ByteAlign = !(analizer.pathBase as System.Collections.Generic.IEnumerable<IntPoint>).SequenceEqual(puq[0].outer.SkipWhile(analizer.IsStartPoint).Concat(puq[0].outer.TakeWhile(analizer.IsEndPoint)).Take(4));

			System.Drawing.Drawing2D.Matrix matrix;
			SizeF size = info.GetSize();
			matrix = new System.Drawing.Drawing2D.Matrix();
			// Removing the CTM's translation (elements 6 and 7) places the clip relative to the
			// image's origin.
			matrix.Translate(-state.ctm[6], -state.ctm[7]);
			pathTemplate.Transform(matrix);

			Vector v1 = state.ctm.GetOrientationVector(new Vector(1, 0, 1));
			Vector v2 = state.ctm.GetOrientationVector(new Vector(0, 1, 1));
			// The CTM's orientation vectors, with negated y terms and an offset of size.Height,
			// turn the y-up clip into y-down bitmap space.
			matrix = new System.Drawing.Drawing2D.Matrix(v1[0], -v2[0], v1[1], -v2[1], 0, size.Height);
			pathTemplate.Transform(matrix);

			// resolution comes from the image's longer side so the bitmap keeps that many pixels.
			// For example, size.Width 144 for a 300-pixel-wide image at 96 dpi gives 144 × 96 /
			// 300 = 46.08, and the bitmap width is 144 / 46.08 × 96 = 300.
			float resolution = 50f;
			if (Image.Width > Image.Height)
				resolution = size.Width * Image.HorizontalResolution / Image.Width;
			else
				resolution = size.Height * Image.VerticalResolution / Image.Height;

			matrix = new System.Drawing.Drawing2D.Matrix();
			// Scaling by dpi / resolution converts clip units to pixels at the same rate used for
			// the bitmap size.
			matrix.Scale(Image.HorizontalResolution / resolution, Image.VerticalResolution / resolution);
			pathTemplate.Transform(matrix);

			// Each side is at least 1 pixel, so a degenerate size still yields a valid bitmap.
			Bitmap bitmap = new Bitmap(System.Math.Max(1, (int)(size.Width / resolution * Image.HorizontalResolution)), System.Math.Max(1, (int)(size.Height / resolution * Image.VerticalResolution)), PixelFormat.Format32bppArgb);
			bitmap.SetResolution(Image.HorizontalResolution, Image.VerticalResolution);

			Graphics graphics = Graphics.FromImage(bitmap);
			try
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

				System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
				// Tile wrap mode stops GDI+ from blending edge pixels with the transparent area
				// outside the source while the image is stretched.
				attr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);
				// The bitmap starts fully transparent and SourceCopy writes pixels unblended, so
				// only the clipped area holds image data.
				graphics.Clear(System.Drawing.Color.FromArgb(0, System.Drawing.Color.Transparent));
				graphics.Clip = new Region(pathTemplate);
				graphics.DrawImage(Image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel, attr);
			}
			finally
			{
				if (graphics != null) ((System.IDisposable)graphics).Dispose();
			}

			pathTemplate.Dispose();
			return bitmap;
		}

		/// <summary>
		/// Its two predicates let LINQ rotate a clipped ring to start at its first vertex shared
		/// with pathBase. Both are linear searches of pathBase.
		/// </summary>
		protected class Analizer
		{
			public System.Collections.Generic.List<IntPoint> pathBase;
			public bool IsStartPoint(IntPoint point) { return !pathBase.Contains(point); }
			public bool IsEndPoint(IntPoint point) { return pathBase.Contains(point); }
		}

		/// <summary>
		/// Colours are close when R, G and B each differ by less than 4 and alpha is equal.
		/// (100,100,100) and (103,97,100) match; (104,100,100) does not.
		/// </summary>
		private static bool CloseColor(System.Drawing.Color color1, System.Drawing.Color color2)
		{
			return Math.Abs(color1.R - color2.R) < 4 && Math.Abs(color1.G - color2.G) < 4 && Math.Abs(color1.B - color2.B) < 4 && color1.A == color2.A;
		}

		/// <summary>
		/// Draws Polygon to Graphics.
		/// </summary>
		private void DoDraw(System.Drawing.Graphics graphics, CPolygon polygon)
		{
			// linecap and linejoin follow the PDF codes. Cap 1 is round, 2 is projecting square
			// and anything else is butt; join 1 is round, 2 is bevel and anything else is miter,
			// the only join that uses miterlimit.
			if (polygon.stroke)
			{
				System.Drawing.Pen pen = new System.Drawing.Pen(polygon.color, polygon.linewidth);
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

				switch (polygon.linecap)
				{
					case 1:
						pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
						break;
					case 2:
						pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
						break;
					default:
						pen.StartCap = System.Drawing.Drawing2D.LineCap.Flat;
						break;
				}
				pen.EndCap = pen.StartCap;

				switch (polygon.linejoin)
				{
					case 1:
						pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
						break;
					case 2:
						pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
						break;
					default:
						pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;
						pen.MiterLimit = polygon.miterlimit;
						break;
				}

				// DrawLines draws an open polyline, so a closed outline needs its first point
				// repeated at the end.
				graphics.DrawLines(pen, polygon.points);
			}
			else
			{
				// Fills use the polygon's color with GDI+'s default alternate fill mode.
				System.Drawing.Brush brush = new System.Drawing.SolidBrush(polygon.color);
				graphics.FillPolygon(brush, polygon.points);
			}
		}

		/// <summary>
		/// Converts combined block of polygons to picture.
		/// </summary>
		private CPicture ConvertPolygonBlockToPicture(CBlock block)
		{
			// Bitmaps are 200 dpi with one extra point per side, so a block 71 points wide gives
			// (71 + 1) / 72 × 200 = 200 pixels. A size that truncates to 0 returns null.
			int resolution = (int)((block.Width + 1) / 72f * 200f);
			int height = (int)((block.Height + 1) / 72f * 200f);

			if (resolution == 0 || height == 0)
				return null;

			System.Drawing.Bitmap rbitmap = new System.Drawing.Bitmap(resolution, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			rbitmap.SetResolution(200, 200);

			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(rbitmap))
			{
				graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
				graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
				// Drawing happens in points. The transform maps x to x − Left and y to Top − y,
				// which puts the block's top-left corner at the origin and turns the y-up page
				// into y-down.
				graphics.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, -block.Left, block.Top);
				graphics.Clear(System.Drawing.Color.FromArgb(0, System.Drawing.Color.Transparent));

				// Sorting by ZOrder first makes later items overdraw earlier ones under SourceOver
				// blending.
				block.SortByZOrder();
				foreach (CPolygon polygon in block.list)
				{
					DoDraw(graphics, polygon);
				}

				CPicture picture = new CPicture(rbitmap);
				picture.Bounds = block.Bounds;
				picture.ZOrder = block.ZOrder;
				// The transparent background may show through, so the result always reports
				// transparent pixels.
				picture.HasTransparentPixels = true;
				return picture;
			}
		}

		/// <summary>
		/// Converts combined block of pictures to picture.
		/// </summary>
		private CPicture ConvertPictureBlockToPicture(CBlock block)
		{
			// The largest item Width, truncated, serves as the dots per inch. Abs allows negative
			// sizes, since pictures built here carry negative heights. With a widest item of 150
			// and a block 300 wide, the bitmap is 300 / 72 × 150 = 625 pixels wide.
			int resolution = (int)block.list.Max(x => x.Width);
			int width = (int)(Math.Abs(block.Width) / 72f * resolution);
			int height = (int)(Math.Abs(block.Height) / 72f * resolution);

			if (width == 0 || height == 0)
				return null;

			System.Drawing.Bitmap rbitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			rbitmap.SetResolution(resolution, resolution);

			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(rbitmap))
			{
				graphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

				System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes();
				attr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

				block.SortByZOrder();
				foreach (CPicture frame in block.list)
				{
					// Each frame is placed relative to the block's left and top, with y measured
					// downward from Top, and is sized from its width and height plus one point.
					System.Drawing.Rectangle rect = new System.Drawing.Rectangle(
						(int)((frame.Left - block.Left) / 72f * resolution),
						(int)((block.Top - frame.Top) / 72f * resolution),
						(int)(Math.Abs(frame.Width + 1) / 72f * resolution),
						(int)(Math.Abs(frame.Height + 1) / 72f * resolution));

					graphics.DrawImage(frame.Picture, rect, 0, 0, frame.Picture.Width, frame.Picture.Height, System.Drawing.GraphicsUnit.Pixel, attr);
				}

				CPicture picture = new CPicture(rbitmap);
				picture.Bounds = block.Bounds;
				// The merged picture takes the lowest ZOrder of its parts and reports transparency
				// if any part does. Cast and the foreach both require every item to be a CPicture.
				picture.ZOrder = block.list.Min(x => x.ZOrder);
				picture.HasTransparentPixels = block.list.Cast<CPicture>().Any(x => x.HasTransparentPixels);
				return picture;
			}
		}

		/// <summary>
		/// Removes all items from block
		/// and returns a block of new blocks of intersecting items.
		/// </summary>
		/// <param name="block">A source block of items to make analysis.</param>
		/// <param name="tolerance">Value from 0.0 to 1.0,
		/// that represents normalized distance between items. 0.0 is fully overlapping.</param>
		protected CBlock GetIntersectingRegions(CBlock block, float tolerance)
		{
			// Moves every item of block into groups whose members are linked by chains of
			// overlapping bounds. If A meets B and B meets C, all three share a group even when A
			// and C do not. block ends empty, and each group gets its bounds computed.
			CBlock istemp;
			int i, k, last;
			CBlock rtemp = new CBlock();

			while (block.ItemsCount > 0)
			{
				istemp = new CBlock();
				rtemp.AddItem(istemp);
				istemp.AddItem(block[0]);
				block.RemoveItem(0);

				// Items last to n were added in the previous pass. Only they are tested against
				// the remaining items, since older members were already checked against everything
				// still left.
				last = 0;
				do
				{
					int n = istemp.ItemsCount;

					for (k = last; k < n; k++)
					{
						i = 0;
						RectangleF rectS = istemp[k].Bounds;

						while (i < block.ItemsCount)
						{
							if (block[i].IntersectWith(rectS, tolerance))
							{
								istemp.AddItem(block[i]);
								// RemoveItem shifts later items down, so i advances only when
								// nothing was removed.
								block.RemoveItem(i);
							}
							else
							{
								i++;
							}
						}
					}

					// The passes repeat while the last pass added members and items remain.
					last = n;
				} while (last < istemp.ItemsCount && block.ItemsCount > 0);

				istemp.ComputeBounds();
			}

			return rtemp;
		}

		/// <summary>
		/// Groups items like GetIntersectingRegions, but two items link when the CPolygon test
		/// between them succeeds rather than when their bounds overlap. Every item must be a
		/// CPolygon, because as yields null otherwise and the test is called on the result.
		/// </summary>
		private CBlock GetIntersectingPolygons(CBlock block, float tolerance)
		{
			CBlock istemp;
			int i, k, last;
			CBlock rtemp = new CBlock();

			while (block.ItemsCount > 0)
			{
				istemp = new CBlock();
				rtemp.AddItem(istemp);
				istemp.AddItem(block[0]);
				block.RemoveItem(0);

				last = 0;
				do
				{
					int n = istemp.ItemsCount;

					for (k = last; k < n; k++)
					{
						i = 0;
						CPolygon srcS = istemp[k] as CPolygon;

						while (i < block.ItemsCount)
						{
							CPolygon dstS = block[i] as CPolygon;
							if (dstS.IntersectWith(srcS, tolerance))
							{
								istemp.AddItem(dstS);
								block.RemoveItem(i);
							}
							else
							{
								i++;
							}
						}
					}

					last = n;
				} while (last < istemp.ItemsCount && block.ItemsCount > 0);

				istemp.ComputeBounds();
			}

			return rtemp;
		}

		/// <summary>
		/// Renders an axial or radial shading into a 200 dpi bitmap sized to the path's bounds and
		/// clipped to the path. The bitmap is added to pictures as a transparent picture with the
		/// next z-order from puu. Any other pattern type, or bounds smaller than one pixel, adds
		/// nothing.
		/// </summary>
		private void DoFill(GraphicsState state, BasePattern pattern, System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.Matrix m)
		{
			System.Drawing.Graphics graphics;
			System.Drawing.PointF[] points;
			Bitmap image = null;
			RectangleF bounds = default(RectangleF);

			if (pattern is AxialShading)
			{
				AxialShading axial = pattern as AxialShading;
				bounds = path.GetBounds();
				float width = Math.Abs(bounds.Width);
				float height = Math.Abs(bounds.Height);
				// For example, bounds of 36 × 18 points give 100 × 50 pixels.
				int resolutionWidth = (int)(width / 72f * 200f);
				int resolutionHeight = (int)(height / 72f * 200f);

				if (resolutionWidth == 0 || resolutionHeight == 0)
					return;

				image = new Bitmap(resolutionWidth, resolutionHeight, PixelFormat.Format32bppArgb);
				image.SetResolution(200, 200);

				using (graphics = Graphics.FromImage(image))
				{
					graphics.PageUnit = GraphicsUnit.Point;
					graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
					graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

					// transform starts as the shift that puts the bounds' top-left corner at the
					// origin, and rpath is the path copied under that shift.
					System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
					transform.Translate(-bounds.Left, -bounds.Top);
					System.Drawing.Drawing2D.GraphicsPath rpath = new System.Drawing.Drawing2D.GraphicsPath();
					rpath.AddPath(path, false);
					rpath.Transform(transform);

					// Multiply prepends by default, so axis points go through m, then the shading
					// matrix, then the shift.
					transform.Multiply(axial.GetMatrix());
					transform.Multiply(m);
					PointF p1 = new PointF(axial.coords[0], axial.coords[1]);
					PointF p2 = new PointF(axial.coords[2], axial.coords[3]);
					points = new PointF[] { p1, p2 };
					transform.TransformPoints(points);
					p1 = points[0];
					p2 = points[1];

					float maxLength = Math.Max(width, height);
					float length = (float)Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
					float delta = maxLength;

					System.Drawing.PointF pointA = new PointF(p1.X - delta * (p2.X - p1.X) / length, p1.Y - delta * (p2.Y - p1.Y) / length);
					System.Drawing.PointF pointB = new PointF(p2.X + delta * (p2.X - p1.X) / length, p2.Y + delta * (p2.Y - p1.Y) / length);
					System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(pointA, pointB, System.Drawing.Color.Empty, System.Drawing.Color.Empty);
					brush.InterpolationColors = axial.GetInterpolationColors(1000, maxLength / length, maxLength / length);

					// Flipping y makes the graphics y-up like PDF space, with bounds.Height as the
					// top.
					graphics.TranslateTransform(0, bounds.Height);
					graphics.ScaleTransform(1, -1);

					System.Drawing.Drawing2D.GraphicsPath clipPath = new System.Drawing.Drawing2D.GraphicsPath();
					// A shading bBox is mapped by the same transform; otherwise the whole bitmap
					// is the clip.
					if (axial.bBox != RectangleF.Empty)
					{
						clipPath.AddRectangle(axial.bBox);
						clipPath.Transform(transform);
					}
					else
					{
						clipPath.AddRectangle(new RectangleF(0, 0, width, height));
					}

					Region region = new Region(clipPath);
					graphics.Clip = region;
					graphics.FillPath(brush, rpath);
				}
			}
			else if (pattern is RadialShading)
			{
				RadialShading radial = pattern as RadialShading;
				bounds = path.GetBounds();
				float width = Math.Abs(bounds.Width);
				float height = Math.Abs(bounds.Height);
				int resolutionWidth = (int)(width / 72f * 200f);
				int resolutionHeight = (int)(height / 72f * 200f);

				if (resolutionWidth == 0 || resolutionHeight == 0)
					return;

				image = new Bitmap(resolutionWidth, resolutionHeight, PixelFormat.Format32bppArgb);
				image.SetResolution(200, 200);

				using (graphics = Graphics.FromImage(image))
				{
					graphics.PageUnit = GraphicsUnit.Point;
					graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
					graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

					System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix();
					transform.Translate(-bounds.Left, -bounds.Top);
					System.Drawing.Drawing2D.GraphicsPath rpath = new System.Drawing.Drawing2D.GraphicsPath();
					rpath.AddPath(path, false);
					rpath.Transform(transform);

					transform.Multiply(radial.GetMatrix());
					transform.Multiply(m);
					// Only the first centre is used. The radii are mapped as vectors, which ignore
					// translation, and their lengths are taken, so a rotation in the matrices does
					// not change them.
					points = new PointF[] { new PointF(radial.coords[0], radial.coords[1]) };
					transform.TransformPoints(points);
					System.Drawing.PointF center1 = points[0];
					points = new PointF[] { new PointF(radial.coords[2], 0), new PointF(radial.coords[5], 0) };
					transform.TransformVectors(points);
					float radius2 = (float)Math.Sqrt(points[0].X * points[0].X + points[0].Y * points[0].Y);
					float radius3 = (float)Math.Sqrt(points[1].X * points[1].X + points[1].Y * points[1].Y);
					float maxRadius = Math.Max(radius2, radius3);
					float minRadius = Math.Min(radius2, radius3);
					float distance = Math.Abs(radius3 - radius2);

					System.Drawing.Drawing2D.GraphicsPath gpath = new System.Drawing.Drawing2D.GraphicsPath();
					// PathGradientBrush paints only inside the ellipse of the larger radius, and
					// minRadius / distance tells GetInterpolationColors where the inner circle
					// lies.
					gpath.AddEllipse(center1.X - maxRadius, center1.Y - maxRadius, maxRadius * 2, maxRadius * 2);
					System.Drawing.Drawing2D.PathGradientBrush brush = new System.Drawing.Drawing2D.PathGradientBrush(gpath);
					System.Drawing.Color backgroundColor;
					brush.InterpolationColors = radial.GetInterpolationColors(1000, minRadius / distance, out backgroundColor);

					graphics.TranslateTransform(0, bounds.Height);
					graphics.ScaleTransform(1, -1);

					System.Drawing.Drawing2D.GraphicsPath clipPath = new System.Drawing.Drawing2D.GraphicsPath();
					if (radial.bBox != RectangleF.Empty)
					{
						clipPath.AddRectangle(radial.bBox);
						clipPath.Transform(transform);
					}
					else
					{
						clipPath.AddRectangle(new RectangleF(0, 0, width, height));
					}

					Region region = new Region(clipPath);
					graphics.Clip = region;

					// A background colour from GetInterpolationColors is painted everywhere
					// outside the inner circle, and the clip is restored afterwards. Failing that,
					// the shading's own background fills the whole path. The gradient is then
					// drawn on top.
					if (!backgroundColor.IsEmpty)
					{
						System.Drawing.Drawing2D.GraphicsPath bpath = new System.Drawing.Drawing2D.GraphicsPath();
						bpath.AddEllipse(new RectangleF(center1.X - minRadius, center1.Y - minRadius, minRadius * 2, minRadius * 2));
						Region bregion = region.Clone();
						bregion.Exclude(bpath);
						graphics.Clip = bregion;
						graphics.FillPath(new SolidBrush(backgroundColor), rpath);
						graphics.Clip = region;
					}
					else if (!radial.background.IsEmpty)
					{
						graphics.FillPath(new SolidBrush(radial.background), rpath);
					}

					graphics.FillPath(brush, rpath);
				}
			}

			if (image != null)
			{
				CPicture picture = new CPicture(image);
				// Bounds are converted to crop-box-relative coordinates for the page rotation, and
				// the bitmap is rotated to match; the resulting height or width is negative. With
				// no rotation, bounds (100, 200, 50, 30) and a crop box origin of (0, 0) give
				// (100, 230, 50, −30).
				switch (pageRotation)
				{
					case 90:
						picture.Bounds = new RectangleF(bounds.Y - cropBox.Y, cropBox.Width - (bounds.X - cropBox.X), bounds.Height, -bounds.Width);
						picture.Picture.RotateFlip(RotateFlipType.Rotate90FlipNone);
						break;
					case 180:
						picture.Bounds = new RectangleF(cropBox.Width - bounds.X - bounds.Width + cropBox.X, cropBox.Height - bounds.Y + cropBox.Y, bounds.Width, -bounds.Height);
						picture.Picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
						break;
					case 270:
						picture.Bounds = new RectangleF(cropBox.Height - bounds.Bottom + cropBox.Y, bounds.X + bounds.Width - cropBox.X, bounds.Height, -bounds.Width);
						picture.Picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
						break;
					default:
						picture.Bounds = new RectangleF(bounds.Left - cropBox.X, bounds.Bottom - cropBox.Y, bounds.Width, -bounds.Height);
						break;
				}

				picture.HasTransparentPixels = true;
				// puu is a running counter, so each picture gets a higher ZOrder than the one
				// before.
				picture.ZOrder = puu++;
				pictures.AddItem(picture);
			}

			return;
		}

		#endregion

		/// <summary>
		/// Consumes the vertical space in width with empty paragraphs of exact line spacing and
		/// returns how many were made. Sizes go from fontSize down to minimalFontSize, each used as
		/// long as it still fits, and the leftover is written back through width.
		/// </summary>
		protected int CreateEmptyParagraphs(BlockCollection blockCollection, ref double width, int fontSize, int minimalFontSize, bool alwaysCreate)
		{
			CharacterFormatData girl;
			Paragraph lastPara = blockCollection.LastOrDefault() as Paragraph;
			ParagraphFormatData parentFormat = new ParagraphFormatData();

			// Without a previous paragraph, the default font family is set for all four script
			// slots. Otherwise the last paragraph mark's formatting is copied without colour,
			// italic, bold or underline.
			if (lastPara == null)
			{
				girl = new CharacterFormatData();
				girl.FontNameASCII = PrivovanSoft.Document.InstalledFonts.DefaultFontFamily;
				girl.FontNameComplexScript = girl.FontNameASCII;
				girl.FontNameEastAsian = girl.FontNameASCII;
				girl.FontNameHighANSI = girl.FontNameASCII;
			}
			else
			{
				girl = lastPara.CharacterFormatForParagraphMark.GetDirectData().Clone();
				girl.FontColor = Color.Empty;
				girl.Italic = false;
				girl.Bold = false;
				girl.UnderlineStyle = UnderlineType.None;
			}

			int count = 0;
			Paragraph emptyParagraph = null;

			// Create paragraphs while size available.
			for (int fontSizeLocal = fontSize; fontSizeLocal >= minimalFontSize; fontSizeLocal--)
			{
				// Worked case: width 30, fontSize 12 and minimalFontSize 8 give two 12-point
				// paragraphs, leaving 6, which is smaller than every remaining size.
				while (width >= fontSizeLocal)
				{
					emptyParagraph = new Paragraph(_document);
					blockCollection.Add(emptyParagraph);

					parentFormat.LineSpacingRule = LineSpacingRule.Exactly;
					parentFormat.LineSpacing = fontSizeLocal;
					parentFormat.SpaceAfter = 0;
					parentFormat.SpaceBefore = 0;

					emptyParagraph.ParagraphFormat.SetDirectData(parentFormat.Clone());

					girl.Size = fontSizeLocal;
					emptyParagraph.CharacterFormatForParagraphMark.SetDirectData(girl.Clone());
					count++;

					width -= fontSizeLocal;
				}
			}

			// A leftover of at least 0.05 becomes the last paragraph's SpaceAfter. When no
			// paragraph was created and alwaysCreate is set, it instead becomes one paragraph
			// whose font size is at least 1 and whose line spacing absorbs it. NumericUtils.Round
			// returns the rounded amount and stores its remainder in width.
			if (width >= 0.05)
			{
				if (emptyParagraph == null)
				{
					if (alwaysCreate)
					{
						emptyParagraph = new Paragraph(_document);
						blockCollection.Add(emptyParagraph);

						girl.Size = (System.Math.Max(1.0, NumericUtils.Round49(width)));
						emptyParagraph.CharacterFormatForParagraphMark.SetDirectData(girl.Clone());

						parentFormat.LineSpacingRule = LineSpacingRule.Exactly;

						double remainderEmpty = 0;
						parentFormat.LineSpacing = (NumericUtils.Round(20, width, ref remainderEmpty));
						width = remainderEmpty;
						parentFormat.SpaceAfter = 0;
						parentFormat.SpaceBefore = 0;
						emptyParagraph.ParagraphFormat.SetDirectData(parentFormat.Clone());

						count++;
					}
				}
				else
				{
					double remainderEmpty = 0;
					// parentFormat still holds the last loop paragraph's line spacing, so
					// replacing that paragraph's direct data with this clone keeps its spacing and
					// adds only SpaceAfter.
					parentFormat.SpaceAfter = (NumericUtils.Round(20, width, ref remainderEmpty));
					width = remainderEmpty;
					parentFormat.SpaceBefore = 0;
					emptyParagraph.ParagraphFormat.SetDirectData(parentFormat.Clone());
				}
			}

			return count;
		}
	}
}
