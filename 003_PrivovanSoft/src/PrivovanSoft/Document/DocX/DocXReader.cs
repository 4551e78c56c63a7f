/*
 * Converts DrawingML shape XML into the document's drawing model, including shapes, pictures,
 * groups, their fills, outlines, transforms, text-box settings and wrap polygons. ParseDMLGraphics
 * is the entry point: it creates a shape, picture or group with an empty GroupLayout and passes
 * the node to a parser for that kind of element. Groups call back into ParseDMLGraphics for each
 * child and shift the child by the group's child offset. A style element is applied before the
 * element's own spPr, so explicit properties override theme references. Lengths given in EMU are
 * converted to points.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using TableCell = PrivovanSoft.Document.Tables.TableCell;
using TableRow = PrivovanSoft.Document.Tables.TableRow;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Supplies EmbedExternalImages and PreserveUnsupportedFeatures to the image loading in
		/// ParseDMLBlip.
		/// </summary>
		private DocxLoadOptions _options;
		private DocumentCore _document;
		private Package _package;
		// The folder of the file being read; null when the stream is not a file.
		private string _folder;
		private PackagePart _mainPart;
		/// <summary>
		/// Image relationship ids are looked up on this part, so it must be the part the XML being
		/// parsed came from; when it is null no image is loaded.
		/// </summary>
		private PackagePart _currentPart;
		private bool _hasPreservedInlines;
		private NumberFormatInfo _nfi;

		/// <summary>
		/// Receives the relationship id of each resolved image when PreserveUnsupportedFeatures is
		/// on.
		/// </summary>
		private List<string> _removedRelationships;

		private Dictionary<string, string> _bookmarks;
		private string _lastBookmarkName;
		private Dictionary<string, HeaderFooter> _headersFooters;
		private Dictionary<string, Style> _styles;
		private Dictionary<string, ListStyle> _abstractNumbering;
		private Dictionary<string, ListFormat> _numbering;

		private Dictionary<string, Note> _footnotes;
		private Dictionary<string, Note> _endnotes;

		private string _themeFontMajorLatin;
		private string _themeFontMajorBiDi;
		private string _themeFontMajorEastAsia;
		private string _themeFontMinorLatin;
		private string _themeFontMinorBiDi;
		private string _themeFontMinorEastAsia;

		private CultureInfo _themeFontLangLatin;
		private CultureInfo _themeFontLangBiDi;
		private CultureInfo _themeFontLangEastAsia;

		private Dictionary<CultureInfo, string> _themeFontsMajor;
		private Dictionary<CultureInfo, string> _themeFontsMinor;

		private Dictionary<ST_ThemeColor, Color> _themeColorMappings;

		/// <summary>
		/// These theme style lists are indexed by the lnRef and fillRef references in
		/// ParseDMLShapeStyle, so they must be loaded before any shape style is parsed.
		/// </summary>
		private List<PrivovanSoft.Document.Drawing.Brush> _themeFillStyleList;
		private List<PrivovanSoft.Document.Drawing.Brush> _themeBackgroundFillStyleList;
		private List<PrivovanSoft.Document.Drawing.Pen> _themeLineStyleList;

		private Stack<BlockCollection> _bcStack;

		#region DMLWrappingShape

		/// <summary>
		/// Returns false and leaves a default point when either attribute is missing or is not an
		/// integer; otherwise each coordinate is divided by 2268.0, so x="4536" gives X = 2.0.
		/// </summary>
		private bool DMLWrapCoordToPoint(XElement e, out Drawing.Point point)
		{
			point = new Drawing.Point();
			var sX = DocXProperty.GetAttr<string>(e, "x");
			var sY = DocXProperty.GetAttr<string>(e, "y");
			if (string.IsNullOrEmpty(sX) || string.IsNullOrEmpty(sY))
				return false;

			int x = 0, y = 0;
			if (!int.TryParse(sX, out x) || !int.TryParse(sY, out y))
				return false;

			point = new Drawing.Point(x / 2268.0, y / 2268.0);
			return true;
		}

		/// <summary>
		/// Builds a closed polygon from start and lineTo children; children with unreadable
		/// coordinates are skipped, and other element names are ignored.
		/// </summary>
		private Drawing.Point[] ParseDMLWrappingPolygon(XElement node)
		{
			var points = new List<Drawing.Point>();

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "start":
						Drawing.Point startP;
						if (DMLWrapCoordToPoint(e, out startP))
						{
							// A later start discards every point gathered so far, so only the last
							// subpath is kept.
							points.Clear();
							points.Add(startP);
						}
						break;

					case "lineTo":
						Drawing.Point toP;
						if (DMLWrapCoordToPoint(e, out toP))
						{
							points.Add(toP);
						}
						break;
				}
			}

			// Fewer than three points cannot enclose an area; the caller gets null rather than a
			// degenerate polygon.
			if (points.Count < 3)
				return null;

			// Closes the ring by repeating the first point, so start plus two lineTo gives four
			// points.
			if (points[0] != points[points.Count - 1])
				points.Add(new Drawing.Point(points[0].X, points[0].Y));

			return points.ToArray();
		}

		#endregion

		#region DML picture part

		/// <summary>
		/// Reads a blipFill-like element: the blip child chooses the image, tile or stretch sets
		/// the fill mode, and srcRect gives a crop in percentages. Returns null when no image could
		/// be loaded or its format is unknown.
		/// </summary>
		private ImageData ParseDMLBlip(XElement node)
		{
			ImageData imageData = null;
			PictureFillMode fillMode = PictureFillMode.Stretch;
			Padding? tileCrop = null;

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "blip":
						// The embed id is preferred, and link is the fallback; a blip with neither
						// is skipped without changing the result.
						string rembed = DocXProperty.GetAttr<string>(e, xmlns.r, "embed");
						if (string.IsNullOrEmpty(rembed))
						{
							rembed = DocXProperty.GetAttr<string>(e, xmlns.r, "link");
							if (string.IsNullOrEmpty(rembed))
								continue;
						}

						// An id missing from the current part's relationships leaves imageData
						// null.
						if (_currentPart != null && _currentPart.RelationshipExists(rembed))
						{
							var rel = _currentPart.GetRelationship(rembed);
							if (rel.TargetMode == TargetMode.Internal)
							{
								// embedded image in package
								using (var stream = GetPackagePart(rel.TargetUri).GetStream())
									imageData = ImageData.Load(stream, ImageData.Ext2PictureFormat(rel.TargetUri.OriginalString));
							}
							else if (rel.TargetUri.IsAbsoluteUri && rel.TargetUri.IsFile)
							{
								// external file
								try
								{
									// Loading a linked file can fail (missing file, bad data); the
									// exception is swallowed and the image stays null. The second
									// argument is the negation of EmbedExternalImages.
									imageData = ImageData.Load(rel.TargetUri.LocalPath, !_options.EmbedExternalImages);
								}
								catch { }
							}

							// The id is recorded only when the relationship exists, whether or not
							// the image loaded.
							if (_options.PreserveUnsupportedFeatures)
							{
								_removedRelationships.Add(rembed);
							}
						}
						break;

					case "tile":
						fillMode = PictureFillMode.Tile;
						break;

					case "stretch":
						fillMode = PictureFillMode.Stretch;
						break;

					case "srcRect":
						tileCrop = new Padding(
							DocXProperty.GetAttr<ST_Percentage?>(e, "l") ?? 0,
							DocXProperty.GetAttr<ST_Percentage?>(e, "t") ?? 0,
							DocXProperty.GetAttr<ST_Percentage?>(e, "r") ?? 0,
							DocXProperty.GetAttr<ST_Percentage?>(e, "b") ?? 0
							);
						break;
				}
			}

			if (imageData != null)
			{
				// An image of unknown format is dropped entirely; callers treat null as no
				// picture.
				if (imageData.Format == PictureFormat.Unknown)
					return null;
				else
					imageData.FillMode = fillMode;
			}

			// Cropping is skipped for Wmf and Emf images and when there is no srcRect. Each
			// percentage is scaled against the physical size: l = 25 on a 200-wide image crops 50
			// from the left. Errors from sizing or cropping are swallowed and the image is
			// returned uncropped.
			if (tileCrop != null && imageData != null && imageData.Format != PictureFormat.Wmf && imageData.Format != PictureFormat.Emf)
			{
				try
				{
					var size = imageData.GetPhysicalSize();
					var crop = new Padding(
						tileCrop.Value.Left / 100.0 * size.Width,
						tileCrop.Value.Top / 100.0 * size.Height,
						tileCrop.Value.Right / 100.0 * size.Width,
						tileCrop.Value.Bottom / 100.0 * size.Height
						);
					imageData.Crop(crop);
				}
				catch { }
			}

			return imageData;
		}

		/// <summary>
		/// Applies one fill element to the brush and returns what the brush setter returns. Unknown
		/// element names return the brush untouched, which lets callers hand every unmatched child
		/// to this method.
		/// </summary>
		private Drawing.Brush ParseDMLFillProperties(XElement node, Drawing.Brush brush)
		{
			switch (node.Name.LocalName)
			{
				case "noFill":
					return brush.SetEmpty();

				case "solidFill":
					// The first child is taken as the colour element; solidFill with no child
					// gives Color.Empty.
					var c = node.Elements().FirstOrDefault();
					if (c != null)
						return brush.SetSolid(ParseColor(c, xmlns.empty, false));
					else
						return brush.SetSolid(Color.Empty);

				case "blipFill":
					var img = ParseDMLBlip(node);
					if (img != null)
						return brush.SetPicture(img);
					else
						return brush.SetEmpty();

				// These fill kinds produce an empty brush rather than keeping whatever fill the
				// brush had.
				case "gradFill":
				case "pattFill":
				case "grpFill":
					// not supported yet
					return brush.SetEmpty();

				default:
					return brush;
			}
		}

		/// <summary>
		/// Fills in an outline from an ln element; attributes that are absent leave the pen's
		/// current values, including values cloned from a theme line style.
		/// </summary>
		private void ParseDMLPen(XElement node, Drawing.Pen pen)
		{
			// Line width
			var w = DocXProperty.GetAttr<int?>(node, "w");
			if (w != null)
				pen.Width = LengthUnitConverter.ToPoint(w.Value, LengthUnit.Emu);

			// Line end cap style
			var cap = DocXProperty.GetAttr<Drawing.LineCapStyle?>(node, "cap");
			if (cap != null)
				pen.CapStyle = cap.GetValueOrDefault();

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					// dash specifications
					case "prstDash":
						// A prstDash without a readable val falls back to Solid, and custDash is
						// also rendered as Solid.
						pen.DashStyle = DocXProperty.GetValAttr<Drawing.LineDashStyle?>(e) ?? Drawing.LineDashStyle.Solid;
						break;
					case "custDash":
						pen.DashStyle = Drawing.LineDashStyle.Solid;
						break;

					// join style
					case "round":
						pen.JoinStyle = Drawing.LineJoinStyle.Round;
						break;
					case "bevel":
						pen.JoinStyle = Drawing.LineJoinStyle.Bevel;
						break;
					case "miter":
						pen.JoinStyle = Drawing.LineJoinStyle.Miter;
						break;

					// head end settings
					case "headEnd":
						// Missing head or tail attributes default to no end marker of medium width
						// and length.
						pen.HeadEnd = DocXProperty.GetAttr<Drawing.LineEndType?>(e, "type") ?? Drawing.LineEndType.None;
						pen.HeadEndWidth = DocXProperty.GetAttr<Drawing.LineEndLength?>(e, "w") ?? Drawing.LineEndLength.Medium;
						pen.HeadEndLength = DocXProperty.GetAttr<Drawing.LineEndLength?>(e, "len") ?? Drawing.LineEndLength.Medium;
						break;

					// tail end settings
					case "tailEnd":
						pen.TailEnd = DocXProperty.GetAttr<Drawing.LineEndType?>(e, "type") ?? Drawing.LineEndType.None;
						pen.TailEndWidth = DocXProperty.GetAttr<Drawing.LineEndLength?>(e, "w") ?? Drawing.LineEndLength.Medium;
						pen.TailEndLength = DocXProperty.GetAttr<Drawing.LineEndLength?>(e, "len") ?? Drawing.LineEndLength.Medium;
						break;

					// line fill properties
					default:
						// Any other child, such as solidFill or noFill, is treated as the line's
						// fill.
						ParseDMLFillProperties(e, pen.Fill);
						break;
				}
			}
		}

		/// <summary>
		/// Reads an xfrm element into the shape's rotation, flip, position and size, and returns
		/// the child offset (0,0 unless the shape is a group with chOff).
		/// </summary>
		private Drawing.Point ParseDMLShapeTransform(XElement node, Drawing.ShapeBase sb)
		{
			// rotation
			sb.Rotation = DocXProperty.GetAttr<int>(node, "rot") / 60000.0;

			// flip
			int flipH = DocXProperty.GetAttr<bool>(node, "flipH") ? 1 : 0;
			// Horizontal and vertical flips are combined as bit values 1 and 2, so both flags give
			// 3 before the cast to FlipOrientation.
			int flipV = DocXProperty.GetAttr<bool>(node, "flipV") ? 2 : 0;
			sb.FlipOrientation = (FlipOrientation)(flipH + flipV);

			Drawing.Point chOff = new Drawing.Point(0, 0);

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "off":
						double x1 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "x"), LengthUnit.Emu);
						double y1 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "y"), LengthUnit.Emu);
						(sb.Layout as GroupLayout).Position = new Drawing.Point(x1, y1);
						break;

					case "ext":
						double x2 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "cx"), LengthUnit.Emu);
						double y2 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "cy"), LengthUnit.Emu);
						(sb.Layout as GroupLayout).Size = new Drawing.Size(x2, y2);
						break;

					case "chOff":
						if (sb is Drawing.ShapeGroup)
						{
							double x3 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "x"), LengthUnit.Emu);
							double y3 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "y"), LengthUnit.Emu);
							chOff = new Drawing.Point(x3, y3);
						}
						break;

					case "chExt":
						if (sb is Drawing.ShapeGroup)
						{
							var group = sb as Drawing.ShapeGroup;
							double x4 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "cx"), LengthUnit.Emu);
							double y4 = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(e, "cy"), LengthUnit.Emu);
							// ChildSize records the extent of the group's child coordinate space.
							group.ChildSize = new Drawing.Size(x4, y4);
						}
						break;
				}
			}

			return chOff;
		}

		/// <summary>
		/// Dispatches the children of spPr or grpSpPr; the returned child offset is (0,0) unless an
		/// xfrm on a group provides chOff.
		/// </summary>
		private Drawing.Point ParseDMLShapeProperties(XElement node, Drawing.ShapeBase sb)
		{
			Drawing.Point chOff = new Drawing.Point(0, 0);

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "xfrm":
						chOff = ParseDMLShapeTransform(e, sb);
						break;

					case "prstGeom":
						if (sb is Drawing.Shape)
						{
							// A prstGeom without a readable prst becomes a Line; the library's
							// default adjust values are loaded first, then any avLst in the
							// element overrides them.
							var figure = DocXProperty.GetAttr<Drawing.Figure?>(e, "prst") ?? Drawing.Figure.Line;
							(sb as Drawing.Shape).Geometry.SetPreset(figure);
							PresetGeometryLibrary.TryReadAdjustValues(figure, (sb as Drawing.Shape).Geometry);
							var avLst = e.Elements(XName.Get("avLst", xmlns.a.NamespaceName)).FirstOrDefault();
							if (avLst != null)
								DMLGeometryParser.ParseAdjustValues(avLst, (sb as Drawing.Shape).Geometry, true);
						}
						break;

					case "custGeom":
						if (sb is Drawing.Shape)
						{
							// The avLst adjust values are applied to the custom geometry before
							// parser.Parse reads the rest of the element.
							var parser = new DMLGeometryParser((sb as Drawing.Shape).Geometry.SetCustom());
							var avLst = e.Elements(XName.Get("avLst", xmlns.a.NamespaceName)).FirstOrDefault();
							if (avLst != null)
								DMLGeometryParser.ParseAdjustValues(avLst, (sb as Drawing.Shape).Geometry, true);
							parser.Parse(e);
						}
						break;

					case "ln":
						// line style and fill
						if (sb is Drawing.Shape)
							this.ParseDMLPen(e, (sb as Drawing.Shape).Outline);
						break;

					// Unmatched children are passed as fill elements; names that are not fills
					// leave sb.Fill unchanged.
					default:
						// fill properties
						ParseDMLFillProperties(e, sb.Fill);
						break;
				}
			}

			return chOff;
		}

		/// <summary>
		/// The pic:style element is applied before the other children, so that spPr settings read
		/// later can override the theme references.
		/// </summary>
		private void ParseDMLPicture(XElement node, Drawing.Picture pict)
		{
			var style = node.Elements(XName.Get("style", xmlns.pic.NamespaceName)).FirstOrDefault();
			if (style != null)
				ParseDMLShapeStyle(style, pict);

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					// shape properties
					case "blipFill":
						var blip = ParseDMLBlip(e);
						// A blipFill that yields no image keeps the picture's existing ImageData.
						if (blip != null)
							pict.ImageData = blip;
						break;

					case "spPr":
						ParseDMLShapeProperties(e, pict);
						break;

					case "bodyPr":
						ParseDMLShapeTextProperties(e, pict.Text);
						break;

					case "txbx":
						ParseShapeTextContent(e, pict.Text);
						break;
				}
			}
		}

		/// <summary>
		/// Reads bodyPr attributes, using a default for each one that is absent: top anchoring,
		/// overflow in both directions, horizontal text, wrapping on.
		/// </summary>
		private void ParseDMLShapeTextProperties(XElement node, Drawing.ShapeText shapeText)
		{
			// settings for the text box within a shape
			shapeText.Anchoring = DocXProperty.GetAttr<Drawing.TextAnchoringType?>(node, "anchor") ?? Drawing.TextAnchoringType.Top;
			shapeText.HorizontalOverflow = DocXProperty.GetAttr<Drawing.TextHorizontalOverflowType?>(node, "horzOverflow") ?? Drawing.TextHorizontalOverflowType.Overflow;
			shapeText.VerticalOverflow = DocXProperty.GetAttr<Drawing.TextVerticalOverflowType?>(node, "vertOverflow") ?? Drawing.TextVerticalOverflowType.Overflow;

			/* text direction and flow */
			var dir = DocXProperty.GetAttr<string>(node, "vert");
			// vert, eaVert and mongolianVert all map to top-to-bottom; any other or missing value
			// gives left-to-right.
			switch (dir)
			{
				case "vert":
				case "eaVert":
				case "mongolianVert":
					shapeText.TextDirection = TextDirection.TopToBottom;
					break;
				case "vert270":
					shapeText.TextDirection = TextDirection.BottomToTop;
					break;
				default:
					shapeText.TextDirection = TextDirection.LeftToRight;
					break;
			}

			/* wrapping */
			var wrap = DocXProperty.GetAttr<string>(node, "wrap");
			if (string.IsNullOrEmpty(wrap) || wrap == "square")
				shapeText.WrapText = true;
			else
				shapeText.WrapText = false;

			// Default insets are 91440 EMU left and right and 45720 EMU top and bottom, which is
			// 7.2 pt and 3.6 pt at 12700 EMU per point.
			double left = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int?>(node, "lIns") ?? 91440, LengthUnit.Emu);
			double top = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int?>(node, "tIns") ?? 45720, LengthUnit.Emu);
			double right = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int?>(node, "rIns") ?? 91440, LengthUnit.Emu);
			double bottom = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int?>(node, "bIns") ?? 45720, LengthUnit.Emu);
			shapeText.Margins = new Padding(left, top, right, bottom);

			// AutoFit changes only when spAutoFit or normAutofit is present; otherwise it keeps
			// its current value.
			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					/* auto fit settings */
					case "spAutoFit":
						shapeText.AutoFit = Drawing.ShapeAutoFit.FitShapeToText;
						break;

					case "normAutofit":
						shapeText.AutoFit = Drawing.ShapeAutoFit.FitTextToShape;
						break;
				}
			}

			/* rotation with text */
			shapeText.RotateWithShape = !(DocXProperty.GetAttr<bool>(node, "upright"));
		}

		/// <summary>
		/// Applies theme style references: lnRef selects a line style and fillRef a fill style,
		/// each cloned for this shape. A colour in the reference then replaces the colour of a
		/// solid brush.
		/// </summary>
		private void ParseDMLShapeStyle(XElement node, Drawing.Shape shape)
		{
			foreach (var e in node.Elements())
			{
				// style references, index starts at 1
				Drawing.Brush brush = null;

				switch (e.Name.LocalName)
				{
					case "lnRef":
						// lnRef indices are 1-based; idx 0 or past the end skips the reference and
						// its colour override.
						int lineIdx = DocXProperty.GetAttr<int>(e, "idx") - 1;
						if (lineIdx < 0 || lineIdx >= _themeLineStyleList.Count)
							continue;
						shape.Outline = _themeLineStyleList[lineIdx].Clone(); // style must be tied to shape
						brush = shape.Outline.Fill;
						break;

					case "fillRef":
						int fillIdx = DocXProperty.GetAttr<int>(e, "idx");
						// Indices above 1000 select background fills: idx 1002 becomes background
						// entry 1. Out-of-range values are skipped.
						if (fillIdx > 1000) // see graphics/background-fill in MS-DOCX
						{
							fillIdx -= 1001;
							if (fillIdx < 0 || fillIdx >= _themeBackgroundFillStyleList.Count)
								continue;
							shape.Fill = _themeBackgroundFillStyleList[fillIdx].Clone(shape); // style must be tied to shape
							brush = shape.Fill;
							break;
						}
						else if (fillIdx > 0 && fillIdx <= _themeFillStyleList.Count)
						{
							shape.Fill = _themeFillStyleList[fillIdx - 1].Clone(shape); // style must be tied to shape
							brush = shape.Fill;
						}
						break;
				}

				if (brush != null)
				{
					// apply color override
					var color = this.ParseColor(e.Elements().FirstOrDefault(), xmlns.empty, false);
					// The colour override only changes solid brushes; picture or empty brushes
					// keep their own content.
					if (brush is Drawing.SolidColorBrush)
						(brush as Drawing.SolidColorBrush).Color = color;
				}
			}
		}

		private void ParseDMLShape(XElement node, Drawing.Shape shape)
		{
			// The wps:style element is applied first, so spPr and ln children read afterwards
			// override the theme references.
			var style = node.Elements(XName.Get("style", xmlns.wps.NamespaceName)).FirstOrDefault();
			if (style != null)
				this.ParseDMLShapeStyle(style, shape);

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "spPr":
						ParseDMLShapeProperties(e, shape);
						break;

					case "bodyPr":
						ParseDMLShapeTextProperties(e, shape.Text);
						break;

					case "txbx":
						ParseShapeTextContent(e, shape.Text);
						break;
				}
			}
		}

		/// <summary>
		/// Parses a group's children in document order; offsets read from grpSpPr are applied only
		/// to children that come after it.
		/// </summary>
		private void ParseDMLShapeGroup(XElement node, Drawing.ShapeGroup group)
		{
			var chOffset = new Drawing.Point(0, 0);

			foreach (var e in node.Elements())
			{
				switch (e.Name.LocalName)
				{
					// Non-visual group properties are ignored.
					case "cNvGrpSpPr":
						break;

					case "cNvPr":
						break;

					case "grpSpPr":
						chOffset = this.ParseDMLShapeProperties(e, group);
						break;

					// other children: shapes, pictures and nested groups
					default:
						var sb = ParseDMLGraphics(e);
						if (sb != null)
						{
							var layout = (Drawing.GroupLayout)sb.Layout;
							// Child positions become relative to the group's child origin: chOff
							// (10,20) moves a child at (15,25) to (5,5). Every shape from
							// ParseDMLGraphics has a GroupLayout, so the cast holds for them.
							layout.Position = new Drawing.Point(layout.Position.X - chOffset.X, layout.Position.Y - chOffset.Y);
							group.ChildShapes.Add(sb);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Creates the model object for a group, shape or picture element and parses the element
		/// into it. Other elements return null, and a group skips them.
		/// </summary>
		private Drawing.ShapeBase ParseDMLGraphics(XElement node)
		{
			switch (node.Name.LocalName)
			{
				case "wgp":
				case "grpSp":
					var group = new Drawing.ShapeGroup(_document, new GroupLayout(new Drawing.Point(), new Drawing.Size()));
					ParseDMLShapeGroup(node, group);
					return group;

				case "wsp":
				case "sp":
					var shape = new Drawing.Shape(_document, new GroupLayout(new Drawing.Point(), new Drawing.Size()));
					// A new shape has no outline until a style lnRef or an ln element supplies
					// one.
					shape.Outline.Fill.SetEmpty();
					this.ParseDMLShape(node, shape);
					return shape;

				case "pic":
					var pic = new Drawing.Picture(_document, new GroupLayout(new Drawing.Point(), new Drawing.Size()));
					this.ParseDMLPicture(node, pic);
					return pic;

				default:
					// graphicFrame (chart, ...)
					// contentPart (content part by r:id)
					return null;
			}
		}

		#endregion
	}
}
