/*
 * Collects a shape's outline geometry instead of drawing it. Render clears the lists and lets the
 * shape draw into this renderer, which keeps only polygons and paths. Each is stored as a point
 * array transformed by the given matrix, together with a matching line width. GetPolygons and
 * GetBounds read that geometry back; text, images, clips and element markers are ignored.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class ShapeGeometryRenderer : IRenderer
	{
		private List<Point[]> _polygons;
		/// <summary>
		/// Runs parallel to _polygons: entry i is the stroke width of polygon i, or 0 when its pen
		/// is missing or has an empty fill.
		/// </summary>
		private List<double> _lineWidths;

		void IRenderer.DrawChar(int c, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Matrix tm)
		{
		}

		void IRenderer.DrawPolygon(Point[] points, Pen pen, Brush fill, Matrix tm)
		{
			_polygons.Add(tm.Transform(points));
			if (pen != null && !pen.Fill.IsEmpty)
			{
				_lineWidths.Add(pen.Width);
			}
			else
			{
				_lineWidths.Add(0.0);
			}
		}

		void IRenderer.DrawPath(CustomPath path, Pen pen, Brush fill, Matrix tm)
		{
			tm = tm.Clone();
			// Non-positive path sizes are treated as 1, so the scale never divides by zero.
			tm.Scale(1.0 / ((path.Size.Width <= 0.0) ? 1.0 : path.Size.Width), 1.0 / ((path.Size.Height <= 0.0) ? 1.0 : path.Size.Height));
			_polygons.Add(tm.Transform(GraphicsUtils.VectorizePath(path)));
			if (pen != null && !pen.Fill.IsEmpty)
			{
				_lineWidths.Add(pen.Width);
			}
			else
			{
				_lineWidths.Add(0.0);
			}
		}

		void IRenderer.DrawImage(ImageData image, Rectangle rect, Matrix tm)
		{
		}

		void IRenderer.BeginElement(Element element)
		{
		}

		void IRenderer.EndElement(Rectangle rect, Matrix tm)
		{
		}

		void IRenderer.PushClip(Point[] points, Matrix tm)
		{
		}

		void IRenderer.PushClip(CustomPath path, Matrix tm)
		{
		}

		void IRenderer.PopClip()
		{
		}

		public Point[][] GetPolygons()
		{
			return _polygons.ToArray();
		}

		public Point[][] GetPolygons(Matrix tm)
		{
			Point[][] array = _polygons.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = tm.Transform(array[i]);
			}
			return array;
		}

		public Rectangle GetBounds()
		{
			double left = double.MaxValue;
			double top = double.MaxValue;
			double right = double.MinValue;
			double bottom = double.MinValue;
			for (int i = 0; i < _polygons.Count; i++)
			{
				// Each polygon's bounds include its line width. With no polygons, the result keeps
				// the seed extremes and has a negative width.
				Rectangle rectangle = GraphicsUtils.ComputeBounds(_polygons[i], _lineWidths[i]);
				left = Math.Min(left, rectangle.Left);
				right = Math.Max(right, rectangle.Right);
				top = Math.Min(top, rectangle.Top);
				bottom = Math.Max(bottom, rectangle.Bottom);
			}
			return new Rectangle(left, top, right - left, bottom - top);
		}

		public void Render(ShapeBase shape, RenderState state, Matrix tm)
		{
			_polygons.Clear();
			_lineWidths.Clear();
			// Each call replaces the previous shape's geometry.
			shape.Render(this, state, shape.Layout.Size, tm);
		}

		public void Render(ShapeBase shape, Matrix tm)
		{
			// Builds a minimal render state with field updating turned off.
			RenderState state = new RenderState
			{
				Options = new PaginatorOptions
				{
					UpdateFields = false
				},
				Document = shape.Document
			};
			Render(shape, state, tm);
		}

		public ShapeGeometryRenderer()
		{
			_polygons = new List<Point[]>();
			_lineWidths = new List<double>();
		}
	}
}
