/*
 * Turns drawing callbacks into the bytes of one PDF content stream, and collects the resources and
 * annotations that stream needs. Text goes into a q BT ... ET Q block, where consecutive glyphs
 * are packed into TJ arrays. Shapes, images and clips go outside that block, and each call
 * switches state as needed. While drawing, the renderer assigns local font names, creates one
 * ExtGState per alpha value, and registers images, hyperlinks, signature fields and form fields
 * with the shared PdfWriter. After the last drawing call, GetContent closes every open block and
 * returns the bytes. RenderResources, RenderAnnotations and WriteReferencedObjects then emit the
 * dictionaries and objects those bytes refer to.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrivovanSoft.Document.Pdf.Writer
{
	internal class PdfContentRenderer : IRenderer
	{
		/// <summary>
		/// Shared writer that hands out object numbers, holds document-wide fonts, hyperlinks and
		/// AcroForm fields, and receives the resource and annotation output.
		/// </summary>
		private PdfWriter _writer;

		/// <summary>
		/// Annotations, signature fields and form fields are produced only when this is a PdfPage.
		/// </summary>
		private PdfObject _parent;

		/// <summary>
		/// All content operators accumulate here, and GetContent returns its bytes.
		/// </summary>
		private MemoryStream _contentStream;

		/// <summary>
		/// Each drawn image has its own object number and appears as /Image{number} in the XObject
		/// resources.
		/// </summary>
		private List<PdfImage> _images;

		/// <summary>
		/// Maps each font to its local resource name, numbered in order of first use on this
		/// stream: /F0, /F1 and so on.
		/// </summary>
		private Dictionary<PdfFont, string> _usedFonts;

		/// <summary>
		/// Keyed by alpha byte, so every use of the same stroking alpha on this stream shares one
		/// ExtGState, named /Gs{objectNumber}.
		/// </summary>
		private Dictionary<int, PdfExtGState> _usedStrokingAlphas;

		/// <summary>
		/// Same as the stroking table, but for fill alpha. The two are kept apart because each
		/// state sets only one of the two alphas.
		/// </summary>
		private Dictionary<int, PdfExtGState> _usedNonStrokingAlphas;

		private List<PdfAnnotation> _annotations;

		/// <summary>
		/// Elements opened by BeginElement. EndElement pops one, so the calls must nest.
		/// </summary>
		private Stack<Element> _context;

		/// <summary>
		/// Set between the begin and end of a preserved form field. All drawing is then suppressed,
		/// because the field is emitted as an annotation instead.
		/// </summary>
		private bool _withinFormField;

		private bool _textState;

		private bool _withinTextArray;

		/// <summary>
		/// Number of q operators written by PushClip and not yet matched by PopClip. GetContent
		/// closes any that remain.
		/// </summary>
		private int _clipCounter;

		private int _mcCounter;

		/// <summary>
		/// Character codes waiting to be written as one encoded string inside the open TJ array.
		/// </summary>
		private List<int> _textBuffer;

		/// <summary>
		/// The format, font and matrix last written in the current text block. They are reset to
		/// null at BT, so the first glyph re-emits all of them.
		/// </summary>
		private CharacterFormatData _format;

		private PdfFont _font;

		private Matrix _tm;

		/// <summary>
		/// Total horizontal Td offset since the last Tm, in text-space units. Td is relative, so
		/// the next offset subtracts this.
		/// </summary>
		private double _textDisplacement;

		/// <summary>
		/// Right edge of the previous glyph, used to compute the spacing adjustment for the next
		/// one.
		/// </summary>
		private double _lastCharX;

		/// <summary>
		/// The byte cast keeps only the low 8 bits, so callers must pass characters below 256.
		/// </summary>
		public void WriteChar(char c)
		{
			_contentStream.WriteByte((byte)c);
		}

		public void WriteString(string s)
		{
			byte[] isoBytes = StringUtils.GetISOBytes(s);
			_contentStream.Write(isoBytes, 0, isoBytes.Length);
		}

		public void WriteLine(string s)
		{
			WriteString(s);
			WriteChar('\n');
		}

		/// <summary>
		/// In hex mode each pair of bytes becomes one four-digit code, e.g. 0x01,0x2A gives "012A".
		/// The array length must therefore be even. Literal mode escapes parentheses and backslash,
		/// and writes bytes outside 0x20–0x7F as three-digit octal, e.g. byte 10 gives "\012".
		/// </summary>
		public void WritePdfString(byte[] bytes, bool hex)
		{
			if (hex)
			{
				WriteChar('<');
				for (int i = 0; i < bytes.Length; i += 2)
				{
					int code = (bytes[i] << 8) + bytes[i + 1];
					WriteString(string.Format("{0:X4}", code));
				}
				WriteChar('>');
				return;
			}
			WriteChar('(');
			for (int j = 0; j < bytes.Length; j++)
			{
				char c = (char)bytes[j];
				if (c == '(' || c == ')' || c == '\\')
				{
					WriteChar('\\');
					WriteChar(c);
				}
				else if (c < ' ' || c > '\u007f')
				{
					WriteChar('\\');
					WriteString(Convert.ToString(c, 8).PadLeft(3, '0'));
				}
				else
				{
					WriteChar(c);
				}
			}
			WriteChar(')');
		}

		private void FlushTextBuffer()
		{
			// Type0 fonts are written as hex strings because their encoding uses two-byte codes;
			// other fonts use literal strings.
			WritePdfString(_font.Encode(_textBuffer.ToArray()), _font is PdfType0Font);
			_textBuffer.Clear();
		}

		/// <summary>
		/// Color, render mode, font and matrix operators cannot appear inside a TJ array, so each
		/// change of these calls this first.
		/// </summary>
		private void CloseTextArray()
		{
			if (_withinTextArray)
			{
				FlushTextBuffer();
				WriteLine("] TJ");
				_withinTextArray = false;
			}
		}

		/// <summary>
		/// Flushes the pending glyphs as a string first, so the number lands between two strings
		/// inside the array.
		/// </summary>
		private void SetTextAdjust(int adjust)
		{
			FlushTextBuffer();
			WriteString(adjust.ToString());
		}

		/// <summary>
		/// Entering text wraps the block in q BT, so the text color, alpha and render mode are
		/// undone by the closing Q. The cached state is cleared so the next glyph rewrites it.
		/// </summary>
		private void SwitchRenderState(bool textState)
		{
			if (textState)
			{
				if (_textState)
				{
					return;
				}
				WriteLine("q");
				WriteLine("BT");
				_textBuffer.Clear();
				_format = null;
				_font = null;
				_tm = null;
				_textState = true;
				_withinTextArray = false;
			}
			else if (_textState)
			{
				CloseTextArray();
				WriteLine("ET");
				WriteLine("Q");
				_textState = false;
			}
		}

		/// <summary>
		/// Emits one glyph. If needed it switches to text state, updates color and render mode when
		/// the format object changes, and selects the font. It then either starts a new Tm and Td,
		/// or appends to the open TJ array with a spacing adjustment.
		/// </summary>
		public void DrawChar(int c, CharacterFormatData format, CharMetrics metrics, Rectangle rect, Matrix tm)
		{
			if (!_withinFormField)
			{
				SwitchRenderState(textState: true);
				if (CharUtils.IsNonBreakHypen(c))
				{
					// A non-breaking hyphen is written as code 45, the ASCII hyphen-minus.
					c = 45;
				}
				// Format objects are compared by reference; the color and mode checks below run
				// only when a different object arrives.
				if (format != _format)
				{
					// Outlined text sets the stroke color (RG); other text sets the fill color
					// (rg). Auto or empty colors become black, and alpha is applied through an
					// ExtGState.
					if (_format == null || format.FontColor != _format.FontColor || format.Outline != _format.Outline)
					{
						CloseTextArray();
						Color color = ((!format.FontColor.Value.IsAuto && !format.FontColor.Value.IsEmpty) ? format.FontColor.Value : Color.Black);
						if (format.Outline.Value)
						{
							WriteLine(string.Format("{0} {1} {2} RG", PdfWriter.DoubleToString2(color.R / 255.0), PdfWriter.DoubleToString2(color.G / 255.0), PdfWriter.DoubleToString2(color.B / 255.0)));
							// The first use of an alpha value creates its ExtGState with a fresh
							// object number; later uses reuse it.
							if (!_usedStrokingAlphas.TryGetValue(color.A, out var strokingState))
							{
								strokingState = new PdfExtGState(_writer.NextObjectNumber());
								strokingState.StrokingAlpha = color.A;
								_usedStrokingAlphas[color.A] = strokingState;
							}
							WriteLine(string.Format("/Gs{0} gs", strokingState.ObjectNumber));
						}
						else
						{
							WriteLine(string.Format("{0} {1} {2} rg", PdfWriter.DoubleToString2(color.R / 255.0), PdfWriter.DoubleToString2(color.G / 255.0), PdfWriter.DoubleToString2(color.B / 255.0)));
							if (!_usedNonStrokingAlphas.TryGetValue(color.A, out var nonStrokingState))
							{
								nonStrokingState = new PdfExtGState(_writer.NextObjectNumber());
								nonStrokingState.NonStrokingAlpha = color.A;
								_usedNonStrokingAlphas[color.A] = nonStrokingState;
							}
							WriteLine(string.Format("/Gs{0} gs", nonStrokingState.ObjectNumber));
						}
					}
					// Render mode 3 makes text invisible, 1 strokes outlines and 0 fills. Hidden
					// takes precedence over outline.
					if (_format == null || (format.Hidden != _format.Hidden) | (format.Outline != _format.Outline))
					{
						CloseTextArray();
						if (format.Hidden.Value)
						{
							WriteLine("3 Tr");
						}
						else if (format.Outline.Value)
						{
							WriteLine("1 Tr");
						}
						else
						{
							WriteLine("0 Tr");
						}
					}
					if (_format == null)
					{
						_font = null;
					}
					_format = format;
				}
				// Embeds the font when it is a private font without a URI or a user font, when the
				// code exceeds 255, when the font is symbolic, when the options require it
				// (EmbedAllFonts or PDF/A), but in every case only if the font permits embedding.
				bool embed = (metrics.Font is PrivateFont && (metrics.Font.FontUri == null || metrics.Font.IsUser) || c > 255 || metrics.Font.IsSymbolic || _writer.Options.EmbedAllFonts || _writer.Options.Compliance == PdfCompliance.PDF_A) && metrics.Font.CanEmbedding;
				PdfFont pdfFont = _writer.UsedFonts.FindOrAdd(metrics.Font, embed, _writer.Options.UseCoreFonts);
				if (!_usedFonts.TryGetValue(pdfFont, out var fontName))
				{
					fontName = "/F" + _usedFonts.Count;
					_usedFonts.Add(pdfFont, fontName);
				}
				if (pdfFont != _font)
				{
					CloseTextArray();
					_font = pdfFont;
					// Size is 1 because the glyph's scale is carried in the text matrix through
					// HScale and VScale.
					WriteLine(string.Format("{0} 1 Tf", fontName));
				}
				// The clone leaves the caller's matrix untouched. The glyph matrix scales by
				// HScale, flips y with negative VScale and offsets to rect.Top. The x position is
				// supplied later by Td.
				tm = tm.Clone();
				tm.Multiply(new Matrix(metrics.HScale, 0.0, 0.0, 0.0 - metrics.VScale, 0.0, rect.Top), false);
				// A new matrix closes the array and resets the Td total, since Tm restarts the
				// line origin.
				if (!tm.Equals(_tm))
				{
					CloseTextArray();
					string s = PdfWriter.DoubleToString10(tm[0]) + " " + PdfWriter.DoubleToString10(tm[1]) + " " + PdfWriter.DoubleToString10(tm[2]) + " " + PdfWriter.DoubleToString10(tm[3]) + " " + PdfWriter.DoubleToString10(tm[4]) + " " + PdfWriter.DoubleToString10(tm[5]);
					WriteLine(s + " Tm");
					_textDisplacement = 0.0;
					_tm = tm;
				}
				else if (_withinTextArray)
				{
					// Gap from the previous glyph's right edge, in thousandths of text space. The
					// sign is negated because positive TJ numbers move left. Example: HScale 10,
					// gap 0.5 gives adjust -50, which moves 0.05 text units, or 0.5 after scaling.
					// Truncation drops gaps under one unit. A gap of 1000 or more closes the array
					// and starts a new Td.
					int adjust = -(int)((rect.Left - _lastCharX) * 1000.0 / metrics.HScale);
					if (Math.Abs(adjust) > 0)
					{
						if (Math.Abs(adjust) < 1000)
						{
							SetTextAdjust(adjust);
						}
						else
						{
							CloseTextArray();
						}
					}
				}
				if (!_withinTextArray)
				{
					// Converts rect.Left to text-space units and subtracts the Td already applied.
					// Example: Left 30, HScale 10, prior total 2 gives "1 0 Td".
					double offset = rect.Left / metrics.HScale - _textDisplacement;
					_textDisplacement += offset;
					WriteLine(PdfWriter.DoubleToString4(offset) + " 0 Td");
					WriteChar('[');
					_withinTextArray = true;
				}
				_lastCharX = rect.Left + rect.Width;
				_textBuffer.Add(c);
			}
		}

		/// <summary>
		/// paintMode adds 1 for a solid stroke and 2 for a solid fill, and selects the final
		/// painting operator. Only SolidColorBrush pens are stroked, and flat caps and miter joins
		/// keep the defaults.
		/// </summary>
		private void RenderPenAndFill(Pen pen, Brush fill, Matrix tm)
		{
			int paintMode = 0;
			if (pen != null && pen.Fill is SolidColorBrush && !(pen.Fill as SolidColorBrush).Color.IsEmpty)
			{
				Color color = (pen.Fill as SolidColorBrush).Color;
				WriteLine(string.Format("{0} {1} {2} RG", PdfWriter.DoubleToString2(color.R / 255.0), PdfWriter.DoubleToString2(color.G / 255.0), PdfWriter.DoubleToString2(color.B / 255.0)));
				if (!_usedStrokingAlphas.TryGetValue(color.A, out var strokingState))
				{
					strokingState = new PdfExtGState(_writer.NextObjectNumber());
					strokingState.StrokingAlpha = color.A;
					_usedStrokingAlphas[color.A] = strokingState;
				}
				WriteLine(string.Format("/Gs{0} gs", strokingState.ObjectNumber));
				WriteLine(PdfWriter.DoubleToString2(pen.Width) + " w");
				switch (pen.CapStyle)
				{
				case LineCapStyle.Round:
					WriteLine("1 J");
					break;
				case LineCapStyle.Square:
					WriteLine("2 J");
					break;
				}
				// Dash lengths scale with pen width. For example, width 2 gives "[6] 0 d" for Dash
				// and "[2] 0 d" for Dot.
				switch (pen.DashStyle)
				{
				case LineDashStyle.Dash:
					WriteLine(string.Format("[{0}] 0 d", PdfWriter.DoubleToString2(pen.Width * 3.0)));
					break;
				case LineDashStyle.DashDot:
					WriteLine(string.Format("[{0} {1} {2} {3} ] 0 d", PdfWriter.DoubleToString2(pen.Width * 3.0), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width)));
					break;
				case LineDashStyle.DashDotDot:
					WriteLine(string.Format("[{0} {1} {2} {3} {4} {5}] 0 d", PdfWriter.DoubleToString2(pen.Width * 3.0), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width), PdfWriter.DoubleToString2(pen.Width)));
					break;
				case LineDashStyle.Dot:
					WriteLine(string.Format("[{0}] 0 d", PdfWriter.DoubleToString2(pen.Width)));
					break;
				}
				switch (pen.JoinStyle)
				{
				case LineJoinStyle.Bevel:
					WriteLine("2 j");
					break;
				case LineJoinStyle.Round:
					WriteLine("1 j");
					break;
				}
				paintMode++;
			}
			if (fill != null && fill is SolidColorBrush && !(fill as SolidColorBrush).Color.IsEmpty)
			{
				Color fillColor = (fill as SolidColorBrush).Color;
				// An auto fill color is painted as white.
				if (fillColor.IsAuto)
				{
					fillColor = Color.White;
				}
				WriteLine(string.Format("{0} {1} {2} rg", PdfWriter.DoubleToString2(fillColor.R / 255.0), PdfWriter.DoubleToString2(fillColor.G / 255.0), PdfWriter.DoubleToString2(fillColor.B / 255.0)));
				if (!_usedNonStrokingAlphas.TryGetValue(fillColor.A, out var nonStrokingState))
				{
					nonStrokingState = new PdfExtGState(_writer.NextObjectNumber());
					nonStrokingState.NonStrokingAlpha = fillColor.A;
					_usedNonStrokingAlphas[fillColor.A] = nonStrokingState;
				}
				WriteLine(string.Format("/Gs{0} gs", nonStrokingState.ObjectNumber));
				paintMode += 2;
			}
			// A picture brush is drawn as an image over the unit rectangle mapped by tm. It does
			// not change paintMode.
			if (fill != null && fill is PictureFillBrush && !(fill as PictureFillBrush).IsEmpty)
			{
				PictureFillBrush pictureFillBrush = fill as PictureFillBrush;
				DrawImage(pictureFillBrush.ImageData, new Rectangle(0.0, 0.0, 1.0, 1.0), tm);
			}
			// 1 strokes (S), 2 closes and fills (h f), 3 closes, fills and strokes (b), and 0 ends
			// the path without painting (n).
			switch (paintMode)
			{
			case 1:
				WriteLine("S");
				break;
			case 2:
				WriteLine("h f");
				break;
			case 3:
				WriteLine("b");
				break;
			default:
				WriteLine("n");
				break;
			}
		}

		/// <summary>
		/// Points are expected already transformed, and at least one is required. The subpath is
		/// closed with h only when the last point equals the first.
		/// </summary>
		private void RenderPolygon(Point[] points)
		{
			WriteLine(string.Format("{0} {1} m", PdfWriter.DoubleToString4(points[0].X), PdfWriter.DoubleToString4(points[0].Y)));
			for (int i = 1; i < points.Length; i++)
			{
				WriteLine(string.Format("{0} {1} l", PdfWriter.DoubleToString4(points[i].X), PdfWriter.DoubleToString4(points[i].Y)));
			}
			if (points[0] == points[points.Length - 1])
			{
				WriteLine("h");
			}
		}

		private void WriteCurve(Point control1, Point control2, Point end)
		{
			WriteLine(string.Format("{0} {1} {2} {3} {4} {5} c", PdfWriter.DoubleToString4(control1.X), PdfWriter.DoubleToString4(control1.Y), PdfWriter.DoubleToString4(control2.X), PdfWriter.DoubleToString4(control2.Y), PdfWriter.DoubleToString4(end.X), PdfWriter.DoubleToString4(end.Y)));
		}

		/// <summary>
		/// Path coordinates are divided by the path size, mapping them into the unit square that tm
		/// then places. Example: width 200 turns x=100 into 0.5. A non-positive size is treated as
		/// 1 to avoid division by zero.
		/// </summary>
		private void RenderPath(CustomPath path, Matrix tm)
		{
			tm = tm.Clone();
			tm.Scale(1.0 / ((path.Size.Width <= 0.0) ? 1.0 : path.Size.Width), 1.0 / ((path.Size.Height <= 0.0) ? 1.0 : path.Size.Height));
			// Tracked in untransformed path units, because arc and quadratic segments are built
			// relative to it.
			Point current = default(Point);
			PathElement first = path.FirstOrDefault();
			// A PDF path must begin with m, so a path without a leading MoveTo starts from the
			// transformed origin.
			if (first != null && !(first is PathMoveTo))
			{
				Point start = tm.Transform(new Point(0.0, 0.0));
				WriteLine(string.Format("{0} {1} m", PdfWriter.DoubleToString4(start.X), PdfWriter.DoubleToString4(start.Y)));
			}
			foreach (PathElement item in path)
			{
				switch (item.ElementType)
				{
				case PathElementType.MoveTo:
				{
					current = (item as PathMoveTo).Point;
					Point target = tm.Transform(current);
					WriteLine(string.Format("{0} {1} m", PdfWriter.DoubleToString4(target.X), PdfWriter.DoubleToString4(target.Y)));
					break;
				}
				case PathElementType.LineTo:
				{
					current = (item as PathLineTo).Point;
					Point target = tm.Transform(current);
					WriteLine(string.Format("{0} {1} l", PdfWriter.DoubleToString4(target.X), PdfWriter.DoubleToString4(target.Y)));
					break;
				}
				case PathElementType.Close:
					WriteLine("h");
					break;
				case PathElementType.ArcTo:
				{
					PathArcTo pathArcTo = (PathArcTo)item;
					// The arc is generated about its own origin and shifted so its first point
					// meets the current point. After that start point, each triple of points is
					// one cubic curve.
					Point[] curves = GraphicsUtils.ArcToBezierCurves(pathArcTo.ArcWidthRadius, pathArcTo.ArcHeightRadius, pathArcTo.ArcStartAngle, pathArcTo.ArcSwingAngle);
					if (curves.Length != 0)
					{
						Matrix shift = new Matrix();
						shift.Translate(0.0 - curves[0].X + current.X, 0.0 - curves[0].Y + current.Y);
						curves = shift.Transform(curves);
						for (int j = 1; j < curves.Length; j += 3)
						{
							WriteCurve(tm.Transform(curves[j]), tm.Transform(curves[j + 1]), tm.Transform(curves[j + 2]));
						}
						current = curves[curves.Length - 1];
					}
					break;
				}
				case PathElementType.CubicBezierTo:
				{
					PathCubicBezierTo bezier = item as PathCubicBezierTo;
					Point control1 = tm.Transform(bezier.ControlPoint1);
					Point control2 = tm.Transform(bezier.ControlPoint2);
					current = bezier.EndPoint;
					WriteCurve(control1, control2, tm.Transform(current));
					break;
				}
				case PathElementType.QuadBezierTo:
				{
					PathQuadBezierTo quad = item as PathQuadBezierTo;
					Point q = quad.ControlPoint;
					Point e = quad.EndPoint;
					// Converts the quadratic curve to a cubic by placing each control point two
					// thirds of the way from its end point toward q. Example: current (0,0), q
					// (3,0), e (6,0) gives (2,0) and (4,0).
					Point control1 = tm.Transform(new Point(current.X + 2.0 / 3.0 * (q.X - current.X), current.Y + 2.0 / 3.0 * (q.Y - current.Y)));
					Point control2 = tm.Transform(new Point(e.X + 2.0 / 3.0 * (q.X - e.X), e.Y + 2.0 / 3.0 * (q.Y - e.Y)));
					current = e;
					WriteCurve(control1, control2, tm.Transform(current));
					break;
				}
				}
			}
		}

		/// <summary>
		/// Fewer than two points draws nothing. The q/Q pair keeps line width, dash and colors from
		/// leaking into later content.
		/// </summary>
		public void DrawPolygon(Point[] points, Pen pen, Brush fill, Matrix tm)
		{
			if (!_withinFormField && points.Length >= 2)
			{
				SwitchRenderState(textState: false);
				WriteLine("q");
				RenderPolygon(tm.Transform(points));
				RenderPenAndFill(pen, fill, tm);
				WriteLine("Q");
			}
		}

		public void DrawPath(CustomPath path, Pen pen, Brush fill, Matrix tm)
		{
			if (!_withinFormField)
			{
				SwitchRenderState(textState: false);
				WriteLine("q");
				RenderPath(path, tm);
				RenderPenAndFill(pen, fill, tm);
				WriteLine("Q");
			}
		}

		/// <summary>
		/// A default format means there is no image. EMF data first passes through ConvertWmfToPng
		/// at the target size. The cm matrix maps the unit square onto rect with y flipped, so
		/// image (0,0) lands at (Left, Top+Height). Each call adds a new image object.
		/// </summary>
		public void DrawImage(ImageData image, Rectangle rect, Matrix tm)
		{
			if (!_withinFormField && image.Format != default(PictureFormat))
			{
				if (image.Format == PictureFormat.Emf)
				{
					image.ConvertWmfToPng(new Size(rect.Width, rect.Height));
				}
				SwitchRenderState(textState: false);
				WriteLine("q");
				tm = tm.Clone();
				tm.Multiply(new Matrix(rect.Width, 0.0, 0.0, 0.0 - rect.Height, rect.Left, rect.Top + rect.Height), false);
				string s = PdfWriter.DoubleToString10(tm[0]) + " " + PdfWriter.DoubleToString10(tm[1]) + " " + PdfWriter.DoubleToString10(tm[2]) + " " + PdfWriter.DoubleToString10(tm[3]) + " " + PdfWriter.DoubleToString10(tm[4]) + " " + PdfWriter.DoubleToString10(tm[5]);
				WriteLine(s + " cm");
				int objectNumber = _writer.NextObjectNumber();
				PdfImage obj = new PdfImage(objectNumber, image);
				_images.Add(obj);
				WriteLine("/Image" + objectNumber + " Do");
				WriteLine("Q");
			}
		}

		/// <summary>
		/// Every element is pushed so EndElement can pop it. Drawing is suppressed only for check
		/// box, drop-down and text fields, and only when form fields are preserved on a page.
		/// </summary>
		void IRenderer.BeginElement(Element element)
		{
			_context.Push(element);
			if (_writer.Options.PreserveFormFields && element is Field && _parent is PdfPage)
			{
				Field field = (Field)element;
				_withinFormField = field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText;
			}
		}

		/// <summary>
		/// Transforms the four corners, takes their bounding box, and returns a rectangle anchored
		/// at the box's bottom edge with negated height.
		/// </summary>
		private Rectangle CalcAnnotBounds(Rectangle rect, Matrix tm)
		{
			rect = GraphicsUtils.ComputeBounds(tm.Transform(new Point[] { new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom) }), 0.0);
			return new Rectangle(rect.Left, rect.Bottom, rect.Width, 0.0 - rect.Height);
		}

		void IRenderer.EndElement(Rectangle rect, Matrix tm)
		{
			// The pop happens before the page check, so the stack stays balanced for non-page
			// parents as well.
			Element element = _context.Pop();
			if (!(_parent is PdfPage))
			{
				return;
			}
			if (element is Hyperlink)
			{
				Hyperlink hyperlink = (Hyperlink)element;
				rect = CalcAnnotBounds(rect, tm);
				PdfAnnotation pdfAnnotation = new PdfHyperlink(_writer.NextObjectNumber(), rect, hyperlink);
				_annotations.Add(pdfAnnotation);
				_writer.Hyperlinks.Add(pdfAnnotation);
				return;
			}
			// Applies only when this element is the configured signature line, a signature shape
			// exists and signing is enabled.
			if (_writer.Options.DigitalSignature.SignatureLine == element && _writer.Options.DigitalSignature.Signature != null && _writer.Options.DigitalSignature.DoDigitalSigning)
			{
				// The discarded cast throws InvalidCastException if the signature line is not a
				// ShapeBase.
				_ = (ShapeBase)element;
				ShapeBase signature = _writer.Options.DigitalSignature.Signature;
				rect = CalcAnnotBounds(rect, tm);
				// Renders the signature with an identity matrix only to measure its geometry
				// bounds.
				ShapeGeometryRenderer shapeGeometryRenderer = new ShapeGeometryRenderer();
				shapeGeometryRenderer.Render(signature, new Matrix());
				Rectangle bounds = shapeGeometryRenderer.GetBounds();
				// An inline signature sits at the line's top-left at its measured size. A floating
				// one is aligned inside the line's bounds, e.g. Center with Left 100, Width 200
				// and bounds width 80 gives left 160. Other position types offset by the position
				// value.
				if (signature.Layout is InlineLayout)
				{
					rect = new Rectangle(rect.Left, rect.Top, bounds.Width, 0.0 - bounds.Height);
				}
				else
				{
					FloatingLayout floatingLayout = (FloatingLayout)signature.Layout;
					double left;
					switch (floatingLayout.HorizontalPosition.PositionType)
					{
					case HorizontalPositionType.Left:
						left = rect.Left;
						break;
					case HorizontalPositionType.Center:
						left = rect.Left + (rect.Width - bounds.Width) / 2.0;
						break;
					case HorizontalPositionType.Right:
						left = rect.Right - bounds.Width;
						break;
					default:
						left = rect.Left + floatingLayout.HorizontalPosition.Value;
						break;
					}
					double top;
					switch (floatingLayout.VerticalPosition.PositionType)
					{
					case VerticalPositionType.Top:
					case VerticalPositionType.Inside:
						top = rect.Top;
						break;
					case VerticalPositionType.Center:
						top = rect.Top + (rect.Height + bounds.Height) / 2.0;
						break;
					case VerticalPositionType.Outside:
					case VerticalPositionType.Bottom:
						top = rect.Bottom + bounds.Height;
						break;
					default:
						top = rect.Top - floatingLayout.VerticalPosition.Value;
						break;
					}
					rect = new Rectangle(left, top, bounds.Width, 0.0 - bounds.Height);
				}
				Matrix matrix = new Matrix();
				// The scale maps the measured bounds to the layout size, keeping 1 on a zero
				// extent. The translation removes the bounds' offset.
				double x = ((bounds.Width != 0.0) ? (signature.Layout.Size.Width / bounds.Width) : 1.0);
				double y = ((bounds.Height != 0.0) ? Math.Abs(signature.Layout.Size.Height / bounds.Height) : 1.0);
				matrix.Scale(x, y);
				matrix.Translate(0.0 - bounds.Left, 0.0 - bounds.Top);
				PdfAnnotation pdfAnnotation = new PdfSignatureField(_writer.NextObjectNumber(), rect, _parent as PdfPage, matrix);
				_annotations.Add(pdfAnnotation);
				_writer.AcroFields.Add(pdfAnnotation);
				return;
			}
			if (_writer.Options.PreserveFormFields && element is Field)
			{
				Field field = (Field)element;
				if (field.FieldType == FieldType.FormCheckBox || field.FieldType == FieldType.FormDropDown || field.FieldType == FieldType.FormText)
				{
					// Clearing the flag lets drawing resume after the field, which is emitted as
					// an AcroForm annotation.
					_withinFormField = false;
					rect = CalcAnnotBounds(rect, tm);
					PdfAnnotation pdfAnnotation = new PdfFormField(_writer.NextObjectNumber(), field, rect, _parent as PdfPage);
					_annotations.Add(pdfAnnotation);
					_writer.AcroFields.Add(pdfAnnotation);
				}
			}
		}

		/// <summary>
		/// Each clip opens its own q, counted so PopClip or GetContent can close it. W* clips with
		/// the even-odd rule, and n discards the path without painting.
		/// </summary>
		public void PushClip(Point[] points, Matrix tm)
		{
			if (!_withinFormField)
			{
				SwitchRenderState(textState: false);
				WriteLine("q");
				_clipCounter++;
				if (points.Length > 1)
				{
					RenderPolygon(tm.Transform(points));
				}
				WriteLine("W* n");
			}
		}

		public void PushClip(CustomPath path, Matrix tm)
		{
			if (!_withinFormField)
			{
				SwitchRenderState(textState: false);
				WriteLine("q");
				_clipCounter++;
				RenderPath(path, tm);
				WriteLine("W* n");
			}
		}

		/// <summary>
		/// Restores the state saved by the matching PushClip, so calls must pair.
		/// </summary>
		public void PopClip()
		{
			if (!_withinFormField)
			{
				SwitchRenderState(textState: false);
				WriteLine("Q");
				_clipCounter--;
			}
		}

		/// <summary>
		/// Only the TJ array is closed, so marked content may sit inside a text block.
		/// </summary>
		public void BeginMarkedContent(string tag)
		{
			CloseTextArray();
			WriteLine(string.Format("/{0} BMC", tag));
			_mcCounter++;
		}

		public void EndMarkedContent()
		{
			CloseTextArray();
			WriteLine("EMC");
			_mcCounter--;
		}

		/// <summary>
		/// The text block's q was pushed after any open clip, so ET Q must come before the clip Qs.
		/// Open marked content is closed last.
		/// </summary>
		public byte[] GetContent()
		{
			_withinFormField = false;
			SwitchRenderState(textState: false);
			while (_clipCounter > 0)
			{
				WriteLine("Q");
				_clipCounter--;
			}
			while (_mcCounter > 0)
			{
				EndMarkedContent();
			}
			return _contentStream.ToArray();
		}

		/// <summary>
		/// Resource names written here match those in the content stream: /Image{n}, /F{k} and
		/// /Gs{n}, each pointing to its object number. The ProcSet array is added only on request.
		/// </summary>
		public void RenderResources(bool procSet)
		{
			_writer.WriteLine("/Resources << ");
			if (_images.Count > 0)
			{
				_writer.WriteString("/XObject << ");
				for (int i = 0; i < _images.Count; i++)
				{
					_writer.WriteString(string.Format("/Image{0} {1} 0 R ", _images[i].ObjectNumber, _images[i].ObjectNumber));
				}
				_writer.WriteLine(">>");
			}
			if (_usedFonts.Count > 0)
			{
				_writer.WriteString("/Font << ");
				foreach (KeyValuePair<PdfFont, string> usedFont in _usedFonts)
				{
					_writer.WriteString(string.Format("{0} {1} 0 R ", usedFont.Value, usedFont.Key.ObjectNumber));
				}
				_writer.WriteLine(">>");
			}
			if (_usedStrokingAlphas.Count > 0 || _usedNonStrokingAlphas.Count > 0)
			{
				_writer.WriteString("/ExtGState << ");
				foreach (KeyValuePair<int, PdfExtGState> usedStrokingAlpha in _usedStrokingAlphas)
				{
					_writer.WriteString(string.Format("/Gs{0} {1} 0 R ", usedStrokingAlpha.Value.ObjectNumber, usedStrokingAlpha.Value.ObjectNumber));
				}
				foreach (KeyValuePair<int, PdfExtGState> usedNonStrokingAlpha in _usedNonStrokingAlphas)
				{
					_writer.WriteString(string.Format("/Gs{0} {1} 0 R ", usedNonStrokingAlpha.Value.ObjectNumber, usedNonStrokingAlpha.Value.ObjectNumber));
				}
				_writer.WriteLine(">>");
			}
			if (procSet)
			{
				_writer.WriteLine("/ProcSet [ /PDF /Text /ImageB /ImageC /ImageI ]");
			}
			_writer.EndDict();
		}

		/// <summary>
		/// Lists every annotation created on this page. Nothing is written when there are none.
		/// </summary>
		public void RenderAnnotations()
		{
			if (_annotations.Count > 0)
			{
				_writer.WriteString("/Annots [ ");
				foreach (PdfAnnotation annotation in _annotations)
				{
					_writer.WriteString(annotation.ObjectNumber + " 0 R ");
				}
				_writer.WriteLine("]");
			}
		}

		/// <summary>
		/// Writes the image and ExtGState objects referenced by the resources. Fonts live in the
		/// writer's UsedFonts and are not written here.
		/// </summary>
		public void WriteReferencedObjects()
		{
			foreach (PdfImage image in _images)
			{
				image.Render(_writer);
			}
			foreach (KeyValuePair<int, PdfExtGState> usedStrokingAlpha in _usedStrokingAlphas)
			{
				usedStrokingAlpha.Value.Render(_writer);
			}
			foreach (KeyValuePair<int, PdfExtGState> usedNonStrokingAlpha in _usedNonStrokingAlphas)
			{
				usedNonStrokingAlpha.Value.Render(_writer);
			}
		}

		/// <summary>
		/// Both counters start at zero, and the text state starts closed, so the first glyph opens
		/// a fresh block.
		/// </summary>
		public PdfContentRenderer(PdfWriter writer, PdfObject parent)
		{
			_writer = writer;
			_parent = parent;
			_textBuffer = new List<int>();
			_contentStream = new MemoryStream();
			_images = new List<PdfImage>();
			_usedFonts = new Dictionary<PdfFont, string>();
			_usedStrokingAlphas = new Dictionary<int, PdfExtGState>();
			_usedNonStrokingAlphas = new Dictionary<int, PdfExtGState>();
			_annotations = new List<PdfAnnotation>();
			_context = new Stack<Element>();
			_clipCounter = 0;
			_mcCounter = 0;
		}
	}
}
