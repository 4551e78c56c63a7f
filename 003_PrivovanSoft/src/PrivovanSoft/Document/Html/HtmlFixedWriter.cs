/*
 * Renders paginated document pages as fixed-layout HTML, in which each run of text, each shape and
 * each image is placed absolutely on its page. SaveDocument paginates the document and, for each
 * chosen page, resets the drawing state and calls page.Render with this object as the IRenderer;
 * the renderer callbacks then append markup to _bodyStream. DrawChar gathers characters into
 * _textBuffer inside an open text div whose transform matches, and writes a span through WriteText
 * whenever style, spacing or position breaks the run. Shapes, images and element boundaries first
 * close that div through EndTextDiv; polygons and paths become inline SVG and images become img
 * tags. Finally the body is wrapped in the HTML document shell, unless only the body is requested,
 * and written to the output stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pagination;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// Pages draw into this object through IRenderer; the text-run fields below carry state from
	/// one DrawChar call to the next and are cleared for each page by Reset.
	/// </summary>
	internal class HtmlFixedWriter : HtmlWriter, IDocumentWriter, IRenderer
	{
		/// <summary>
		/// Typed view of the options that SaveDocument stores; the cast throws InvalidCastException
		/// if _options holds another options type.
		/// </summary>
		private HtmlFixedSaveOptions Options
		{
			get { return (HtmlFixedSaveOptions)_options; }
		}

		#region helper methods

		/// <summary>
		/// Characters of the current span that have not yet been written.
		/// </summary>
		private CharBuffer _textBuffer;
		/// <summary>
		/// Format and metrics of the last character added; DrawChar compares them by reference to
		/// skip recomputing the style hash.
		/// </summary>
		private CharacterFormatData _currentFormat;
		private CharMetrics _currentMetrics;
		/// <summary>
		/// Style hash of the current span from CalcHash; a character with a different hash starts a
		/// new span.
		/// </summary>
		private int _currentHash;
		/// <summary>
		/// Transform of the open text div; a character whose transform is not Equal to it opens a
		/// new div.
		/// </summary>
		private Matrix _textMatrix;
		/// <summary>
		/// Left offset of the current span inside its div, divided by the horizontal scale ratio so
		/// the div transform maps it back to page units.
		/// </summary>
		private double _textDisplacement;
		private double _letterSpacing;
		/// <summary>
		/// Right edge (Left + Width) of the last character in page units, used to find gaps between
		/// characters.
		/// </summary>
		private double _lastCharX;
		/// <summary>
		/// Elements opened by BeginElement and not yet closed; only the top one is checked for a
		/// hyperlink.
		/// </summary>
		private Stack<Element> _context;
		private bool _withinHyperlink;
		private bool _withinTextDiv;

		/// <summary>
		/// Formats all six matrix components with _nfi9 in the order used by CSS and SVG
		/// matrix(a,b,c,d,e,f).
		/// </summary>
		private string Matrix2Str(Matrix m)
		{
			return string.Format("{0},{1},{2},{3},{4},{5}", m[0].ToString(_nfi9), m[1].ToString(_nfi9), m[2].ToString(_nfi9), m[3].ToString(_nfi9), m[4].ToString(_nfi9), m[5].ToString(_nfi9));
		}

		private string Point2Str(Point p)
		{
			return string.Format("{0},{1}", p.X.ToString(_nfi9), p.Y.ToString(_nfi9));
		}

		/// <summary>
		/// Escapes &amp;, &lt;, &gt;, and quotes, so an address or frame name cannot end the
		/// attribute early.
		/// </summary>
		private static string AttrEncode(string value)
		{
			return WebUtility.HtmlEncode(value);
		}

		/// <summary>
		/// Combines the style properties that WriteCharacterProps emits, apart from the option
		/// overrides; letter spacing is left out because DrawChar compares it on its own.
		/// </summary>
		protected override int CalcHash(CharacterFormatData format, CharMetrics metrics)
		{
			unchecked
			{
				return HashUtils.CombineHashCodes(
					format.Bold.Value.GetHashCode(),
					format.FontColor.Value.GetHashCode(),
					metrics.Font.FontFamily.GetHashCode(),
					format.Italic.Value.GetHashCode(),
					metrics.VScale.GetHashCode()
					);
			}
		}

		protected override void WriteCharacterProps(CharBuffer stream, CharacterFormatData format, CharMetrics metrics)
		{
			// A single font size or family from the options replaces the per-character value for
			// every span.
			if (_options.SingleFontSize != null)
			{
				stream.Append(" font:" + Pt2Str(_options.SingleFontSize.Value) + " '");
			}
			else
			{
				stream.Append(" font:" + Pt2Str(metrics.VScale) + " '");
			}
			if (!string.IsNullOrEmpty(_options.SingleFontFamily))
			{
				stream.Append(CssStringEncode(_options.SingleFontFamily) + "';");
			}
			else
			{
				stream.Append(CssStringEncode(Convert.ToString(metrics.Font.FontFamily)) + "';");
			}
			// Empty or automatic colours emit no colour at all, even when SingleFontColor is set.
			if (!format.FontColor.Value.IsEmpty && (!format.FontColor.Value.IsAuto))
			{
				if (_options.SingleFontColor != null)
				{
					stream.Append(" color:" + Color2Str(_options.SingleFontColor.Value) + ";");
				}
				else
				{
					stream.Append(" color:" + Color2Str(format.FontColor.Value) + ";");
				}
			}
			if (format.Bold.Value)
			{
				stream.Append(" font-weight:bold;");
			}
			if (format.Italic.Value)
			{
				stream.Append(" font-style:italic;");
			}
		}

		/// <summary>
		/// Writes the buffered characters as one positioned span and then clears the per-span
		/// state; when the buffer is empty it returns without touching that state.
		/// </summary>
		private void WriteText()
		{
			if (_textBuffer.Length == 0)
				return;
			_bodyStream.Append("<span ");
			// In the modes ordered after Inline, shared styles go into CSS classes and only the
			// offset and spacing stay inline.
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append("class=\"ssdspan " + GetOrAddCharacterCss(_currentFormat, _currentMetrics) + "\"");
				_bodyStream.Append(string.Format(" style=\"left:{0}", Pt2Str(_textDisplacement)));
			}
			else
			{
				_bodyStream.Append("style=\"position:absolute; white-space:pre;");
				WriteCharacterProps(_bodyStream, _currentFormat, _currentMetrics);
				_bodyStream.Append(string.Format(" left:{0}", Pt2Str(_textDisplacement)));
			}
			if (_letterSpacing != 0.0)
				_bodyStream.Append("; letter-spacing:" + Pt2Str(_letterSpacing));
			_bodyStream.Append("\">");
			for (int i = 0; i < _textBuffer.Length; ++i)
			{
				char ch1 = _textBuffer[i];
				// A valid high/low pair is written as one character and the index skips the low
				// half; a lone surrogate goes through WriteChar.
				if (char.IsHighSurrogate(ch1) && i < _textBuffer.Length - 1 && char.IsLowSurrogate(_textBuffer[i + 1]))
				{
					WriteSurrogate(_bodyStream, new char[] { ch1, _textBuffer[i + 1] });
					++i;
				}
				else
				{
					WriteChar(_bodyStream, ch1);
				}
			}
			_textBuffer.Clear();
			_bodyStream.Append("</span>");
			// Cleared because DrawChar sets them again for the next character, after any flush.
			_currentFormat = null;
			_currentMetrics = null;
			_currentHash = 0;
			_textDisplacement = 0.0;
			_letterSpacing = 0.0;
			_lastCharX = 0.0;
		}

		/// <summary>
		/// Opens a div at the translation part of _textMatrix; the scale part is emitted as a CSS
		/// transform only when a diagonal entry is not 1. For example, a matrix (2,0,0,1,50,100)
		/// gives left 50 and top 100 in points, plus matrix(2,0,0,1,0,0).
		/// </summary>
		private void BeginTextDiv()
		{
			_bodyStream.Append("\r\n\t\t<div");
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssddiv\"");
				_bodyStream.Append(" style=\"");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute; ");
			}
			_bodyStream.Append(string.Format("left:{0}; top:{1};", Pt2Str(_textMatrix.OffsetX), Pt2Str(_textMatrix.OffsetY)));
			if (_textMatrix[0] != 1.0 || _textMatrix[3] != 1.0)
			{
				string mat = Matrix2Str(new Matrix(_textMatrix[0], _textMatrix[1], _textMatrix[2],
					_textMatrix[3], 0, 0));
				_bodyStream.Append(string.Format(" -webkit-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -moz-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -ms-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -o-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" transform:matrix({0});", mat));
			}
			_bodyStream.Append("\">");

			// When the innermost element is a Hyperlink, the whole div content is wrapped in a
			// link that EndTextDiv closes.
			var hyperlink = _context.Count > 0 ? _context.Peek() as Hyperlink : null;
			if (hyperlink != null)
			{
				_bodyStream.Append(string.Format("<a href=\"{0}\"", AttrEncode(hyperlink.Address)));
				if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					_bodyStream.Append(" target=\"" + AttrEncode(hyperlink.TargetFrame) + "\"");
				_bodyStream.Append('>');
				_withinHyperlink = true;
			}

			_withinTextDiv = true;
		}

		/// <summary>
		/// Returns at once when no div is open, so callers may call it before any non-text output.
		/// </summary>
		private void EndTextDiv()
		{
			if (!_withinTextDiv)
				return;
			WriteText();
			_withinTextDiv = false;

			if (_withinHyperlink)
			{
				_bodyStream.Append("</a>");
				_withinHyperlink = false;
			}
			_bodyStream.Append("</div>");
		}

		/// <summary>
		/// Folds the horizontal-to-vertical scale ratio and the glyph top into the div transform,
		/// so horizontal values are divided by that ratio. For example, HScale 6 and VScale 12 give
		/// relHs 0.5; spacing 1 becomes 2, and rect.Left 30 becomes an offset of 60, which the 0.5
		/// x-scale maps back to 30.
		/// </summary>
		void IRenderer.DrawChar(int c, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Matrix tm)
		{
			// Cloned so that Multiply does not change the caller's matrix, and because the result
			// is kept in _textMatrix.
			tm = tm.Clone();
			double relHs = metrics.HScale / metrics.VScale;
			double letterSpacing = format.Spacing.Value / relHs;
			tm.Multiply(new Matrix(
				relHs, 0, 0, 1,
				0,
				rect.Top - metrics.ScaledAscender
				), false);
			// Another line, baseline or horizontal scale yields a different transform, and so a
			// new div.
			if (!_withinTextDiv || !tm.Equals(_textMatrix))
			{
				EndTextDiv();
				_textMatrix = tm;
				_currentHash = CalcHash(format, metrics);
				_textDisplacement = rect.Left / relHs;
				_letterSpacing = letterSpacing;
				BeginTextDiv();
			}
			else
			{
				// Reuses the current hash when the same format and metrics objects come again.
				int charHash = ReferenceEquals(metrics, _currentMetrics) && ReferenceEquals(format, _currentFormat) ? _currentHash : CalcHash(format, metrics);
				// Because && binds tighter than ||, the gap test applies only when characters are
				// buffered. It flushes when this character does not sit where CSS flow would put
				// it: with lastCharX 40, relHs 1 and spacing 1, Left 41 gives |1-1| = 0 and the
				// run goes on, while Left 45 gives 4 >= 0.01 and a new span starts.
				if (charHash != _currentHash
					|| _letterSpacing != letterSpacing
					|| _textBuffer.Length > 0
					&& Math.Abs((rect.Left - _lastCharX) / relHs - letterSpacing) >= 0.01
					)
				{
					WriteText();
					_textDisplacement = rect.Left / relHs;
					_letterSpacing = letterSpacing;
					_currentHash = charHash;
				}
			}

			// Set after any flush, because WriteText clears these fields.
			_currentFormat = format;
			_currentMetrics = metrics;
			// Code points above 0xFFFF are stored as a surrogate pair.
			if ((c >> 16) != 0)
			{
				_textBuffer.Append(CharUtils.Surrogate2Chars(c));
			}
			else
			{
				_textBuffer.Append((char)c);
			}
			_lastCharX = rect.Left + rect.Width;
		}

		/// <summary>
		/// Emits SVG path data made of a move to the first point and a line to each point after it.
		/// The first point is read directly, so the array must not be empty, and no Z is added.
		/// </summary>
		private void WritePolygon(Point[] points)
		{
			_bodyStream.Append('M');
			_bodyStream.Append(Point2Str(points[0]));
			for (int i = 1; i < points.Length; ++i)
			{
				_bodyStream.Append(" L");
				_bodyStream.Append(Point2Str(points[i]));
			}
		}

		/// <summary>
		/// Turns path elements into SVG path commands with tm applied. lastPoint keeps the current
		/// point before transformation, because arcs are placed relative to it.
		/// </summary>
		private void WritePath(CustomPath path, Matrix tm)
		{
			Point lastPoint = new Point(0, 0);
			foreach (PathElement e in path)
			{
				PathElementType et = e.ElementType;
				switch (et)
				{
					case PathElementType.MoveTo:
						var moveTo = e as PathMoveTo;
						lastPoint = moveTo.Point;
						_bodyStream.Append(" M");
						_bodyStream.Append(Point2Str(tm.Transform(lastPoint)));
						break;
					case PathElementType.LineTo:
						var lineTo = e as PathLineTo;
						lastPoint = lineTo.Point;
						_bodyStream.Append(" L");
						_bodyStream.Append(Point2Str(tm.Transform(lastPoint)));
						break;
					case PathElementType.Close:
						_bodyStream.Append(" Z");
						break;
					// The Bezier points come back positioned for the arc alone; they are shifted
					// so the first point lands on the current point. After that first point, each
					// group of three points is one C command, so seven points give two curves,
					// from i = 1 and i = 4.
					case PathElementType.ArcTo:
						var arcTo = (PathArcTo)e;
						var bezierArcs = GraphicsUtils.ArcToBezierCurves(arcTo.ArcWidthRadius, arcTo.ArcHeightRadius, arcTo.ArcStartAngle, arcTo.ArcSwingAngle);
						// An empty result writes nothing and leaves the current point unchanged.
						if (bezierArcs.Length == 0)
							break;
						Matrix mTranslate = new Matrix();
						mTranslate.Translate(-bezierArcs[0].X + lastPoint.X, -bezierArcs[0].Y + lastPoint.Y);
						bezierArcs = mTranslate.Transform(bezierArcs);
						for (int i = 1; i < bezierArcs.Length; i += 3)
						{
							_bodyStream.Append(" C");
							_bodyStream.Append(Point2Str(tm.Transform(bezierArcs[i])));
							_bodyStream.Append(' ');
							_bodyStream.Append(Point2Str(tm.Transform(bezierArcs[i + 1])));
							_bodyStream.Append(' ');
							_bodyStream.Append(Point2Str(tm.Transform(bezierArcs[i + 2])));
						}
						lastPoint = bezierArcs[bezierArcs.Length - 1];
						break;
					case PathElementType.CubicBezierTo:
						{
							var bezierTo = e as PathCubicBezierTo;
							_bodyStream.Append(" C");
							Point cp1 = tm.Transform(bezierTo.ControlPoint1);
							Point cp2 = tm.Transform(bezierTo.ControlPoint2);
							lastPoint = bezierTo.EndPoint;
							var ep = tm.Transform(lastPoint);
							_bodyStream.Append(Point2Str(cp1));
							_bodyStream.Append(' ');
							_bodyStream.Append(Point2Str(cp2));
							_bodyStream.Append(' ');
							_bodyStream.Append(Point2Str(ep));
							break;
						}
					case PathElementType.QuadBezierTo:
						{
							var bezierTo = e as PathQuadBezierTo;
							_bodyStream.Append(" Q");
							Point cp = tm.Transform(bezierTo.ControlPoint);
							lastPoint = bezierTo.EndPoint;
							var ep = tm.Transform(lastPoint);
							_bodyStream.Append(Point2Str(cp));
							_bodyStream.Append(' ');
							_bodyStream.Append(Point2Str(ep));
							break;
						}
				}
			}
		}

		/// <summary>
		/// A non-empty solid colour gives an even-odd fill whose opacity is alpha/255 (A = 128
		/// gives about 0.502). A non-empty PictureFillBrush writes no fill attribute, so SVG's
		/// default fill applies; anything else gives fill="none".
		/// </summary>
		private void WriteFillProps(Brush fill)
		{
			if (fill != null && (fill is SolidColorBrush))
			{
				if (!((fill as SolidColorBrush).Color.IsEmpty))
				{
					_bodyStream.Append(string.Format(" fill=\"{0}\" fill-opacity=\"{1}\" fill-rule=\"evenodd\""
						, Color2Str((fill as SolidColorBrush).Color)
						, ((fill as SolidColorBrush).Color.A / 255.0).ToString(_nfi9)));
					return;
				}
			}
			if (fill == null || !(fill is PictureFillBrush) || (fill as PictureFillBrush).IsEmpty)
				_bodyStream.Append(" fill=\"none\"");
		}

		/// <summary>
		/// Writes stroke attributes only for a pen with a non-empty solid colour; without them SVG
		/// draws no stroke. Joins other than bevel and round map to miter, and caps other than
		/// round and square map to butt.
		/// </summary>
		private void WritePenProps(Pen pen)
		{
			if (pen != null && (pen.Fill is SolidColorBrush))
			{
				if (!((pen.Fill as SolidColorBrush).Color.IsEmpty))
				{
					String jt;
					switch (pen.JoinStyle)
					{
						case LineJoinStyle.Bevel:
							jt = "bevel";
							break;
						case LineJoinStyle.Round:
							jt = "round";
							break;
						default:
							jt = "miter";
							break;
					}

					String ct;
					switch (pen.CapStyle)
					{
						case LineCapStyle.Round:
							ct = "round";
							break;
						case LineCapStyle.Square:
							ct = "square";
							break;
						default:
							ct = "butt";
							break;
					}
					_bodyStream.Append(string.Format(" stroke-width=\"{0}\" stroke=\"{1}\" stroke-opacity=\"{2}\" stroke-linecap=\"{3}\" stroke-linejoin=\"{4}\" stroke-miterlimit=\"10\""
						, pen.Width.ToString(_nfi2)
						, Color2Str((pen.Fill as SolidColorBrush).Color)
						, ((pen.Fill as SolidColorBrush).Color.A / 255.0).ToString(_nfi9)
						, ct
						, jt
					));
				}
			}
		}
		/// <summary>
		/// Closes any text div, maps the points to page coordinates and finds their bounds, widened
		/// by the pen width when a pen is drawn. The SVG is placed in a div at the top-left of the
		/// bounds, and an inner translation by minus the bounds moves the shape to the SVG origin.
		/// </summary>
		void IRenderer.DrawPolygon(Point[] points, Pen pen, Brush fill, Matrix tm)
		{
			EndTextDiv();
			points = tm.Transform(points);
			double extent = pen != null && !pen.Fill.IsEmpty ? pen.Width : 0.0;
			Rectangle bounds = GraphicsUtils.ComputeBounds(points, extent);

			_bodyStream.Append("\r\n\t\t<div");
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssddiv\"");
				_bodyStream.Append(" style=\"");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute; ");
			}
			_bodyStream.Append(string.Format("left:{0}; top:{1}\" >", Pt2Str(bounds.Left), Pt2Str(bounds.Top)));
			var hyperlink = _context.Count > 0 ? _context.Peek() as Hyperlink : null;
			if (hyperlink != null)
			{
				_bodyStream.Append(string.Format("<a href=\"{0}\"", AttrEncode(hyperlink.Address)));
				if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					_bodyStream.Append(" target=\"" + AttrEncode(hyperlink.TargetFrame) + "\"");
				_bodyStream.Append('>');
			}
			_bodyStream.Append("\r\n\t\t\t<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.1\"");
			// Truncates to whole pixels and adds one, so a fractional edge pixel is not cut off.
			_bodyStream.Append(string.Format(" width=\"{0}\" height=\"{1}\""
				, (((int)LengthUnitConverter.Convert(bounds.Width, LengthUnit.Point, LengthUnit.Pixel)) + 1).ToString()
				, (((int)LengthUnitConverter.Convert(bounds.Height, LengthUnit.Point, LengthUnit.Pixel)) + 1).ToString()
				));
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssdsvg\" >");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute\" >");
			}
			_bodyStream.Append("<defs />");
			// Scales point coordinates by about 4/3, the pixels-per-point ratio at 96 DPI, to
			// match the pixel width and height given above.
			_bodyStream.Append("<g transform=\"scale(1.33333)\">");
			_bodyStream.Append(string.Format("<g transform=\"matrix({0})\">"
				, Matrix2Str(new Matrix(-bounds.Left, -bounds.Top))));
			_bodyStream.Append("<path d=\"");
			WritePolygon(points);
			_bodyStream.Append('"');
			WritePenProps(pen);
			WriteFillProps(fill);
			_bodyStream.Append(" />");
			_bodyStream.Append("</g>");
			_bodyStream.Append("</g>");
			_bodyStream.Append("</svg>");
			if (hyperlink != null)
			{
				_bodyStream.Append("</a>");
			}
			_bodyStream.Append("</div>");
		}

		/// <summary>
		/// Same layout as DrawPolygon, except that bounds come from the flattened path and each
		/// element is then written by WritePath.
		/// </summary>
		void IRenderer.DrawPath(CustomPath path, Pen pen, Brush fill, Matrix tm)
		{
			EndTextDiv();
			tm = tm.Clone();
			// Path coordinates are scaled down by the path size, with a floor of 1; for example, a
			// 100 x 50 path gets factors 0.01 and 0.02 before tm applies.
			tm.Scale(1.0 / Math.Max(1.0, path.Size.Width), 1.0 / Math.Max(1.0, path.Size.Height));
			double extent = pen != null && !pen.Fill.IsEmpty ? pen.Width : 0.0;
			Rectangle bounds = GraphicsUtils.ComputeBounds(tm.Transform(GraphicsUtils.VectorizePath(path)), extent);

			_bodyStream.Append("\r\n\t\t<div");
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssddiv\"");
				_bodyStream.Append(" style=\"");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute; ");
			}
			_bodyStream.Append(string.Format("left:{0}; top:{1}\" >", Pt2Str(bounds.Left), Pt2Str(bounds.Top)));
			var hyperlink = _context.Count > 0 ? _context.Peek() as Hyperlink : null;
			if (hyperlink != null)
			{
				_bodyStream.Append(string.Format("<a href=\"{0}\"", AttrEncode(hyperlink.Address)));
				if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					_bodyStream.Append(" target=\"" + AttrEncode(hyperlink.TargetFrame) + "\"");
				_bodyStream.Append('>');
			}
			_bodyStream.Append("\r\n\t\t\t<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" version=\"1.1\"");
			_bodyStream.Append(string.Format(" width=\"{0}\" height=\"{1}\""
				, (((int)LengthUnitConverter.Convert(bounds.Width, LengthUnit.Point, LengthUnit.Pixel)) + 1).ToString()
				, (((int)LengthUnitConverter.Convert(bounds.Height, LengthUnit.Point, LengthUnit.Pixel)) + 1).ToString()
				));
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssdsvg\" >");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute\" >");
			}
			_bodyStream.Append("<defs />");
			_bodyStream.Append("<g transform=\"scale(1.33333)\">");
			_bodyStream.Append(string.Format("<g transform=\"matrix({0})\">"
				, Matrix2Str(new Matrix(-bounds.Left, -bounds.Top))));
			_bodyStream.Append("<path d=\"");
			WritePath(path, tm);
			_bodyStream.Append('"');
			WritePenProps(pen);
			WriteFillProps(fill);
			_bodyStream.Append(" />");
			_bodyStream.Append("</g>");
			_bodyStream.Append("</g>");
			_bodyStream.Append("</svg>");
			if (hyperlink != null)
			{
				_bodyStream.Append("</a>");
			}
			_bodyStream.Append("</div>");
		}

		/// <summary>
		/// Closes any text div and places the image in a div at tm's translation, adding tm's scale
		/// part as a CSS transform like BeginTextDiv does; rect supplies only the width and height.
		/// </summary>
		void IRenderer.DrawImage(ImageData image, Rectangle rect, Matrix tm)
		{
			EndTextDiv();
			_bodyStream.Append("\r\n\t\t<div");
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssddiv\"");
				_bodyStream.Append(" style=\"");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute; ");
			}
			_bodyStream.Append(string.Format("left:{0}; top:{1}", Pt2Str(tm.OffsetX), Pt2Str(tm.OffsetY)));
			if (tm[0] != 1.0 || tm[3] != 1.0)
			{
				string mat = Matrix2Str(new Matrix(tm[0], tm[1], tm[2], tm[3], 0, 0));
				_bodyStream.Append(string.Format("; -webkit-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -moz-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -ms-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" -o-transform:matrix({0});", mat));
				_bodyStream.Append(string.Format(" transform:matrix({0})", mat));
			}
			_bodyStream.Append("\" >");

			var hyperlink = _context.Count > 0 ? _context.Peek() as Hyperlink : null;
			if (hyperlink != null)
			{
				_bodyStream.Append(string.Format("<a href=\"{0}\"", AttrEncode(hyperlink.Address)));
				if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
					_bodyStream.Append(" target=\"" + AttrEncode(hyperlink.TargetFrame) + "\"");
				_bodyStream.Append('>');
			}
			_bodyStream.Append("\r\n\t\t\t<img");
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_bodyStream.Append(" class=\"ssdimg\"");
				_bodyStream.Append(" style=\"");
			}
			else
			{
				_bodyStream.Append(" style=\"position:absolute; ");
			}
			_bodyStream.Append(string.Format("width:{0}; height:{1}\" src=\"", Pt2Str(rect.Width), Pt2Str(rect.Height)));
			// EmbedImages puts the image data into src through WriteImageAsBase64; otherwise
			// WriteImage saves it and returns the reference that is written instead.
			if (_options.EmbedImages)
			{
				WriteImageAsBase64(image.GetStream(), image.Format);
			}
			else
			{
				string src = WriteImage(image.GetStream(), null, image.Format);
				_bodyStream.Append(src);
			}
			_bodyStream.Append("\" />");
			if (hyperlink != null)
			{
				_bodyStream.Append("</a>");
			}
			_bodyStream.Append("</div>");
		}

		/// <summary>
		/// Closes the open text div so that text inside this element, such as a hyperlink, starts
		/// in a div of its own.
		/// </summary>
		void IRenderer.BeginElement(Element element)
		{
			EndTextDiv();
			this._context.Push(element);
		}

		void IRenderer.EndElement(Rectangle rect, Matrix tm)
		{
			// Text drawn inside the element must be flushed before the element leaves the stack,
			// or its div would keep the element's link.
			EndTextDiv();
			_context.Pop();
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

		#endregion

		#region IDocumentWriter overrides

		/// <summary>
		/// Clears all drawing state before each page, so no span, div or element context carries
		/// over from the previous page.
		/// </summary>
		private void Reset()
		{
			_textMatrix = null;
			_currentFormat = null;
			_currentMetrics = null;
			_currentHash = 0;
			_textDisplacement = 0.0;
			_letterSpacing = 0.0;
			_withinHyperlink = false;
			_withinTextDiv = false;
			_textBuffer.Clear();
			_context.Clear();
		}

		/// <summary>
		/// Sets top and bottom margins from PageMargins and automatic side margins, which centre
		/// the page; overflow:hidden clips drawing that falls outside the page box.
		/// </summary>
		private void WritePageProps(CharBuffer stream)
		{
			stream.Append("position:relative;");
			if (Options.PageBorder)
				stream.Append(" border:solid 1pt black;");
			stream.Append(string.Format(" margin:{0} auto {1} auto;", Pt2Str(Options.PageMargins), Pt2Str(Options.PageMargins)));
			stream.Append(" overflow:hidden;");
		}

		/// <summary>
		/// With no SelectedPages, pages PageIndex through PageIndex+PageCount-1 are rendered;
		/// otherwise the range runs from the smallest to the largest selection and each page is
		/// checked for membership. For example, selections {2,5} give start 2 and end 6, and only
		/// pages 2 and 5 are written.
		/// </summary>
		public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
		{
			_options = (HtmlFixedSaveOptions)options;
			_document = document;
			if (_options.CssExportMode == CssExportMode.External)
			{
				ResolveCssFileName();
			}

			ResolveImagesFolderPath();
			// Held in a local until after every page is rendered; GC.KeepAlive keeps it reachable
			// through the loop.
			var listItems = _document.CalculateListItems();
			// Shared classes are written once to the CSS buffer here, and the spans, divs, images
			// and SVGs written later refer to them.
			if (_options.CssExportMode > CssExportMode.Inline)
			{
				_cssStream.Append(".ssdpage {");
				WritePageProps(_cssStream);
				_cssStream.Append("}\r\n");
				_cssStream.Append(".ssddiv {position:absolute; }\r\n");
				_cssStream.Append(".ssdspan {position:absolute; white-space:pre;}\r\n");
				_cssStream.Append(".ssdimg {position:absolute;}\r\n");
				_cssStream.Append(".ssdsvg {position:absolute;}\r\n");
			}
			int start;
			int end;
			if (Options.SelectedPages.Length == 0)
			{
				start = Options.PageIndex;
				end = Options.PageIndex + Options.PageCount;
			}
			else
			{
				start = Options.SelectedPages.Min();
				end = Options.SelectedPages.Max() + 1;
			}
			DocumentPaginator p = new DocumentPaginator(document, new PaginatorOptions(), end);
			// The loop stops at the number of pages the paginator produced.
			for (int i = start; i < p.Pages.Count; ++i)
			{
				if ((Options.SelectedPages.Length == 0)
					|| (Options.SelectedPages.Any((int page) => page == i)))
				{
					DocumentPage documentPage = p.Pages[i];
					Page page = documentPage.Page;
					var rs = new RenderState
					{
						Options = new PaginatorOptions { UpdateFields = true },
						Document = (page.ParentElement as DocumentCore),
						Page = page
					};
					if (_options.CssExportMode > CssExportMode.Inline)
					{
						_bodyStream.Append("\r\n\t<div class=\"ssdpage\"");
						_bodyStream.Append(string.Format(" style=\"width:{0}; height:{1};\">", Pt2Str(documentPage.Width), Pt2Str(documentPage.Height)));
					}
					else
					{
						_bodyStream.Append("\r\n\t<div style=\"");
						WritePageProps(_bodyStream);
						_bodyStream.Append(string.Format(" width:{0}; height:{1};\">", Pt2Str(documentPage.Width), Pt2Str(documentPage.Height)));
					}

					// Reset runs before Render, and EndTextDiv after it closes the last text div
					// before the page div is closed.
					Reset();
					page.Render(this, rs, new Matrix());
					EndTextDiv();
					_bodyStream.Append("</div>");
				}
			}
			GC.KeepAlive(listItems);

			// The writer is flushed but not disposed, so the caller's stream stays open.
			StreamWriter sw = new System.IO.StreamWriter(stream, _options.Encoding);
			if (!_options.ProduceOnlyHtmlBody)
			{
				WriteVersion(sw);
				sw.Write("<html ");
				sw.Write("xmlns=\"http://www.w3.org/1999/xhtml\">");
				WriteHeader(sw, _options.Title);
				sw.Write("\r\n<body>");
			}
			sw.Write(_bodyStream.GetBuffer(), 0, _bodyStream.Length);
			if (!_options.ProduceOnlyHtmlBody)
			{
				sw.Write("\r\n</body>");
				sw.Write("\r\n</html>");
			}
			sw.Flush();
		}

		#endregion

		/// <summary>
		/// The buffer and stack are created once here; Reset empties them between pages.
		/// </summary>
		public HtmlFixedWriter()
		{
			_textBuffer = new CharBuffer();
			_context = new Stack<Element>();
		}
	}
}
