/*
 * Draws document pages or single shapes into GDI+ bitmaps by implementing IRenderer. Rasterize
 * creates the bitmap and the Graphics. It then lets the page or shape render itself, and that
 * rendering calls back into the IRenderer methods, which draw on the current Graphics. Static
 * helpers turn document points, rectangles, matrices, paths, colors, brushes and pens into their
 * System.Drawing equivalents. Clipping is kept on a stack: each PushClip saves the current region
 * and intersects a new one, and PopClip restores the saved region.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;
	using DocumentColor = PrivovanSoft.Document.Color;
	using GdiImage = System.Drawing.Image;
	using Point = PrivovanSoft.Document.Drawing.Point;
	using Rectangle = PrivovanSoft.Document.Drawing.Rectangle;

	#endregion

	#region ImageRenderer

	internal class ImageRenderer : IRenderer
	{
		#region static

		#region GetPoints

		/// <summary>
		/// Converts each document point to a float point one by one; the result has the same length
		/// and order.
		/// </summary>
		public static PointF[] GetPoints(Point[] points)
		{
			PointF[] p = new PointF[points.Length];
			for (int i = 0; i < points.Length; i++)
				p[i] = new System.Drawing.PointF((float)points[i].X, (float)points[i].Y);
			return p;
		}

		/// <summary>
		/// Corners run top-left, top-right, bottom-right, bottom-left; with close set, a fifth
		/// point repeats the first.
		/// </summary>
		static PointF[] GetPoints(Rectangle rect, bool close)
		{
			PointF[] p = new PointF[close ? 5 : 4];
			p[0] = new PointF((float)rect.Left, (float)rect.Top);
			p[1] = new PointF((float)rect.Right, (float)rect.Top);
			p[2] = new PointF((float)rect.Right, (float)rect.Bottom);
			p[3] = new PointF((float)rect.Left, (float)rect.Bottom);
			if (close)
				p[4] = new PointF((float)rect.Left, (float)rect.Top);
			return p;
		}

		#endregion

		#region GetRectangle

		static RectangleF GetRectangle(Rectangle rect)
		{
			return new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
		}

		#endregion

		#region GetMatrix

		/// <summary>
		/// The six entries go to GDI+ in the order m11, m12, m21, m22, dx, dy, so entries 4 and 5
		/// are the translation.
		/// </summary>
		static System.Drawing.Drawing2D.Matrix GetMatrix(Drawing.Matrix matrix)
		{
			return new System.Drawing.Drawing2D.Matrix(
				(float)matrix[0], (float)matrix[1],
				(float)matrix[2], (float)matrix[3],
				(float)matrix[4], (float)matrix[5]
				);
		}

		#endregion

		#region GetPath

		/// <summary>
		/// Builds one closed polygon figure from the points.
		/// </summary>
		static GraphicsPath GetPath(Point[] points)
		{
			GraphicsPath p = new GraphicsPath();
			p.AddPolygon(GetPoints(points));
			return p;
		}

		/// <summary>
		/// The current point is tracked because GDI+ AddLine and AddBezier need an explicit start
		/// point for every segment. It starts at the origin, and each MoveTo begins a new figure.
		/// </summary>
		static GraphicsPath GetPath(Drawing.CustomPath path)
		{
			GraphicsPath p = new GraphicsPath();

			Point current = new Point(0d, 0d);
			foreach (Drawing.PathElement element in path)
			{
				switch (element.ElementType)
				{
					case Drawing.PathElementType.MoveTo:
						current = (element as Drawing.PathMoveTo).Point;
						p.StartFigure();
						break;
					case Drawing.PathElementType.LineTo:
						Point next = (element as Drawing.PathLineTo).Point;
						p.AddLine((float)current.X, (float)current.Y, (float)next.X, (float)next.Y);
						current = next;
						break;
					case Drawing.PathElementType.Close:
						p.CloseFigure();
						break;
					// The arc's Bézier points come back in their own coordinates. They are shifted
					// so the first point falls on the current point, and each group of three after
					// that is one cubic curve. Example: 7 points give curves at i = 1 and i = 4.
					case Drawing.PathElementType.ArcTo:
						{
							Drawing.PathArcTo arcTo = (Drawing.PathArcTo)element;
							Point[] points = GraphicsUtils.ArcToBezierCurves(arcTo.ArcWidthRadius, arcTo.ArcHeightRadius, arcTo.ArcStartAngle, arcTo.ArcSwingAngle);
							if (points.Length > 0)
							{
								Drawing.Matrix m = new Drawing.Matrix();
								m.Translate(-points[0].X + current.X, -points[0].Y + current.Y);
								points = m.Transform(points);
								for (int i = 1; i < points.Length; i += 3)
								{
									p.AddBezier((float)current.X, (float)current.Y,
										(float)points[i].X, (float)points[i].Y,
										(float)points[i + 1].X, (float)points[i + 1].Y,
										(float)points[i + 2].X, (float)points[i + 2].Y
										);
									current = points[i + 2];
								}
							}
						}
						break;
					case Drawing.PathElementType.CubicBezierTo:
						{
							Point p1 = (element as Drawing.PathCubicBezierTo).ControlPoint1;
							Point p2 = (element as Drawing.PathCubicBezierTo).ControlPoint2;
							Point p3 = (element as Drawing.PathCubicBezierTo).EndPoint;
							p.AddBezier((float)current.X, (float)current.Y, (float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y, (float)p3.X, (float)p3.Y);
							current = p3;
						}
						break;
					case Drawing.PathElementType.QuadBezierTo:
						{
							Point p1 = (element as Drawing.PathQuadBezierTo).ControlPoint;
							Point p2 = (element as Drawing.PathQuadBezierTo).EndPoint;
							// A quadratic curve is drawn as the cubic whose control points lie two
							// thirds of the way from each end to the quadratic control point.
							p.AddBezier((float)current.X, (float)current.Y, (float)(current.X + 2.0 / 3.0 * (p1.X - current.X)), (float)(current.Y + 2.0 / 3.0 * (p1.Y - current.Y)), (float)(p2.X + 2.0 / 3.0 * (p1.X - p2.X)), (float)(p2.Y + 2.0 / 3.0 * (p1.Y - p2.Y)), (float)p2.X, (float)p2.Y);
							current = p2;
						}
						break;
				}
			}

			return p;
		}

		#endregion

		#region GetColor, GetBrush, GetPen

		/// <summary>
		/// Empty and Auto colors are replaced by the fallback, so callers choose the default, for
		/// example white for fills and black for strokes and text.
		/// </summary>
		static Color GetColor(DocumentColor color, DocumentColor emptyOrAuto)
		{
			color = color.IsEmpty || color.IsAuto ? emptyOrAuto : color;
			return Color.FromArgb(color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// A picture fill becomes a tiled texture when its image data is not empty. Other brush
		/// types, and empty image data, give a solid brush of Color.Empty, whose alpha is zero, so
		/// nothing visible is painted.
		/// </summary>
		static System.Drawing.Brush GetBrush(Drawing.Brush brush, DocumentColor emptyOrAuto)
		{
			if (brush is Drawing.SolidColorBrush)
			{
				return new SolidBrush(GetColor((brush as Drawing.SolidColorBrush).Color, emptyOrAuto));
			}
			else if (brush is Drawing.PictureFillBrush)
			{
				MemoryStream stream = (brush as Drawing.PictureFillBrush).ImageData.GetStream();
				if (stream.Length > 0)
					return new TextureBrush(System.Drawing.Image.FromStream(stream), WrapMode.Tile);
			}
			return new SolidBrush(Color.Empty);
		}

		/// <summary>
		/// Only the end cap is mapped, and the start cap keeps the GDI+ default. An unknown dash
		/// style falls back to solid, and join styles other than Bevel and Round keep the GDI+
		/// default.
		/// </summary>
		static System.Drawing.Pen GetPen(Drawing.Pen pen, System.Drawing.Brush brush)
		{
			System.Drawing.Pen result = new System.Drawing.Pen(brush, (float)pen.Width);

			switch (pen.CapStyle)
			{
				case Drawing.LineCapStyle.Round:
					result.EndCap = LineCap.Round;
					break;
				case Drawing.LineCapStyle.Square:
					result.EndCap = LineCap.Square;
					break;
				default:
					result.EndCap = LineCap.Flat;
					break;
			}

			switch (pen.DashStyle)
			{
				case Drawing.LineDashStyle.Dash:
					result.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
				case Drawing.LineDashStyle.DashDot:
					result.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;
				case Drawing.LineDashStyle.DashDotDot:
					result.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;
				case Drawing.LineDashStyle.Dot:
					result.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				default:
					result.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					break;
			}

			switch (pen.JoinStyle)
			{
				case Drawing.LineJoinStyle.Bevel:
					result.LineJoin = System.Drawing.Drawing2D.LineJoin.Bevel;
					break;
				case Drawing.LineJoinStyle.Round:
					result.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
					break;
			}

			return result;
		}

		#endregion

		#endregion

		#region IRenderer Members

		/// <summary>
		/// DrawString places text by its top-left corner, so the origin is moved up from rect.Top
		/// by the scaled ascender, then scaled for stretched characters.
		/// </summary>
		void IRenderer.DrawChar(int c, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Drawing.Matrix tm)
		{
			tm = tm.Clone();
			tm.Translate(rect.Left, rect.Top - metrics.ScaledAscender);
			tm.Scale(metrics.HScale, metrics.VScale);
			_graphics.Transform = GetMatrix(tm);

			string text;
			// A value that fits in 16 bits is one char; a larger code point such as 0x1F600
			// (0x1F600 >> 16 = 1) is split into a surrogate pair.
			if ((c >> 16) == 0)
				text = ((char)c).ToString();
			else
				text = new string(CharUtils.Surrogate2Chars(c));

			_graphics.DrawString(text, metrics.Font.GetGDIFont(),
				new SolidBrush(GetColor(format.FontColor.Value, DocumentColor.Black)), new PointF(),
				StringFormat.GenericTypographic);

			// The transform is reset so the next call starts from identity.
			_graphics.ResetTransform();
		}

		void IRenderer.DrawPolygon(Point[] points, Drawing.Pen pen, Drawing.Brush fill, Drawing.Matrix tm)
		{
			// Points are transformed in document space, so the Graphics transform stays untouched.
			points = tm.Transform(points);
			if (fill != null)
				_graphics.FillPolygon(GetBrush(fill, DocumentColor.White), GetPoints(points));
			if (pen != null)
				_graphics.DrawPolygon(GetPen(pen, GetBrush(pen.Fill, DocumentColor.Black)), GetPoints(points));
		}

		/// <summary>
		/// The path is built in its own coordinates. The transform then adds a scale of 1 / Size on
		/// each axis, with a zero or negative size treated as 1. Example: a width of 200 scales x
		/// by 0.005.
		/// </summary>
		void IRenderer.DrawPath(Drawing.CustomPath path, Drawing.Pen pen, Drawing.Brush fill, Drawing.Matrix tm)
		{
			GraphicsPath gdiPath = GetPath(path);
			tm = tm.Clone();
			tm.Scale(1d / (path.Size.Width <= 0 ? 1d : path.Size.Width), 1d / (path.Size.Height <= 0 ? 1d : path.Size.Height));
			gdiPath.Transform(GetMatrix(tm));
			if (fill != null)
				_graphics.FillPath(GetBrush(fill, DocumentColor.White), gdiPath);
			if (pen != null)
				_graphics.DrawPath(GetPen(pen, GetBrush(pen.Fill, DocumentColor.Black)), gdiPath);
		}

		/// <summary>
		/// The image is decoded from its stream on every call and disposed after drawing.
		/// </summary>
		void IRenderer.DrawImage(Drawing.ImageData image, Rectangle rect, Drawing.Matrix tm)
		{
			using (GdiImage gdiimage = GdiImage.FromStream(image.GetStream()))
			{
				_graphics.Transform = GetMatrix(tm);
				_graphics.DrawImage(gdiimage, GetRectangle(rect));
				_graphics.ResetTransform();
			}
		}

		/// <summary>
		/// Element boundaries need no bookkeeping when drawing to a bitmap, so both calls do
		/// nothing.
		/// </summary>
		void IRenderer.BeginElement(Element element)
		{
		}

		void IRenderer.EndElement(Rectangle rect, Drawing.Matrix tm)
		{
		}

		/// <summary>
		/// A copy of the current clip is saved before intersecting, so PopClip can restore it.
		/// Every push needs a matching pop, and a pop on an empty stack throws
		/// InvalidOperationException.
		/// </summary>
		void IRenderer.PushClip(Point[] points, Drawing.Matrix tm)
		{
			_clip.Push(_graphics.Clip.Clone());
			points = tm.Transform(points);
			_graphics.SetClip(GetPath(points), CombineMode.Intersect);
		}

		void IRenderer.PushClip(Drawing.CustomPath path, Drawing.Matrix tm)
		{
			_clip.Push(_graphics.Clip.Clone());

			GraphicsPath gdiPath = GetPath(path);
			tm = tm.Clone();
			tm.Scale(1d / (path.Size.Width <= 0 ? 1d : path.Size.Width), 1d / (path.Size.Height <= 0 ? 1d : path.Size.Height));
			gdiPath.Transform(GetMatrix(tm));
			_graphics.SetClip(gdiPath, CombineMode.Intersect);
		}

		/// <summary>
		/// Replace mode restores the saved region exactly instead of combining it with the current
		/// clip.
		/// </summary>
		void IRenderer.PopClip()
		{
			_graphics.SetClip(_clip.Pop(), CombineMode.Replace);
		}

		#endregion

		#region Rasterize

		/// <summary>
		/// Page sizes are in points, 1/72 inch, and truncated to pixels. Example: 612 x 792 at 96
		/// dpi gives 816 x 1056. The Graphics is stored in _graphics only while the page renders,
		/// and fields are updated during this render.
		/// </summary>
		public Bitmap Rasterize(Page page, int dpi, DocumentColor background)
		{
			int width = (int)(page.Bounds.Width / 72 * dpi);
			int height = (int)(page.Bounds.Height / 72 * dpi);

			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(dpi, dpi);

			RenderState state = new RenderState()
			{
				Options = new PaginatorOptions() { UpdateFields = true },
				Document = page.ParentElement as DocumentCore,
				Page = page
			};

			using (_graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				// An empty or Auto background clears to fully transparent.
				_graphics.Clear(GetColor(background, new DocumentColor(0, 0, 0, 0)));
				// Point units, together with the bitmap's resolution, let drawing calls use
				// document coordinates directly.
				_graphics.PageUnit = GraphicsUnit.Point;
				page.Render(this, state, new Drawing.Matrix());
			}

			return bitmap;
		}

		/// <summary>
		/// The shape's geometry is measured first to size the bitmap, and one pixel is added on
		/// each axis to cover truncation.
		/// </summary>
		public Bitmap Rasterize(Drawing.ShapeBase shape, int dpi, DocumentColor background)
		{
			ShapeGeometryRenderer gRenderer = new ShapeGeometryRenderer();
			RenderState state = new RenderState()
			{
				Options = new PaginatorOptions() { UpdateFields = false },
				Document = shape.Document
			};
			gRenderer.Render(shape, state, new Drawing.Matrix());

			Drawing.Rectangle bounds = gRenderer.GetBounds();

			int width = (int)(bounds.Width / 72 * dpi) + 1;
			int height = (int)(bounds.Height / 72 * dpi) + 1;

			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(dpi, dpi);

			using (_graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				_graphics.Clear(GetColor(background, new DocumentColor(0, 0, 0, 0)));
				_graphics.PageUnit = GraphicsUnit.Point;
				// Shifting by the negative bounds origin puts the top-left of the geometry at the
				// bitmap's corner.
				Drawing.Matrix m = new Drawing.Matrix(-bounds.Left, -bounds.Top);
				shape.Render(this, state, shape.Layout.Size, m);
			}

			return bitmap;
		}

		#endregion

		#region Data

		/// <summary>
		/// Set only inside Rasterize; the IRenderer methods draw on it and are meant to be called
		/// during that render.
		/// </summary>
		private System.Drawing.Graphics _graphics;
		/// <summary>
		/// Holds the clip regions saved by PushClip, most recent on top.
		/// </summary>
		private Stack<System.Drawing.Region> _clip;

		#endregion

		#region Constructors

		public ImageRenderer()
		{
			_clip = new Stack<System.Drawing.Region>();
		}

		#endregion
	}

	#endregion
}
