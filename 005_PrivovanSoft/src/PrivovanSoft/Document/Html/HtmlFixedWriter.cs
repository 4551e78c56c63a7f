/*
 * Renders document pages as fixed-layout HTML, where each glyph run, shape and image is absolutely
 * positioned in points. SaveDocument paginates the document and, for each chosen page, resets the
 * per-page state and lets the page call back through the IRenderer methods. All markup collects in
 * _bodyStream and goes to the output stream only after every page is rendered. Characters are
 * grouped in two levels: an outer span carries the glyph matrix and any hyperlink, and inner spans
 * hold runs that share format hash, letter spacing and adjacency. Shapes and images first close
 * any open text span, then write self-contained span/svg or span/img blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// Acts as both the document writer that drives the export and the renderer that pages draw
	/// into. Rendering state is kept in fields between IRenderer calls, so an instance handles one
	/// SaveDocument call at a time.
	/// </summary>
	internal class HtmlFixedWriter : HtmlWriter, IDocumentWriter, IRenderer
	{
		/// <summary>
		/// The buffer and stack are created once and cleared per page by ResetState, not
		/// reallocated.
		/// </summary>
		public HtmlFixedWriter()
		{
			this._textBuffer = new CharBuffer();
			this._elementStack = new Stack<Element>();
		}

		/// <summary>
		/// The cast assumes SaveDocument has already stored an HtmlFixedSaveOptions in _options;
		/// before that it fails or returns null.
		/// </summary>
		private HtmlFixedSaveOptions FixedOptions()
		{
			return (HtmlFixedSaveOptions)base._options;
		}

		/// <summary>
		/// Writes all six components with the _nfi9 format in the order used by CSS and SVG
		/// matrix(a,b,c,d,e,f).
		/// </summary>
		private string FormatMatrix(Matrix matrix)
		{
			return string.Format("matrix({0},{1},{2},{3},{4},{5})", new object[]
			{
				matrix[0].ToString(this._nfi9),
				matrix[1].ToString(this._nfi9),
				matrix[2].ToString(this._nfi9),
				matrix[3].ToString(this._nfi9),
				matrix[4].ToString(this._nfi9),
				matrix[5].ToString(this._nfi9)
			});
		}

		/// <summary>
		/// Gives "x y", the coordinate pair form that the path data writers put after each command
		/// letter.
		/// </summary>
		private string FormatPoint(Point point)
		{
			return string.Format("{0} {1}", point.X.ToString(this._nfi9), point.Y.ToString(this._nfi9));
		}

		/// <summary>
		/// Only bold, font colour, font family, italic and vertical scale go into the hash.
		/// Characters that differ only in other properties, such as Spacing, hash equal; DrawChar
		/// compares spacing on its own.
		/// </summary>
		protected override int CalcHash(CharacterFormatData data, CharMetrics metrics)
		{
			return HashUtils.CombineHashCodes(new int[]
			{
				data.Bold.Value.GetHashCode(),
				data.FontColor.Value.GetHashCode(),
				metrics.Font.FontFamily.GetHashCode(),
				data.Italic.Value.GetHashCode(),
				metrics.VScale.GetHashCode()
			});
		}

		/// <summary>
		/// Builds the inline declarations for one text run. The Single* options, when set, replace
		/// the run's own size, family and colour so the whole output uses one value.
		/// </summary>
		protected override void WriteCharacterProps(CharBuffer bodyStream, CharacterFormatData format, CharMetrics metrics)
		{
			// For example, SingleFontSize 10 gives "font-size:10pt;" for every run, whatever
			// metrics.VScale is.
			if (base._options.SingleFontSize != null)
			{
				bodyStream.Append("font-size:" + Pt2Str((double)base._options.SingleFontSize.Value) + "pt;");
			}
			else
			{
				bodyStream.Append("font-size:" + Pt2Str(metrics.VScale) + "pt;");
			}
			if (!string.IsNullOrEmpty(base._options.SingleFontFamily))
			{
				bodyStream.Append(CssStringEncode(base._options.SingleFontFamily) + ";");
			}
			else
			{
				bodyStream.Append(CssStringEncode(Convert.ToString(metrics.Font.FontFamily)) + ";");
			}
			// The colour override is applied only inside this check, so SingleFontColor affects
			// only runs with an explicit, non-auto colour; runs with an empty or auto colour get
			// no color declaration.
			if (!format.FontColor.Value.IsEmpty && !format.FontColor.Value.IsAuto)
			{
				if (base._options.SingleFontColor != null)
				{
					bodyStream.Append("color:" + Color2Str(base._options.SingleFontColor.Value) + ";");
				}
				else
				{
					bodyStream.Append("color:" + Color2Str(format.FontColor.Value) + ";");
				}
			}
			if (format.Bold.Value)
			{
				bodyStream.Append("font-weight:bold;");
			}
			if (format.Italic.Value)
			{
				bodyStream.Append("font-style:italic;");
			}
		}

		/// <summary>
		/// Writes the buffered run as an inner span placed at _textLeft inside the current outer
		/// span, then clears the run state. Returns at once on an empty buffer, so it can be called
		/// freely from CloseSpan.
		/// </summary>
		private void FlushText()
		{
			if (this._textBuffer.Length == 0)
			{
				return;
			}
			base._bodyStream.Append("<span class=\"x1\" style=\"");
			// A CssExportMode value above 1 uses the shared stylesheet: the value from
			// GetOrAddCharacterCss is written after "font-family:", and the x1 class rules supply
			// positioning. Otherwise all character properties are written inline.
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append("font-family:" + this.GetOrAddCharacterCss(this._currentFormat, this._currentMetrics) + ";");
				base._bodyStream.Append(string.Format("left:{0}pt;", Pt2Str(this._textLeft)));
			}
			else
			{
				base._bodyStream.Append("position:absolute;");
				this.WriteCharacterProps(base._bodyStream, this._currentFormat, this._currentMetrics);
				base._bodyStream.Append(string.Format("left:{0}pt;top:0pt;white-space:pre;", Pt2Str(this._textLeft)));
			}
			// Zero spacing is left out; the value is already divided by the horizontal scale in
			// DrawChar, since the outer span's transform scales it back.
			if (this._letterSpacing != 0.0)
			{
				base._bodyStream.Append("letter-spacing:" + Pt2Str(this._letterSpacing) + "pt;");
			}
			base._bodyStream.Append("\">");
			// DrawChar stores characters above the Basic Multilingual Plane as two UTF-16 units. A
			// valid high/low pair is written as one surrogate and the index skips the low half; an
			// unpaired surrogate falls through to WriteChar on its own.
			for (int i = 0; i < this._textBuffer.Length; i++)
			{
				char c = this._textBuffer[i];
				if (char.IsHighSurrogate(c) && i < this._textBuffer.Length - 1 && char.IsLowSurrogate(this._textBuffer[i + 1]))
				{
					base.WriteSurrogate(base._bodyStream, new char[]
					{
						c,
						this._textBuffer[i + 1]
					});
					i++;
				}
				else
				{
					base.WriteChar(base._bodyStream, c);
				}
			}
			// Resetting all run fields means a caller that keeps adding text must set _textLeft,
			// _letterSpacing and _currentHash again, as DrawChar does after each flush.
			this._textBuffer.Clear();
			base._bodyStream.Append("</span>");
			this._currentFormat = null;
			this._currentMetrics = null;
			this._currentHash = 0;
			this._textLeft = 0.0;
			this._letterSpacing = 0.0;
			this._lastRight = 0.0;
		}

		/// <summary>
		/// Opens the outer span for a new glyph matrix. Its translation goes into left/top and only
		/// the linear part goes into a transform, so the inner text spans are positioned in the
		/// span's own unscaled coordinates.
		/// </summary>
		private void OpenSpan()
		{
			base._bodyStream.Append("<span class=\"x1\"");
			// With the stylesheet in use, the x1 class supplies the positioning; transform-origin
			// is set so the scale pivots on the span's top-left corner, the point given by
			// left/top.
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" style=\"");
				base._bodyStream.Append("transform-origin:top left;");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;");
			}
			base._bodyStream.Append(string.Format("left:{0}pt;top:{1}pt;", Pt2Str(this._currentMatrix.OffsetX), Pt2Str(this._currentMatrix.OffsetY)));
			// The transform is written only when a diagonal element differs from 1; the same value
			// goes out with the four vendor prefixes and the standard property.
			if (this._currentMatrix[0] != 1.0 || this._currentMatrix[3] != 1.0)
			{
				string text = this.FormatMatrix(new Matrix(this._currentMatrix[0], this._currentMatrix[1], this._currentMatrix[2], this._currentMatrix[3], 0.0, 0.0));
				base._bodyStream.Append(string.Format("-webkit-transform:{0};", text));
				base._bodyStream.Append(string.Format("-ms-transform:{0};", text));
				base._bodyStream.Append(string.Format("-moz-transform:{0};", text));
				base._bodyStream.Append(string.Format("-o-transform:{0};", text));
				base._bodyStream.Append(string.Format("transform:{0};", text));
			}
			base._bodyStream.Append("\">");
			// Only the top of the element stack is looked at here, whereas the shape and image
			// methods search the whole stack for the nearest Hyperlink.
			Hyperlink hyperlink = (this._elementStack.Count > 0) ? (this._elementStack.Peek() as Hyperlink) : null;
			if (hyperlink != null)
			{
				if (hyperlink.IsBookmarkLink)
				{
					// Bookmark links point to the page div ids that SaveDocument writes as "page"
					// plus a number.
					base._bodyStream.Append(string.Format("<a href=\"#page{0}\">", hyperlink.PageIndex));
				}
				else
				{
					base._bodyStream.Append(string.Format("<a href=\"{0}\"", WebUtility.HtmlEncode(hyperlink.Address)));
					if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					{
						base._bodyStream.Append(" target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
					}
					base._bodyStream.Append('>');
				}
				// Recorded so CloseSpan knows to write the closing anchor before the closing span.
				this._linkOpen = true;
			}
			this._spanOpen = true;
		}

		/// <summary>
		/// Closes in nesting order: inner text span via FlushText, then the anchor, then the outer
		/// span. Does nothing when no span is open, so shape, image and element callbacks can call
		/// it unconditionally.
		/// </summary>
		private void CloseSpan()
		{
			if (!this._spanOpen)
			{
				return;
			}
			this.FlushText();
			this._spanOpen = false;
			if (this._linkOpen)
			{
				base._bodyStream.Append("</a>");
				this._linkOpen = false;
			}
			base._bodyStream.Append("</span>");
		}

		/// <summary>
		/// Adds one glyph to the current run, or starts a new run or outer span when matrix,
		/// format, spacing or position no longer fit. The matrix is cloned because it is changed
		/// below and may be stored in _currentMatrix.
		/// </summary>
		void IRenderer.DrawChar(int codepoint, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Matrix matrix)
		{
			matrix = matrix.Clone();
			// Horizontal scale as a ratio rounded to one decimal; for HScale 12 and VScale 10 it
			// is 1.2. Rounding lets glyphs with nearly equal scales share one matrix and span.
			double num = Math.Round(metrics.HScale / metrics.VScale, 1);
			// Spacing divided by that ratio and rounded to whole points, so the span's horizontal
			// scale restores it; Spacing 3.6 with ratio 1.2 gives 3.
			double num2 = Math.Round(format.Spacing.Value / num, 0);
			// Folds the horizontal scale and a vertical shift of rect.Top minus the scaled
			// ascender into the glyph matrix, so glyphs on one baseline with the same scale
			// compare equal below.
			matrix.Multiply(new Matrix(num, 0.0, 0.0, 1.0, 0.0, rect.Top - metrics.ScaledAscender), false);
			// A different matrix always needs a new outer span, because translation and transform
			// sit on the outer span.
			if (!this._spanOpen || !matrix.Equals(this._currentMatrix))
			{
				this.CloseSpan();
				this._currentMatrix = matrix;
				this._currentHash = this.CalcHash(format, metrics);
				this._textLeft = rect.Left / num;
				this._letterSpacing = num2;
				this.OpenSpan();
			}
			else
			{
				// Reusing the stored hash when the metrics and format objects are the same instances
				// avoids rehashing for every character of a run.
				int num3 = (!ReferenceEquals(metrics, this._currentMetrics) || !ReferenceEquals(format, this._currentFormat)) ? this.CalcHash(format, metrics) : this._currentHash;
				// A new inner run starts when the format hash or spacing changes, or when the gap
				// from the previous glyph, in span units minus the spacing, is half a point or
				// more. With ratio 1 and spacing 0, a glyph starting at 101 after one ending at
				// 100 has gap 1, so it becomes a new run positioned at 101.
				if (num3 != this._currentHash || this._letterSpacing != num2 || (this._textBuffer.Length > 0 && Math.Abs((rect.Left - this._lastRight) / num - num2) >= 0.5))
				{
					this.FlushText();
					this._textLeft = rect.Left / num;
					this._letterSpacing = num2;
					this._currentHash = num3;
				}
			}
			// Stored after any flush, because FlushText clears these fields and the next FlushText
			// needs them for the run's styles.
			this._currentFormat = format;
			this._currentMetrics = metrics;
			// Code points above 0xFFFF need a surrogate pair; anything smaller is appended as one
			// char.
			if ((codepoint >> 16) != 0)
			{
				this._textBuffer.Append(CharUtils.Surrogate2Chars(codepoint));
			}
			else
			{
				this._textBuffer.Append((char)codepoint);
			}
			// Right edge in page units, compared with the next glyph's left edge to detect gaps.
			this._lastRight = rect.Left + rect.Width;
		}

		/// <summary>
		/// Writes a polyline as "M" to the first point and "L" to each later one, with no closing
		/// "z". The array must be non-empty; an empty array fails on the first index.
		/// </summary>
		private void WritePoints(Point[] array)
		{
			base._bodyStream.Append('M');
			base._bodyStream.Append(this.FormatPoint(array[0]));
			for (int i = 1; i < array.Length; i++)
			{
				base._bodyStream.Append('L');
				base._bodyStream.Append(this.FormatPoint(array[i]));
			}
		}

		/// <summary>
		/// Writes path elements as SVG path data with each point passed through matrix. The
		/// variable point tracks the current point in untransformed path coordinates, because arcs
		/// are generated relative to it.
		/// </summary>
		private void WritePath(CustomPath path, Matrix matrix)
		{
			Point point = new Point(0.0, 0.0);
			foreach (PathElement pathElement in path)
			{
				PathElementType elementType = pathElement.ElementType;
				switch (elementType)
				{
				case PathElementType.MoveTo:
				{
					point = (pathElement as PathMoveTo).Point;
					base._bodyStream.Append('M');
					base._bodyStream.Append(this.FormatPoint(matrix.Transform(point)));
					continue;
				}
				case PathElementType.LineTo:
				{
					point = (pathElement as PathLineTo).Point;
					base._bodyStream.Append('L');
					base._bodyStream.Append(this.FormatPoint(matrix.Transform(point)));
					continue;
				}
				// Close does not move the tracked current point.
				case PathElementType.Close:
					base._bodyStream.Append('z');
					continue;
				case PathElementType.ArcTo:
				{
					PathArcTo pathArcTo = (PathArcTo)pathElement;
					// The Bezier points come back as a start point followed by triples of control
					// point, control point and end point; an empty result writes nothing.
					Point[] array = GraphicsUtils.ArcToBezierCurves(pathArcTo.ArcWidthRadius, pathArcTo.ArcHeightRadius, pathArcTo.ArcStartAngle, pathArcTo.ArcSwingAngle);
					if (array.Length != 0)
					{
						Matrix matrix2 = new Matrix();
						// Shifts the generated curve so its first point sits on the current point,
						// joining the arc to the preceding segment.
						matrix2.Translate(-array[0].X + point.X, -array[0].Y + point.Y);
						array = matrix2.Transform(array);
						for (int i = 1; i < array.Length; i += 3)
						{
							base._bodyStream.Append('C');
							base._bodyStream.Append(this.FormatPoint(matrix.Transform(array[i])));
							base._bodyStream.Append(' ');
							base._bodyStream.Append(this.FormatPoint(matrix.Transform(array[i + 1])));
							base._bodyStream.Append(' ');
							base._bodyStream.Append(this.FormatPoint(matrix.Transform(array[i + 2])));
						}
						// The arc's last point becomes the current point for any later arc.
						point = array[array.Length - 1];
						continue;
					}
					continue;
				}
				case PathElementType.CubicBezierTo:
				{
					base._bodyStream.Append('C');
					Point point2 = matrix.Transform((pathElement as PathCubicBezierTo).ControlPoint1);
					Point point3 = matrix.Transform((pathElement as PathCubicBezierTo).ControlPoint2);
					point = (pathElement as PathCubicBezierTo).EndPoint;
					Point point4 = matrix.Transform(point);
					base._bodyStream.Append(this.FormatPoint(point2));
					base._bodyStream.Append(' ');
					base._bodyStream.Append(this.FormatPoint(point3));
					base._bodyStream.Append(' ');
					base._bodyStream.Append(this.FormatPoint(point4));
					continue;
				}
				case PathElementType.QuadBezierTo:
				{
					base._bodyStream.Append('Q');
					Point point5 = matrix.Transform((pathElement as PathQuadBezierTo).ControlPoint);
					point = (pathElement as PathQuadBezierTo).EndPoint;
					Point point6 = matrix.Transform(point);
					base._bodyStream.Append(this.FormatPoint(point5));
					base._bodyStream.Append(' ');
					base._bodyStream.Append(this.FormatPoint(point6));
					continue;
				}
				default:
					continue;
				}
			}
		}

		/// <summary>
		/// A solid brush with a non-empty colour gives fill colour and opacity from alpha over 255;
		/// alpha 255 gives opacity 1.
		/// </summary>
		private void WriteFill(Brush brush)
		{
			if (brush != null && brush is SolidColorBrush && !(brush as SolidColorBrush).Color.IsEmpty)
			{
				base._bodyStream.Append(string.Format(";fill:rgb({0});fill-opacity:{1};", Color2Str((brush as SolidColorBrush).Color), ((brush as SolidColorBrush).Color.A / 255.0).ToString(this._nfi9)));
				return;
			}
			// A non-empty picture brush appends no fill declarations; a missing brush or any other
			// case gives fill:none.
			if (brush == null || !(brush is PictureFillBrush) || (brush as PictureFillBrush).IsEmpty)
			{
				base._bodyStream.Append(";fill:none;");
			}
		}

		/// <summary>
		/// Only a pen whose fill is a non-empty solid colour writes stroke declarations; any other
		/// pen appends nothing. Unknown join styles map to miter and unknown cap styles to butt.
		/// </summary>
		private void WriteStroke(Pen pen)
		{
			if (pen != null && pen.Fill is SolidColorBrush && !(pen.Fill as SolidColorBrush).Color.IsEmpty)
			{
				string str;
				switch (pen.JoinStyle)
				{
				case LineJoinStyle.Round:
					str = "round";
					break;
				case LineJoinStyle.Bevel:
					str = "bevel";
					break;
				default:
					str = "miter";
					break;
				}
				string str2;
				switch (pen.CapStyle)
				{
				case LineCapStyle.Round:
					str2 = "round";
					break;
				case LineCapStyle.Square:
					str2 = "square";
					break;
				default:
					str2 = "butt";
					break;
				}
				base._bodyStream.Append(string.Format(";stroke-width:{0};stroke:rgb({1});stroke-opacity:{2};stroke-linecap:{3};stroke-linejoin:{4};", new object[]
				{
					pen.Width.ToString(this._nfi2),
					Color2Str((pen.Fill as SolidColorBrush).Color),
					((pen.Fill as SolidColorBrush).Color.A / 255.0).ToString(this._nfi9),
					str2,
					str
				}));
			}
		}

		/// <summary>
		/// Closes any text span first, even when nothing is drawn, so text never spans across a
		/// shape.
		/// </summary>
		void IRenderer.DrawPolygon(Point[] points, Pen pen, Brush brush, Matrix matrix)
		{
			this.CloseSpan();
			if ((pen == null || pen.Fill.IsEmpty) && (brush == null || brush.IsEmpty))
			{
				return;
			}
			// Points are moved into page space first, so the bounds, and with them the span
			// position and svg size, are in page points.
			points = matrix.Transform(points);
			// Stroke width widens the bounds only when the pen paints, so a visible stroke is not
			// cut off at the svg edge.
			double width = (pen != null && !pen.Fill.IsEmpty) ? pen.Width : 0.0;
			Rectangle rectangle = GraphicsUtils.ComputeBounds(points, width);
			base._bodyStream.Append("<span class=\"x1\"");
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" style=\"");
				base._bodyStream.Append("transform-origin:top left;");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;");
			}
			base._bodyStream.Append(string.Format("left:{0}pt;top:{1}pt;\">", Pt2Str(rectangle.Left), Pt2Str(rectangle.Top)));
			// Stack enumeration runs from the most recently pushed element, so this finds the
			// innermost enclosing hyperlink.
			Hyperlink hyperlink = this._elementStack.FirstOrDefault((Element x) => x is Hyperlink) as Hyperlink;
			if (hyperlink != null)
			{
				if (hyperlink.IsBookmarkLink)
				{
					base._bodyStream.Append(string.Format("<a href=\"#page{0}\">", hyperlink.PageIndex));
				}
				else
				{
					base._bodyStream.Append(string.Format("<a href=\"{0}\"", WebUtility.HtmlEncode(hyperlink.Address)));
					if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					{
						base._bodyStream.Append(" target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
					}
					base._bodyStream.Append('>');
				}
			}
			// Width and height are converted to pixels, truncated and increased by one; a
			// converted 13.3 becomes 13 and then 14, so a partial pixel still fits.
			base._bodyStream.Append(string.Format("<svg xmlns:svg=\"http://www.w3.org/2000/svg\" xmlns=\"http://www.w3.org/2000/svg\" version=\"1.1\" width=\"{0}\" height=\"{1}\"", ((int)LengthUnitConverter.Convert(rectangle.Width, LengthUnit.Point, LengthUnit.Pixel) + 1).ToString(), ((int)LengthUnitConverter.Convert(rectangle.Height, LengthUnit.Point, LengthUnit.Pixel) + 1).ToString()));
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" class=\"x2\">");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;left:0pt;top:0pt;\">");
			}
			base._bodyStream.Append("<g>");
			base._bodyStream.Append("<path");
			// The path transform uses the negated bounds origin, moving page-space coordinates so
			// the bounds' top-left lands at the svg origin.
			base._bodyStream.Append(string.Format(" transform=\"{0}\"", this.FormatMatrix(new Matrix(-rectangle.Left, -rectangle.Top))));
			base._bodyStream.Append(" fill-rule=\"evenodd\" d=\"");
			this.WritePoints(points);
			base._bodyStream.Append('"');
			this.WriteStroke(pen);
			this.WriteFill(brush);
			base._bodyStream.Append("/>");
			base._bodyStream.Append("</g>");
			base._bodyStream.Append("</g>");
			base._bodyStream.Append("</svg>");
			if (hyperlink != null)
			{
				base._bodyStream.Append("</a>");
			}
			base._bodyStream.Append("</span>");
		}

		/// <summary>
		/// Works like DrawPolygon, but takes path elements and scales them by the path's size
		/// before placing them on the page.
		/// </summary>
		void IRenderer.DrawPath(CustomPath path, Pen pen, Brush brush, Matrix matrix)
		{
			this.CloseSpan();
			if ((pen == null || pen.Fill.IsEmpty) && (brush == null || brush.IsEmpty))
			{
				return;
			}
			matrix = matrix.Clone();
			Matrix matrix2 = matrix;
			double num = 1.0;
			Size size = path.Size;
			double num2;
			if (!(size.Width <= 0.0))
			{
				size = path.Size;
				num2 = size.Width;
			}
			else
			{
				num2 = 1.0;
			}
			double num3 = num / num2;
			double num4 = 1.0;
			size = path.Size;
			double num5;
			if (!(size.Height <= 0.0))
			{
				size = path.Size;
				num5 = size.Height;
			}
			else
			{
				num5 = 1.0;
			}
			// matrix2 is the same object as matrix, so the bounds and path below are scaled down by
			// the path size, as in the other renderers. An empty width or height is treated as 1
			// to avoid dividing by zero.
			matrix2.Scale(num3, num4 / num5);
			double width = (pen != null && !pen.Fill.IsEmpty) ? pen.Width : 0.0;
			// Bounds are taken from a vectorized copy, while the d attribute below is written from
			// the original elements by WritePath with the same matrix.
			CustomPath path2 = matrix.Transform(GraphicsUtils.VectorizePath(path));
			Rectangle rectangle = GraphicsUtils.ComputeBounds(path2, width);
			base._bodyStream.Append("<span class=\"x1\"");
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" style=\"");
				base._bodyStream.Append("transform-origin:top left;");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;");
			}
			base._bodyStream.Append(string.Format("left:{0}pt;top:{1}pt;\">", Pt2Str(rectangle.Left), Pt2Str(rectangle.Top)));
			Hyperlink hyperlink = this._elementStack.FirstOrDefault((Element x) => x is Hyperlink) as Hyperlink;
			if (hyperlink != null)
			{
				if (hyperlink.IsBookmarkLink)
				{
					base._bodyStream.Append(string.Format("<a href=\"#page{0}\">", hyperlink.PageIndex));
				}
				else
				{
					base._bodyStream.Append(string.Format("<a href=\"{0}\"", WebUtility.HtmlEncode(hyperlink.Address)));
					if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					{
						base._bodyStream.Append(" target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
					}
					base._bodyStream.Append('>');
				}
			}
			CharBuffer bodyStream = base._bodyStream;
			string format = "<svg xmlns:svg=\"http://www.w3.org/2000/svg\" xmlns=\"http://www.w3.org/2000/svg\" version=\"1.1\" width=\"{0}\" height=\"{1}\"";
			int value = (int)LengthUnitConverter.Convert(rectangle.Width, LengthUnit.Point, LengthUnit.Pixel) + 1;
			string arg = value.ToString();
			value = (int)LengthUnitConverter.Convert(rectangle.Height, LengthUnit.Point, LengthUnit.Pixel) + 1;
			bodyStream.Append(string.Format(format, arg, value.ToString()));
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" class=\"x2\">");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;left:0pt;top:0pt;\">");
			}
			base._bodyStream.Append("<g>");
			base._bodyStream.Append("<path");
			base._bodyStream.Append(string.Format(" transform=\"{0}\"", this.FormatMatrix(new Matrix(-rectangle.Left, -rectangle.Top))));
			base._bodyStream.Append(" fill-rule=\"evenodd\" d=\"");
			this.WritePath(path, matrix);
			base._bodyStream.Append('"');
			this.WriteStroke(pen);
			this.WriteFill(brush);
			base._bodyStream.Append("/>");
			base._bodyStream.Append("</g>");
			base._bodyStream.Append("</g>");
			base._bodyStream.Append("</svg>");
			if (hyperlink != null)
			{
				base._bodyStream.Append("</a>");
			}
			base._bodyStream.Append("</span>");
		}

		/// <summary>
		/// Places the image in its own outer span positioned by the matrix offset, with the
		/// matrix's linear part as a transform when a diagonal element differs from 1, and the img
		/// sized to rect in points.
		/// </summary>
		void IRenderer.DrawImage(ImageData image, Rectangle rect, Matrix matrix)
		{
			this.CloseSpan();
			base._bodyStream.Append("<span class=\"x1\"");
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" style=\"");
				base._bodyStream.Append("transform-origin:top left;");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;");
			}
			base._bodyStream.Append(string.Format("left:{0}pt;top:{1}pt;", Pt2Str(matrix.OffsetX), Pt2Str(matrix.OffsetY)));
			if (matrix[0] != 1.0 || matrix[3] != 1.0)
			{
				string text = this.FormatMatrix(new Matrix(matrix[0], matrix[1], matrix[2], matrix[3], 0.0, 0.0));
				base._bodyStream.Append(string.Format("-webkit-transform:{0};", text));
				base._bodyStream.Append(string.Format("-ms-transform:{0};", text));
				base._bodyStream.Append(string.Format("-moz-transform:{0};", text));
				base._bodyStream.Append(string.Format("-o-transform:{0};", text));
				base._bodyStream.Append(string.Format("transform:{0};", text));
			}
			base._bodyStream.Append("\">");
			Hyperlink hyperlink = this._elementStack.FirstOrDefault((Element x) => x is Hyperlink) as Hyperlink;
			if (hyperlink != null)
			{
				if (hyperlink.IsBookmarkLink)
				{
					base._bodyStream.Append(string.Format("<a href=\"#page{0}\">", hyperlink.PageIndex));
				}
				else
				{
					base._bodyStream.Append(string.Format("<a href=\"{0}\"", WebUtility.HtmlEncode(hyperlink.Address)));
					if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					{
						base._bodyStream.Append(" target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
					}
					base._bodyStream.Append('>');
				}
			}
			base._bodyStream.Append("<img");
			if ((int)base._options.CssExportMode > 1)
			{
				base._bodyStream.Append(" style=\"");
				base._bodyStream.Append("transform-origin:top left;");
			}
			else
			{
				base._bodyStream.Append(" style=\"position:absolute;");
			}
			base._bodyStream.Append(string.Format("width:{0}pt;height:{1}pt;", Pt2Str(rect.Width), Pt2Str(rect.Height)));
			// EmbedImages puts the image data inline through WriteImageAsBase64; otherwise
			// WriteImage stores the image and returns text that is appended to the img markup.
			if (this._options.EmbedImages)
			{
				base.WriteImageAsBase64(image.GetStream(), image.Format);
			}
			else
			{
				string str = base.WriteImage(image.GetStream(), null, image.Format, image);
				base._bodyStream.Append(str);
			}
			base._bodyStream.Append("\"/>");
			if (hyperlink != null)
			{
				base._bodyStream.Append("</a>");
			}
			base._bodyStream.Append("</span>");
		}

		/// <summary>
		/// Closing the span here keeps text runs inside one element and makes later spans see the
		/// updated stack when they look up hyperlinks.
		/// </summary>
		void IRenderer.BeginElement(Element elem)
		{
			this.CloseSpan();
			this._elementStack.Push(elem);
		}

		/// <summary>
		/// Pops the element pushed by the matching BeginElement; a call without one fails on the
		/// empty stack.
		/// </summary>
		void IRenderer.EndElement(Rectangle bounds, Matrix matrix)
		{
			this.CloseSpan();
			this._elementStack.Pop();
		}

		/// <summary>
		/// Clipping requests are accepted and produce no output, so clipped content is written
		/// unclipped.
		/// </summary>
		void IRenderer.PushClip(Point[] points, Matrix matrix)
		{
		}

		void IRenderer.PushClip(CustomPath path, Matrix matrix)
		{
		}

		void IRenderer.PopClip()
		{
		}

		/// <summary>
		/// Called before each page is rendered so no span, link, run or element stack carries over
		/// from the previous page.
		/// </summary>
		private void ResetState()
		{
			this._currentMatrix = null;
			this._currentFormat = null;
			this._currentMetrics = null;
			this._currentHash = 0;
			this._textLeft = 0.0;
			this._letterSpacing = 0.0;
			this._linkOpen = false;
			this._spanOpen = false;
			this._textBuffer.Clear();
			this._elementStack.Clear();
		}

		private void WritePageStyle(CharBuffer bodyStream)
		{
			bodyStream.Append("@page { size: ");
			if (this.FixedOptions().PageBorder)
			{
				bodyStream.Append("landscape;");
			}
			bodyStream.Append(string.Format("margin: {0}pt {0}pt;", Pt2Str(this.FixedOptions().PageMargins)));
			bodyStream.Append(" }");
		}

		/// <summary>
		/// Stores the options and document, writes the shared stylesheet when needed, renders each
		/// chosen page into _bodyStream, then writes the whole HTML to the stream.
		/// </summary>
		public void SaveDocument(DocumentCore doc, Stream stream, SaveOptions options)
		{
			base._options = (HtmlFixedSaveOptions)options;
			base._document = doc;
			if (base._options.CssExportMode == CssExportMode.External)
			{
				base.ResolveCssFileName();
			}
			base.ResolveImagesFolderPath();
			IEnumerable<ListItem> listItems = base._document.CalculateListItems();
			// The stylesheet block goes to _cssStream only for modes whose numeric value is above
			// 1; the x1 and x2 classes it defines are the ones used by the spans and svg elements
			// above.
			if ((int)base._options.CssExportMode > 1)
			{
				base._cssStream.Append("<style type=\"text/css\">");
				this.WritePageStyle(base._cssStream);
				base._cssStream.Append("span.x1{overflow: hidden;}");
				base._cssStream.Append("span.x1 a{position:absolute; top:0pt; left:0pt; width:0pt; height:0.0pt;}");
				base._cssStream.Append("svg.x2{position:absolute; left:0pt; top:0pt; margin:0pt; padding: 0pt;}");
				base._cssStream.Append("</style>");
			}
			int num;
			int count;
			// Without SelectedPages the range is PageIndex up to PageIndex plus PageCount;
			// PageIndex 1 and PageCount 3 give a start of 1 and a limit of 4. With SelectedPages
			// {2, 5} the start is 2 and the limit 6.
			if (this.FixedOptions().SelectedPages.Length == 0)
			{
				num = this.FixedOptions().PageIndex;
				count = this.FixedOptions().PageIndex + this.FixedOptions().PageCount;
			}
			else
			{
				num = this.FixedOptions().SelectedPages.Min();
				count = this.FixedOptions().SelectedPages.Max() + 1;
			}
			// The limit is passed to the paginator, while the loop below runs to the number of
			// pages it actually produced.
			DocumentPaginator documentPaginator = new DocumentPaginator(doc, new PaginatorOptions(), count);
			int k;
			for (k = num; k < documentPaginator.Pages.Count; k++)
			{
				// Pages between the selected ones are skipped; for {2, 5}, pages 3 and 4 are
				// paginated but not written.
				if (this.FixedOptions().SelectedPages.Length == 0 || this.FixedOptions().SelectedPages.Any((int x) => x == k))
				{
					DocumentPage documentPage = documentPaginator.Pages[k];
					Page page = documentPage.Page;
					RenderState documentState = new RenderState
					{
						Options = new PaginatorOptions
						{
							UpdateFields = true
						},
						Document = page.ParentElement as DocumentCore,
						Page = page
					};
					if ((int)base._options.CssExportMode > 1)
					{
						base._bodyStream.Append("<div class=\"x0\"");
						base._bodyStream.Append(string.Format(" style=\"width:{0}pt; height: {1}pt;\"", Pt2Str(documentPage.Width), Pt2Str(documentPage.Height)));
					}
					else
					{
						base._bodyStream.Append("<div class=\"x0\" style=\"");
						this.WritePageStyle(base._bodyStream);
						base._bodyStream.Append(string.Format("position:absolute; margin:0pt; padding: 0pt; width:{0}pt; height: {1}pt;border: 1px solid #000000;\"", Pt2Str(documentPage.Width), Pt2Str(documentPage.Height)));
					}
					// Ids are one-based: page index 0 gets id "page1".
					base._bodyStream.Append(string.Format(" id=\"page{0}\" name=\"page{0}\">", k + 1));
					this.ResetState();
					page.Render(this, documentState, new Matrix());
					// Closes the last text span of the page before its div ends, since no later
					// callback on this page would do it.
					this.CloseSpan();
					base._bodyStream.Append("</div>");
				}
			}
			// Keeps the computed list items reachable until every page has been rendered.
			GC.KeepAlive(listItems);
			// The body is complete before anything is written, so WriteHeader runs only after all
			// pages have been rendered.
			StreamWriter streamWriter = new StreamWriter(stream, base._options.Encoding);
			// ProduceOnlyHtmlBody leaves out the version, html, head and body wrappers and writes
			// just the page divs.
			if (!base._options.ProduceOnlyHtmlBody)
			{
				base.WriteVersion(streamWriter);
				streamWriter.Write("<html>");
				streamWriter.Write("<head>");
				base.WriteHeader(streamWriter, base._options.Title);
				streamWriter.Write("<body>");
			}
			streamWriter.Write(base._bodyStream.GetBuffer(), 0, base._bodyStream.Length);
			if (!base._options.ProduceOnlyHtmlBody)
			{
				streamWriter.Write("</body>");
				streamWriter.Write("</html>");
			}
			// Flushed rather than disposed, so the caller's stream stays open.
			streamWriter.Flush();
		}

		/// <summary>
		/// Characters of the current inner run, not yet written.
		/// </summary>
		private CharBuffer _textBuffer;

		private CharacterFormatData _currentFormat;

		private CharMetrics _currentMetrics;

		/// <summary>
		/// Format hash of the current run; a differing CalcHash result starts a new run.
		/// </summary>
		private int _currentHash;

		/// <summary>
		/// Matrix of the open outer span; null after ResetState, so the first glyph on a page
		/// always opens a new span.
		/// </summary>
		private Matrix _currentMatrix;

		/// <summary>
		/// Left edge of the current run in the outer span's unscaled units, page left divided by
		/// the horizontal scale.
		/// </summary>
		private double _textLeft;

		private double _letterSpacing;

		/// <summary>
		/// Right edge of the previous glyph in page units, used for the gap test in DrawChar.
		/// </summary>
		private double _lastRight;

		/// <summary>
		/// Elements currently being rendered, pushed and popped by BeginElement and EndElement;
		/// searched for hyperlinks.
		/// </summary>
		private Stack<Element> _elementStack;

		private bool _linkOpen;

		/// <summary>
		/// True between OpenSpan and CloseSpan; guards CloseSpan and forces DrawChar to open a span
		/// first.
		/// </summary>
		private bool _spanOpen;
	}
}
