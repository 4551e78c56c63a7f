/*
 * Draws document frames and shapes into System.Drawing bitmaps through the IRenderer callbacks.
 * The Rasterize overloads size a bitmap from bounds in points at the requested resolution and
 * store its Graphics in the graphics field. They then call Render on the frame or shape, which
 * calls back into the IRenderer methods here. Those methods convert document points, matrices,
 * paths, brushes and pens into GDI+ objects and draw them. The IRenderer methods use the graphics
 * field, so they work only while a Rasterize call is running. PushClip and PopClip must pair,
 * because each push saves the previous clip on a stack.
 */
using PrivovanSoft.Document.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using DWG = PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal class ImageRenderer : IRenderer
	{
		private Graphics graphics;
		/// <summary>
		/// Clips saved by PushClip, most recent on top. PopClip restores them.
		/// </summary>
		private Stack<Region> ClippingRegion;

		public ImageRenderer()
		{
			this.ClippingRegion = new Stack<Region>();
		}

        public static System.Drawing.PointF[] GetPoints(DWG.Point[] points)
		{
			System.Drawing.PointF[] pts2 = new System.Drawing.PointF[points.Length];

			for (int i = 0; i < points.Length; i++)
				pts2[i] = new System.Drawing.PointF((float)points[i].X, (float)points[i].Y);
			return pts2;
		}

		private static System.Drawing.PointF[] ToArray(DWG.Rectangle r, bool closed)
		{
			// With closed set, the first corner is repeated as a fifth point.
			System.Drawing.PointF[] array = new System.Drawing.PointF[closed ? 5 : 4];
			array[0] = new System.Drawing.PointF((float)r.Left, (float)r.Top);
			array[1] = new System.Drawing.PointF((float)r.Right, (float)r.Top);
			array[2] = new System.Drawing.PointF((float)r.Right, (float)r.Bottom);
			array[3] = new System.Drawing.PointF((float)r.Left, (float)r.Bottom);
			if (closed)
				array[4] = new System.Drawing.PointF((float)r.Left, (float)r.Top);
			return array;
		}

		private static RectangleF ToRect(DWG.Rectangle r)
		{
			return new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height);
		}


		private static System.Drawing.Drawing2D.Matrix ToMatrix(DWG.Matrix m)
		{
			// The six elements are passed in order as GDI+ m11, m12, m21, m22, dx and dy.
			return new System.Drawing.Drawing2D.Matrix((float)m[0], (float)m[1], (float)m[2], (float)m[3], (float)m[4], (float)m[5]);
		}

		private static GraphicsPath ToPath(DWG.Point[] points)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(GetPoints(points));
			return path;
		}

		private static System.Drawing.Drawing2D.GraphicsPath ToPath(CustomPath graphicsPath)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			// Holds the current pen position, starting at the origin. Each segment starts here and
			// moves it to its own end.
			DWG.Point zero = new DWG.Point(0, 0);

			foreach (var PathElem in graphicsPath)
			{
				switch (PathElem.ElementType)
				{
					case PathElementType.MoveTo:
						{
							zero = (PathElem as PathMoveTo).Point;
							// Starting a new figure keeps the next segment from joining the
							// previous figure.
							path.StartFigure();
						}
						break;
					case PathElementType.LineTo:
						{
							DWG.Point point = (PathElem as PathLineTo).Point;
							path.AddLine((float)zero.X, (float)zero.Y, (float)point.X, (float)point.Y);
							zero = point;
						}
						break;
					case PathElementType.Close:
						path.CloseFigure();
						break;
					case PathElementType.ArcTo:
						{
							PathArcTo pathArcTo = (PathArcTo)PathElem;
							// The arc comes back as Bézier points around its own origin: a start
							// point, then groups of control1, control2 and end. Shifting all
							// points so the first one meets the current position makes the arc
							// continue from it. Example: 7 points give two curves, at i = 1 and i
							// = 4.
							DWG.Point[] array = GraphicsUtils.ArcToBezierCurves(pathArcTo.ArcWidthRadius, pathArcTo.ArcHeightRadius, pathArcTo.ArcStartAngle, pathArcTo.ArcSwingAngle);
							if (array.Length != 0)
							{
								DWG.Matrix matrix = new DWG.Matrix();
								matrix.Translate(-array[0].X + zero.X, -array[0].Y + zero.Y);
								array = matrix.Transform(array);
								for (int i = 1; i < array.Length; i += 3)
								{
									path.AddBezier((float)zero.X, (float)zero.Y, (float)array[i].X, (float)array[i].Y, (float)array[i + 1].X, (float)array[i + 1].Y, (float)array[i + 2].X, (float)array[i + 2].Y);
									zero = array[i + 2];
								}
							}
						}
						break;
					case PathElementType.CubicBezierTo:
						{
							DWG.Point controlPoint = (PathElem as PathCubicBezierTo).ControlPoint1;
							DWG.Point controlPoint2 = (PathElem as PathCubicBezierTo).ControlPoint2;
							DWG.Point endPoint = (PathElem as PathCubicBezierTo).EndPoint;
							path.AddBezier((float)zero.X, (float)zero.Y, (float)controlPoint.X, (float)controlPoint.Y, (float)controlPoint2.X, (float)controlPoint2.Y, (float)endPoint.X, (float)endPoint.Y);
							zero = endPoint;
						}
						break;
					case PathElementType.QuadBezierTo:
						{
							DWG.Point controlPoint = (PathElem as PathQuadBezierTo).ControlPoint;
							DWG.Point endPoint = (PathElem as PathQuadBezierTo).EndPoint;
							// A quadratic curve is passed as the cubic whose control points lie two
							// thirds of the way from each end to the quadratic control point.
							path.AddBezier((float)zero.X, (float)zero.Y, (float)(zero.X + 2.0 / 3.0 * (controlPoint.X - zero.X)), (float)(zero.Y + 2.0 / 3.0 * (controlPoint.Y - zero.Y)), (float)(endPoint.X + 2.0 / 3.0 * (controlPoint.X - endPoint.X)), (float)(endPoint.Y + 2.0 / 3.0 * (controlPoint.Y - endPoint.Y)), (float)endPoint.X, (float)endPoint.Y);
							zero = endPoint;
						}
						break;
				}
			}
			return path;
		}

		private static System.Drawing.Color ToColor(Color x, Color c)
		{
			// An empty or auto colour is replaced by the fallback c, so callers choose white for
			// fills and black for strokes and text.
			x = (x.IsEmpty || x.IsAuto) ? c : x;
			return System.Drawing.Color.FromArgb((int)x.A, (int)x.R, (int)x.G, (int)x.B);
		}

		private static System.Drawing.Brush ToBrush(DWG.Brush b, Color c)
		{
			if (b is DWG.SolidColorBrush)
				return new SolidBrush(ToColor((b as DWG.SolidColorBrush).Color, c));
			else if (b is DWG.PictureFillBrush)
			{
				MemoryStream stream = (b as DWG.PictureFillBrush).ImageData.GetStream();
				// Picture brushes with no image data, and other brush types, fall through to a
				// Color.Empty brush.
				if (stream.Length != 0)
					return new TextureBrush(System.Drawing.Image.FromStream(stream), WrapMode.Tile);
			}
			return new SolidBrush(System.Drawing.Color.Empty);
		}

		private static System.Drawing.Pen ToPen(DWG.Pen p, System.Drawing.Brush b)
		{
			System.Drawing.Pen q = new System.Drawing.Pen(b, (float)p.Width);

			// Only the end cap is mapped, so the start cap keeps the GDI+ default.
			switch (p.CapStyle)
			{
				case LineCapStyle.Round:
					q.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					break;
				case LineCapStyle.Square:
					q.EndCap = System.Drawing.Drawing2D.LineCap.Square;
					break;
				default:
					q.EndCap = System.Drawing.Drawing2D.LineCap.Flat;
					break;
			}
			switch (p.DashStyle)
			{
				case LineDashStyle.Dash:
					q.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
				case LineDashStyle.DashDot:
					q.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;
				case LineDashStyle.DashDotDot:
					q.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;
				case LineDashStyle.Dot:
					q.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				default:
					q.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					break;
			}
			// Join styles other than Bevel and Round keep the GDI+ default join.
			switch (p.JoinStyle)
			{
				case LineJoinStyle.Bevel:
					q.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;
				case LineJoinStyle.Round:
					q.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
			}
			return q;
		}

		void IRenderer.DrawChar(int c, CharacterFormatData f, CharMetrics m, DWG.Rectangle r, DWG.Matrix matrix)
		{
			matrix = matrix.Clone();
			// The glyph is placed at r.Left and at r.Top less the scaled ascender, then scaled by
			// the metrics' horizontal and vertical factors.
			matrix.Translate(r.Left, r.Top - m.ScaledAscender);
			matrix.Scale(m.HScale, m.VScale);
			this.graphics.Transform = ToMatrix(matrix);

			string chars;
			// Code points above 0xFFFF need a surrogate pair. Example: 0x1F600 >> 16 is 1.
			if (c >> 16 != 0)	// surrogate?
				chars = new string(CharUtils.Surrogate2Chars(c));
			else
				chars = ((char)c).ToString();

			this.graphics.DrawString(chars, m.Font.GetGDIFont(), new SolidBrush(ToColor(f.FontColor.Value, Color.Black)), new System.Drawing.PointF(), StringFormat.GenericTypographic);
			// Resetting lets later calls that draw with transformed points start from identity.
			this.graphics.ResetTransform();
		}

		void IRenderer.DrawPolygon(DWG.Point[] points, DWG.Pen pen, DWG.Brush brush, DWG.Matrix transform)
		{
			// The points are transformed here, so the Graphics transform stays at identity.
			points = transform.Transform(points);
			if (brush != null)
				this.graphics.FillPolygon(ToBrush(brush, Color.White), GetPoints(points));
			if (pen != null)
				this.graphics.DrawPolygon(ToPen(pen, ToBrush(pen.Fill, Color.Black)), GetPoints(points));
		}

		void IRenderer.DrawPath(CustomPath path, DWG.Pen pen, DWG.Brush brush, DWG.Matrix transform)
		{
			var graphicsPath = ToPath(path);
			transform = transform.Clone();
			// The transform gets a scale of one over the path size on each axis. A zero or
			// negative size counts as 1 to avoid dividing by zero.
			transform.Scale(1d / (path.Size.Width <= 0 ? 1 : path.Size.Width), 1d / (path.Size.Height <= 0 ? 1 : path.Size.Height));
			graphicsPath.Transform(ToMatrix(transform));
			if (brush != null)
				this.graphics.FillPath(ToBrush(brush, Color.White), graphicsPath);
			if (pen != null)
				this.graphics.DrawPath(ToPen(pen, ToBrush(pen.Fill, Color.Black)), graphicsPath);
		}

		void IRenderer.DrawImage(ImageData image, DWG.Rectangle bounds, DWG.Matrix transform)
		{
			// The image is decoded from its stream on every call and disposed once drawn.
			using (System.Drawing.Image img = System.Drawing.Image.FromStream(image.GetStream()))
			{
				this.graphics.Transform = ToMatrix(transform);
				this.graphics.DrawImage(img, ToRect(bounds));
				this.graphics.ResetTransform();
			}
		}

		void IRenderer.BeginElement(Element element)
		{
		}

		void IRenderer.EndElement(DWG.Rectangle bounds, DWG.Matrix transform)
		{
		}

		void IRenderer.PushClip(DWG.Point[] points, DWG.Matrix transform)
		{
			// The current clip is saved before being intersected with the new polygon, so PopClip
			// can put it back.
			this.ClippingRegion.Push(this.graphics.Clip.Clone());
			points = transform.Transform(points);
			this.graphics.SetClip(ToPath(points), System.Drawing.Drawing2D.CombineMode.Intersect);
		}

		void IRenderer.PushClip(DWG.CustomPath path, DWG.Matrix transform)
		{
			this.ClippingRegion.Push(this.graphics.Clip.Clone());
			var graphicsPath = ToPath(path);
			transform = transform.Clone();
			transform.Scale(1d / (path.Size.Width <= 0 ? 1 : path.Size.Width), 1d / (path.Size.Height <= 0 ? 1 : path.Size.Height));
			graphicsPath.Transform(ToMatrix(transform));
			this.graphics.SetClip(graphicsPath, System.Drawing.Drawing2D.CombineMode.Intersect);
		}

		void IRenderer.PopClip()
		{
			// Replaces the clip with the last saved region. Calling it more times than PushClip
			// empties the stack, and Stack.Pop then throws.
			this.graphics.SetClip(this.ClippingRegion.Pop(), CombineMode.Replace);
		}
		/// <summary>
		///  Converts a frame element into the specified bitmap image.
		/// </summary>
		/// <param name="resolution">Resoluion of the resulting bitmap.</param>
		/// <param name="background">Background color of the resulting bitmap.</param>
		/// <returns>Bitmap image of the specified frame element.</returns>
		public System.Drawing.Bitmap Rasterize(FrameBase frame, int resolution, Color background)
		{
			// Page and Document stay null when no Page is among the ancestors. Fields are updated
			// while rendering.
			Page page = frame.Ancestors(true).FirstOrDefault(a => a is Page) as Page;
			RenderState state = new RenderState
			{
				Options = new PaginatorOptions
				{
					UpdateFields = true
				},
				Document = page?.ParentElement as DocumentCore,
				Page = page
			};
			return this.Rasterize(frame, resolution, background, state);
		}

		/// <summary>
		///  Converts a frame element into the specified bitmap image.
		/// </summary>
		/// <param name="resolution">Resoluion of the resulting bitmap.</param>
		/// <param name="background">Background color of the resulting bitmap.</param>
		/// <returns>Bitmap image of the specified frame element.</returns>
		public System.Drawing.Bitmap Rasterize(FrameBase frame, int resolution, Color background, RenderState state)
		{
			return Rasterize(frame, resolution, background, state, new DWG.Matrix());
		}

		/// <summary>
		///  Converts a frame element into the specified bitmap image.
		/// </summary>
		/// <param name="resolution">Resoluion of the resulting bitmap.</param>
		/// <param name="background">Background color of the resulting bitmap.</param>
		/// <returns>Bitmap image of the specified frame element.</returns>
		public System.Drawing.Bitmap Rasterize(FrameBase frame, int resolution, Color background, RenderState state, DWG.Matrix matrix)
		{
			// Bounds are in points (1/72 inch) and are converted to whole pixels by truncation.
			// Example: 144 pt at 96 dpi gives 192 px.
			int width = (int)(frame.Bounds.Width / 72.0 * resolution);
			int height = (int)(frame.Bounds.Height / 72.0 * resolution);
			var image = new System.Drawing.Bitmap(width, height);
			image.SetResolution(resolution, resolution);
			// The using block disposes the Graphics, but the field still refers to it afterwards,
			// so IRenderer calls are only valid during this block.
			using (this.graphics = Graphics.FromImage(image))
			{
				// An empty or auto background becomes a colour with all four components zero.
				this.graphics.Clear(ToColor(background, new Color((byte)0, (byte)0, (byte)0, (byte)0)));
				// With point units and the bitmap's resolution set, one point is resolution/72
				// pixels, matching the frame's coordinates.
				this.graphics.PageUnit = GraphicsUnit.Point;
				frame.Render(this, state, matrix);
			}
			return image;
		}
		
		/// <summary>
		///  Converts a shape into the specified bitmap image.
		/// </summary>
		/// <param name="resolution">Resoluion of the resulting bitmap.</param>
		/// <param name="background">Background color of the resulting bitmap.</param>
		/// <returns>Bitmap image of the specified shape.</returns>
		public System.Drawing.Bitmap Rasterize(ShapeBase shape, int resolution, Color background)
		{
			ShapeGeometryRenderer geometryRenderer = new ShapeGeometryRenderer();
			RenderState state = new RenderState
			{
				Options = new PaginatorOptions
				{
					UpdateFields = false
				},
				Document = shape.Document,
			};
			// This render only measures the shape to size the bitmap; no drawing is done yet.
			geometryRenderer.Render(shape, state, new PrivovanSoft.Document.Drawing.Matrix());
			var floatingBounds = geometryRenderer.GetBounds();

			// The extra pixel covers the fraction lost when truncating.
			int width = (int)(floatingBounds.Width / 72.0 * resolution) + 1;
			int height = (int)(floatingBounds.Height / 72.0 * resolution) + 1;
			var bitmap = new System.Drawing.Bitmap(width, height);

			bitmap.SetResolution(resolution, resolution);

			using (var graphics = Graphics.FromImage(bitmap))
			{
				// The IRenderer callbacks draw through this field, so it must be set before
				// shape.Render.
				this.graphics = graphics;
				this.graphics.Clear(ToColor(background, new Color((byte)0, (byte)0, (byte)0, (byte)0)));
                this.graphics.PageUnit = GraphicsUnit.Point;

                // Built from the negated bounds origin, so the shape's measured top-left corner
                // lands at the bitmap's origin.
                DWG.Matrix matrix = new DWG.Matrix(-floatingBounds.Left, -floatingBounds.Top);
                shape.Render(this, state, shape.Layout.Size, matrix);
			}
			return bitmap;
		}
	}
}
