/*
 * Turns the shape parts of a VML drawing into the document model: shape formulas, custom geometry
 * paths or point lists, colors, image fills and stroke settings. ReadShapeFill and
 * ReadShapeOutline read a shape's fill and outline, using ReadFill, ReadStroke and ParseColor.
 * ReadCustomGeometry reads the adjust values, origin and coordinate size, then runs
 * EvaluateFormulas, which sees the fill and outline as they stand at that moment. The results are
 * handed with the path text to pi, whose code lies elsewhere. Image fills go through
 * ReadImageData, which resolves a package relationship and may crop the picture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Evaluates each formula child of the shape type in document order and returns one integer
		/// per formula that has an operator and at least one argument. Each argument token goes to
		/// nbt together with the list of results so far, the adjust values, the coordinate size and
		/// the stroke and fill flags.
		/// </summary>
		private int[] EvaluateFormulas(XElement shapeType, int[] adjustments, Size coordSize, bool hasStroke, bool hasFill)
		{
			// No formulas container gives an empty array rather than null.
			XElement formulas = shapeType.Elements().FirstOrDefault(pp.nff ?? (pp.nff = new Func<XElement, bool>(pp.neb.nfp)));
			if (formulas == null)
			{
				return new int[0];
			}
			List<int> values = new List<int>();
			foreach (XElement formula in formulas.Elements().Where(pp.nfg ?? (pp.nfg = new Func<XElement, bool>(pp.neb.nfq))))
			{
				string equation = DocXProperty.GetAttr<string>(formula, t.afc(945967985));
				if (!string.IsNullOrEmpty(equation))
				{
					// Splitting on spaces with empty entries removed means runs of spaces between
					// tokens do not create empty arguments.
					string[] parts = equation.Split(new char[]
					{
						' '
					}, StringSplitOptions.RemoveEmptyEntries);
					// An equation with only an operator token adds nothing to values, so it takes
					// up no result position.
					if (parts.Length > 1)
					{
						double result = 0.0;
						// Any exception from an argument lookup or the math gives 0, and that 0 is
						// still appended. An unknown operator or a wrong argument count also
						// leaves result at 0.
						try
						{
							double Arg(int index) => this.nbt(parts[index], values, adjustments, coordSize, hasStroke, hasFill);

							// Only the first four characters of the operator token are compared,
							// so longer operator names match on their prefix.
							string op = parts[0].Substring(0, Math.Min(4, parts[0].Length));
							if (op == t.afc(946239387))
							{
								result = Arg(1);
							}
							else if (op == t.afc(946200744))
							{
								if (parts.Length == 4)
								{
									// Midpoint values round away from zero: 2 + 0.5 - 0 = 2.5
									// gives 3.
									result = Math.Round(Arg(1) + Arg(2) - Arg(3), MidpointRounding.AwayFromZero);
								}
							}
							else if (op == t.afc(945967999))
							{
								if (parts.Length == 4)
								{
									// Math.Round with 0 digits rounds midpoints to even, unlike
									// the branch above: 5 * 1 / 2 = 2.5 gives 2. A zero divisor
									// gives infinity or NaN, not an exception.
									result = Math.Round(Arg(1) * Arg(2) / Arg(3), 0);
								}
							}
							else if (op == t.afc(946240926))
							{
								if (parts.Length == 3)
								{
									// Floor of the average: (3 + 4) / 2 = 3.5 gives 3, and (-3 +
									// -4) / 2 = -3.5 gives -4.
									result = Math.Floor((Arg(1) + Arg(2)) / 2.0);
								}
							}
							else if (op == t.afc(946201249))
							{
								result = Math.Abs(Arg(1));
							}
							else if (op == t.afc(946308682))
							{
								if (parts.Length == 3)
								{
									result = Math.Min(Arg(1), Arg(2));
								}
							}
							else if (op == t.afc(946308688))
							{
								if (parts.Length == 3)
								{
									result = Math.Max(Arg(1), Arg(2));
								}
							}
							else if (op == t.afc(946203629))
							{
								if (parts.Length == 4)
								{
									// Only a strictly positive first argument picks the second
									// one; 0 picks the third.
									result = ((Arg(1) > 0.0) ? Arg(2) : Arg(3));
								}
							}
							else if (op == t.afc(946201014))
							{
								if (parts.Length == 4)
								{
									// Length of a 3D vector, floored: arguments 3, 4, 0 give 5.
									result = Math.Floor(Math.Sqrt(Math.Pow(Arg(1), 2.0) + Math.Pow(Arg(2), 2.0) + Math.Pow(Arg(3), 2.0)));
								}
							}
							else if (op == t.afc(946202596))
							{
								if (parts.Length == 3)
								{
									result = Math.Atan2(Arg(2), Arg(1));
									// Turns radians into degrees (180/π) and then into units of
									// 1/65536 degree. Atan2(1, 0) = π/2 gives 90 * 65536 =
									// 5898240.
									result = Math.Floor(result * 57.29577951308232 * 65536.0);
								}
							}
							else if (op == t.afc(946200725))
							{
								if (parts.Length == 3)
								{
									double angle = Arg(2);
									// Angles arrive in 1/65536-degree units and are turned into
									// radians (π/180). The value 5898240 is 90 degrees, so the
									// sine is 1.
									angle = angle / 65536.0 * 0.017453292519943295;
									result = Math.Floor(Arg(1) * Math.Sin(angle));
								}
							}
							else if (op == t.afc(946201433))
							{
								if (parts.Length == 3)
								{
									double angle = Arg(2);
									angle = angle / 65536.0 * 0.017453292519943295;
									result = Math.Floor(Arg(1) * Math.Cos(angle));
								}
							}
							else if (op == t.afc(945967876))
							{
								if (parts.Length == 4)
								{
									// Scales the first argument by the cosine of the direction of
									// (x, y). The angle comes from Atan2, not from a stored angle,
									// so x = 0, y = 1 gives cos(π/2) and a floored result near 0.
									double y = Arg(3);
									double x = Arg(2);
									double radius = Arg(1);
									result = Math.Atan2(y, x);
									result = Math.Floor(radius * Math.Cos(result));
								}
							}
							else if (op == t.afc(945967889))
							{
								if (parts.Length == 4)
								{
									result = Math.Atan2(Arg(3), Arg(2));
									result = Math.Floor(Arg(1) * Math.Sin(result));
								}
							}
							else if (op == t.afc(946201550))
							{
								// The square root of a negative argument is NaN, and the cast to
								// int at the append does not throw.
								result = Math.Floor(Math.Sqrt(Arg(1)));
							}
							else if (op == t.afc(945967902))
							{
								if (parts.Length == 4)
								{
									// The second and third arguments are added as multiples of
									// 65536, the per-degree factor used by the angle branches.
									// Arguments 0, 90, 45 give 45 * 65536 = 2949120.
									double degree = 65536.0;
									result = Arg(1) + Arg(2) * degree - Arg(3) * degree;
								}
							}
							else if (op == t.afc(945967915))
							{
								if (parts.Length == 4)
								{
									double x = Arg(1);
									double width = Arg(2);
									// Gives the y value on an ellipse for a given x. When |x| is
									// greater than width, the root is NaN.
									result = Math.Floor(Arg(3) * Math.Sqrt(1.0 - Math.Pow(x / width, 2.0)));
								}
							}
							else if (op == t.afc(946202577))
							{
								if (parts.Length == 3)
								{
									double angle = Arg(2);
									angle = angle / 65536.0 * 0.017453292519943295;
									result = Math.Floor(Arg(1) * Math.Tan(angle));
								}
							}
						}
						catch
						{
							result = 0.0;
						}
						// The cast truncates toward zero.
						values.Add((int)result);
					}
				}
			}
			return values.ToArray();
		}
		/// <summary>
		/// Parses a comma-separated attribute into nullable integers and keeps each position.
		/// "5,,7" gives [5, null, 7]. A missing or blank attribute gives an empty array.
		/// </summary>
		private int?[] ParseAdjustments(XElement element)
		{
			string attr = DocXProperty.GetAttr<string>(element, t.afc(945967920));
			if (string.IsNullOrWhiteSpace(attr))
			{
				return new int?[0];
			}
			string[] items = attr.Split(new char[]
			{
				','
			});
			int?[] adjustments = new int?[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				string s = items[i];
				int value;
				if (string.IsNullOrWhiteSpace(s) || !int.TryParse(s, out value))
				{
					adjustments[i] = null;
				}
				else
				{
					adjustments[i] = new int?(value);
				}
			}
			return adjustments;
		}
		/// <summary>
		/// Builds a CustomGeometry on the shape and returns true when it finds a source. It checks,
		/// in order, the path attribute, then the attribute of a path child element, then, unless
		/// ignorePoints is set, a points list. If none is usable it returns false and
		/// shape.Geometry is left unchanged.
		/// </summary>
		private bool ReadCustomGeometry(Shape shape, XElement element, int[] adjustments, bool ignorePoints)
		{
			// Without caller-supplied adjust values, the element's own values are used, and blank
			// or non-integer entries become 0.
			if (adjustments == null || adjustments.Length == 0)
			{
				int?[] parsed = this.ParseAdjustments(element);
				adjustments = new int[parsed.Length];
				for (int i = 0; i < parsed.Length; i++)
				{
					adjustments[i] = parsed[i].GetValueOrDefault(0);
				}
			}
			Point origin = new Point(0.0, 0.0);
			string originAttr = DocXProperty.GetAttr<string>(element, t.afc(945967934));
			if (!string.IsNullOrWhiteSpace(originAttr))
			{
				string[] originParts = originAttr.Split(new char[]
				{
					','
				});
				// The origin is used only when the attribute has exactly two comma parts; a part
				// that fails to parse counts as 0.
				if (originParts.Length == 2)
				{
					int x;
					if (!int.TryParse(originParts[0], out x))
					{
						x = 0;
					}
					int y;
					if (!int.TryParse(originParts[1], out y))
					{
						y = 0;
					}
					origin = new Point((double)x, (double)y);
				}
			}
			// The coordinate size defaults to 1000 by 1000. An attribute that fails to parse, such
			// as "abc,200", gives a width of 0 rather than the default.
			Size size = new Size(1000.0, 1000.0);
			string sizeAttr = DocXProperty.GetAttr<string>(element, t.afc(945968076));
			if (!string.IsNullOrWhiteSpace(sizeAttr))
			{
				string[] sizeParts = sizeAttr.Split(new char[]
				{
					','
				});
				if (sizeParts.Length == 2)
				{
					int width;
					if (!int.TryParse(sizeParts[0], out width))
					{
						width = 0;
					}
					int height;
					if (!int.TryParse(sizeParts[1], out height))
					{
						height = 0;
					}
					size = new Size((double)width, (double)height);
				}
			}
			// The stroke and fill flags come from the shape's current state. Reading the outline
			// or fill after this call does not change the formula results.
			int[] formulaValues = this.EvaluateFormulas(element, adjustments, size, !shape.Outline.Fill.IsEmpty, !shape.Fill.IsEmpty);
			string path = DocXProperty.GetAttr<string>(element, t.afc(946241627));
			if (!string.IsNullOrWhiteSpace(path))
			{
				CustomGeometry customGeometry = new CustomGeometry(shape);
				shape.Geometry = customGeometry;
				// The path attribute wins over a path child element even when both are present.
				new DocXReader.pi(path, customGeometry, formulaValues, origin, size).tkc();
				return true;
			}
			XElement pathElement = element.Element_withoutNS(XName.Get(t.afc(946241627), xmlns.v.NamespaceName));
			if (pathElement != null)
			{
				string pathValue = DocXProperty.GetAttr<string>(pathElement, t.afc(946294666));
				if (!string.IsNullOrWhiteSpace(pathValue))
				{
					CustomGeometry customGeometry2 = new CustomGeometry(shape);
					shape.Geometry = customGeometry2;
					new DocXReader.pi(pathValue, customGeometry2, formulaValues, origin, size).tkc();
					return true;
				}
			}
			if (!ignorePoints)
			{
				string pointsAttr = DocXProperty.GetAttr<string>(element, t.afc(945975741));
				if (!string.IsNullOrWhiteSpace(pointsAttr))
				{
					// Coordinates may be separated by spaces or commas and are read in pairs. "0,0
					// 10,5" gives the points (0,0) and (10,5); a trailing unpaired value is
					// ignored.
					string[] coordinates = pointsAttr.Split(new char[]
					{
						' ',
						','
					});
					if (coordinates.Length > 1)
					{
						List<Point> list = new List<Point>();
						for (int j = 0; j + 1 < coordinates.Length; j += 2)
						{
							double x = DocXProperty.ST_UniversalMeasure_R(coordinates[j]);
							double y = DocXProperty.ST_UniversalMeasure_R(coordinates[j + 1]);
							list.Add(new Point(x, y));
						}
						CustomGeometry customGeometry3 = new CustomGeometry(shape);
						shape.Geometry = customGeometry3;
						customGeometry3.AddPath(size, list.ToArray());
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Parses a color value that may carry trailing words after a space. A three-digit form is
		/// expanded per digit, a longer hex form is taken as RGB, and anything else is looked up by
		/// name in ColorMap.
		/// </summary>
		private Color ParseColor(string value)
		{
			value = value.Trim(new char[]
			{
				' '
			});
			// Keeps only the first word, so "abc def" is read as "abc".
			int space = value.IndexOf(' ');
			if (space > 0)
			{
				value = value.Substring(0, space);
			}
			if (value.StartsWith(t.afc(946281227)))
			{
				value = value.TrimStart(new char[]
				{
					'#'
				});
				if (value.Length == 3)
				{
					int red;
					if (int.TryParse(value[0].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out red))
					{
						int green;
						if (int.TryParse(value[1].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out green))
						{
							int blue;
							if (int.TryParse(value[2].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out blue))
							{
								// Each hex digit is multiplied by 17 to double it: digit f (15)
								// gives 255 and digit 8 gives 136. Adding -16777216 (0xFF000000)
								// makes the color fully opaque.
								return new Color(-16777216 + (red * 17 << 16) + (green * 17 << 8) + blue * 17);
							}
						}
						// A three-digit value with any non-hex digit gives Color.Empty and is not
						// looked up in ColorMap.
						return Color.Empty;
					}
					return Color.Empty;
				}
				else
				{
					int rgb;
					// A hex value is added to the opaque alpha. A value longer than six digits
					// would spill into the alpha byte. A value that does not parse falls through
					// to the ColorMap lookup.
					if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
					{
						return new Color(-16777216 + rgb);
					}
				}
			}
			return ColorMap.GetColor(value);
		}
		/// <summary>
		/// Loads the picture named by the element's relationship id. Package parts are read from
		/// their stream; absolute file targets are loaded from disk, and a load failure there is
		/// ignored. Null is returned when nothing loads, the format is unknown, or the image
		/// reports itself as invalid.
		/// </summary>
		private ImageData ReadImageData(XElement element)
		{
			ImageData result = null;
			string relationshipId = DocXProperty.GetAttr<string>(element, xmlns.r, t.afc(946309772));
			if (!string.IsNullOrEmpty(relationshipId) && this.nam.RelationshipExists(relationshipId))
			{
				PackageRelationship relationship = this.nam.GetRelationship(relationshipId);
				if (relationship.TargetMode == TargetMode.Internal)
				{
					using (Stream stream = this.nbt(relationship.TargetUri).GetStream())
					{
						result = Drawing.ImageData.Load(stream, Drawing.ImageData.Ext2PictureFormat(relationship.TargetUri.OriginalString));
					}
				}
				else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
				{
					try
					{
						// The second argument is the negation of the EmbedExternalImages setting.
						result = Drawing.ImageData.Load(relationship.TargetUri.LocalPath, !this.nai.EmbedExternalImages);
					}
					catch
					{
					}
				}
				// The relationship id is recorded whether or not the image loaded.
				if (this.nai.PreserveUnsupportedFeatures)
				{
					this.nap.Add(relationshipId);
				}
			}
			if (result == null || result.Format == Drawing.PictureFormat.Unknown)
			{
				return null;
			}
			// Crop values are read as percentages from four attributes; a missing attribute
			// becomes 0.
			ST_Percentage? percentage = DocXProperty.GetAttr<ST_Percentage?>(element, t.afc(945968092));
			double? cropLeft = new double?((double)percentage.GetValueOrDefault());
			percentage = DocXProperty.GetAttr<ST_Percentage?>(element, t.afc(945968109));
			double? cropTop = new double?((double)percentage.GetValueOrDefault());
			percentage = DocXProperty.GetAttr<ST_Percentage?>(element, t.afc(945968127));
			double? cropRight = new double?((double)percentage.GetValueOrDefault());
			percentage = DocXProperty.GetAttr<ST_Percentage?>(element, t.afc(945968015));
			double? cropBottom = new double?((double)percentage.GetValueOrDefault());
			if (cropLeft != null || cropTop != null || cropRight != null || cropBottom != null)
			{
				// Wmf and Emf pictures are never cropped. For other formats any crop error is
				// swallowed and the image is kept uncropped.
				if (result.Format != Drawing.PictureFormat.Wmf && result.Format != Drawing.PictureFormat.Emf)
				{
					try
					{
						Size physicalSize = result.GetPhysicalSize();
						Padding padding = new Padding(new double?(cropLeft.Value / 100.0 * physicalSize.Width), new double?(cropTop.Value / 100.0 * physicalSize.Height), new double?(cropRight.Value / 100.0 * physicalSize.Width), new double?(cropBottom.Value / 100.0 * physicalSize.Height));
						result.Crop(new Padding(new double?(cropLeft.GetValueOrDefault(0.0)), new double?(cropTop.GetValueOrDefault(0.0)), new double?(cropRight.GetValueOrDefault(0.0)), new double?(cropBottom.GetValueOrDefault(0.0))));
					}
					catch
					{
					}
				}
			}
			// An IsValidImage of null counts as acceptable; only an explicit false rejects the
			// image.
			if (result.IsValidImage != null && !result.IsValidImage.Value)
			{
				return null;
			}
			return result;
		}
		/// <summary>
		/// Fills a brush from a fill or stroke element. One of two type values selects a picture
		/// fill; otherwise the color and opacity attributes are applied. If the picture fails to
		/// load, the brush keeps its previous content.
		/// </summary>
		private void ReadFill(XElement element, Brush brush)
		{
			if (DocXProperty.GetAttr<string>(element, t.afc(946319779)) == t.afc(945968030) || DocXProperty.GetAttr<string>(element, t.afc(946319779)) == t.afc(945968042))
			{
				ImageData imageData = this.ReadImageData(element);
				if (imageData != null)
				{
					brush.SetPicture(imageData);
					return;
				}
			}
			else
			{
				string colorAttr = DocXProperty.GetAttr<string>(element, t.afc(946321224));
				if (!string.IsNullOrWhiteSpace(colorAttr))
				{
					Color color = this.ParseColor(colorAttr);
					// An unparseable color leaves the brush as it was instead of clearing it.
					if (!color.IsEmpty)
					{
						brush.SetSolid(color);
					}
				}
				string opacityAttr = DocXProperty.GetAttr<string>(element, t.afc(945968052));
				if (!string.IsNullOrWhiteSpace(opacityAttr))
				{
					double opacity = 1.0;
					// Opacity is applied only when it parses, lies in 0 to 1, and the brush is
					// already a SolidColorBrush. It replaces the alpha: 0.5 gives a byte of 127,
					// because the cast truncates 127.5.
					if (double.TryParse(opacityAttr, NumberStyles.Any, CultureInfo.InvariantCulture, out opacity) && opacity >= 0.0 && opacity <= 1.0 && brush is SolidColorBrush)
					{
						Color baseColor = (brush as SolidColorBrush).Color;
						Color transparentColor = new Color((byte)(opacity * 255.0), baseColor.R, baseColor.G, baseColor.B);
						brush.SetSolid(transparentColor);
					}
				}
			}
		}
		/// <summary>
		/// Matching ignores case because of ToLower. Any unmatched value gives LineEndType.None.
		/// </summary>
		private LineEndType ParseLineEndType(string value)
		{
			string text = value.ToLower();
			if (text == t.afc(945967174))
			{
				return LineEndType.TriangleArrow;
			}
			if (text == t.afc(945967186))
			{
				return LineEndType.Arrow;
			}
			if (text == t.afc(945967199))
			{
				return LineEndType.StealthArrow;
			}
			if (text == t.afc(946272619))
			{
				return LineEndType.Diamond;
			}
			if (!(text == t.afc(946272629)))
			{
				return LineEndType.None;
			}
			return LineEndType.Oval;
		}
		/// <summary>
		/// Unmatched values default to Medium, so only two specific strings change the size.
		/// </summary>
		private LineEndLength ParseLineEndWidth(string value)
		{
			string text = value.ToLower();
			if (text == t.afc(945967209))
			{
				return LineEndLength.Small;
			}
			if (!(text == t.afc(945967220)))
			{
				return LineEndLength.Medium;
			}
			return LineEndLength.Large;
		}
		/// <summary>
		/// Uses its own pair of strings, separate from ParseLineEndWidth, and also defaults to
		/// Medium.
		/// </summary>
		private LineEndLength ParseLineEndLength(string value)
		{
			string text = value.ToLower();
			if (text == t.afc(945967105))
			{
				return LineEndLength.Small;
			}
			if (!(text == t.afc(945967117)))
			{
				return LineEndLength.Medium;
			}
			return LineEndLength.Large;
		}
		/// <summary>
		/// Applies a stroke element to a pen: first its fill through ReadFill, then width, cap,
		/// dash and both line ends. Each setting changes only when its attribute is present and not
		/// blank, so earlier values survive otherwise.
		/// </summary>
		private void ReadStroke(XElement element, Pen pen)
		{
			this.ReadFill(element, pen.Fill);
			string weight = DocXProperty.GetAttr<string>(element, t.afc(945967130));
			if (!string.IsNullOrWhiteSpace(weight))
			{
				pen.Width = DocXProperty.ST_UniversalMeasure_R(weight);
			}
			string capStyle = DocXProperty.GetAttr<string>(element, t.afc(945967141));
			if (!string.IsNullOrWhiteSpace(capStyle))
			{
				string text = capStyle.ToLower();
				if (text == t.afc(946271665))
				{
					pen.CapStyle = LineCapStyle.Round;
				}
				else if (text == t.afc(945977241))
				{
					pen.CapStyle = LineCapStyle.Square;
				}
				else
				{
					// Any cap value other than the two matched ones becomes Flat.
					pen.CapStyle = LineCapStyle.Flat;
				}
			}
			string dashStyle = DocXProperty.GetAttr<string>(element, t.afc(945967152));
			if (!string.IsNullOrWhiteSpace(dashStyle))
			{
				string text2 = dashStyle.ToLower();
				// Several spellings map to each dash style. Any unmatched value resets the pen to
				// Solid.
				if (text2 == t.afc(945967296) || text2 == t.afc(946270146))
				{
					pen.DashStyle = LineDashStyle.Dot;
				}
				else if (text2 == t.afc(945967313) || text2 == t.afc(946270005) || text2 == t.afc(945967329))
				{
					pen.DashStyle = LineDashStyle.Dash;
				}
				else if (text2 == t.afc(945967346) || text2 == t.afc(945967239) || text2 == t.afc(945967249))
				{
					pen.DashStyle = LineDashStyle.DashDot;
				}
				else if (text2 == t.afc(945967271) || text2 == t.afc(945967289))
				{
					pen.DashStyle = LineDashStyle.DashDotDot;
				}
				else
				{
					pen.DashStyle = LineDashStyle.Solid;
				}
			}
			string headEnd = DocXProperty.GetAttr<string>(element, t.afc(945967436));
			if (!string.IsNullOrWhiteSpace(headEnd))
			{
				pen.HeadEnd = this.ParseLineEndType(headEnd);
			}
			string headEndLength = DocXProperty.GetAttr<string>(element, t.afc(945967459));
			if (!string.IsNullOrWhiteSpace(headEndLength))
			{
				pen.HeadEndLength = this.ParseLineEndLength(headEndLength);
			}
			string headEndWidth = DocXProperty.GetAttr<string>(element, t.afc(945967476));
			if (!string.IsNullOrWhiteSpace(headEndWidth))
			{
				pen.HeadEndWidth = this.ParseLineEndWidth(headEndWidth);
			}
			string tailEnd = DocXProperty.GetAttr<string>(element, t.afc(945967374));
			if (!string.IsNullOrWhiteSpace(tailEnd))
			{
				pen.TailEnd = this.ParseLineEndType(tailEnd);
			}
			string tailEndLength = DocXProperty.GetAttr<string>(element, t.afc(945967391));
			if (!string.IsNullOrWhiteSpace(tailEndLength))
			{
				pen.TailEndLength = this.ParseLineEndLength(tailEndLength);
			}
			string tailEndWidth = DocXProperty.GetAttr<string>(element, t.afc(945967410));
			if (!string.IsNullOrWhiteSpace(tailEndWidth))
			{
				pen.TailEndWidth = this.ParseLineEndWidth(tailEndWidth);
			}
		}
		/// <summary>
		/// A filled attribute starting with the checked prefix clears the fill and returns early,
		/// so neither the color attribute nor a fill child is read.
		/// </summary>
		private void ReadShapeFill(Shape shape, XElement element)
		{
			string filled = DocXProperty.GetAttr<string>(element, t.afc(946246240));
			if (!string.IsNullOrWhiteSpace(filled) && filled.StartsWith(t.afc(946243139)))
			{
				shape.Fill.SetEmpty();
				return;
			}
			string fillColor = DocXProperty.GetAttr<string>(element, t.afc(946243054));
			if (!string.IsNullOrWhiteSpace(fillColor))
			{
				// The parsed color is passed even when it is Color.Empty, unlike ReadFill, which
				// skips empty colors.
				shape.Fill.SetSolid(this.ParseColor(fillColor));
			}
			XElement fillElement = element.Element_withoutNS(XName.Get(t.afc(946242480), xmlns.v.NamespaceName));
			if (fillElement != null)
			{
				// The fill child is read after the color attribute, so its settings override it.
				this.ReadFill(fillElement, shape.Fill);
			}
		}
		/// <summary>
		/// Mirrors ReadShapeFill for the outline: a stroked attribute with the checked prefix
		/// clears the outline fill and stops. Otherwise color, weight and then a stroke child are
		/// applied, and the child's values take precedence.
		/// </summary>
		private void ReadShapeOutline(Shape shape, XElement element)
		{
			string stroked = DocXProperty.GetAttr<string>(element, t.afc(946246230));
			if (!string.IsNullOrWhiteSpace(stroked) && stroked.StartsWith(t.afc(946243139)))
			{
				shape.Outline.Fill.SetEmpty();
				return;
			}
			string strokeColor = DocXProperty.GetAttr<string>(element, t.afc(946245006));
			if (!string.IsNullOrWhiteSpace(strokeColor))
			{
				shape.Outline.Fill.SetSolid(this.ParseColor(strokeColor));
			}
			string strokeWeight = DocXProperty.GetAttr<string>(element, t.afc(945967558));
			if (!string.IsNullOrWhiteSpace(strokeWeight))
			{
				shape.Outline.Width = DocXProperty.ST_UniversalMeasure_R(strokeWeight);
			}
			XElement strokeElement = element.Element_withoutNS(XName.Get(t.afc(946242493), xmlns.v.NamespaceName));
			if (strokeElement != null)
			{
				this.ReadStroke(strokeElement, shape.Outline);
			}
		}
	}
}
