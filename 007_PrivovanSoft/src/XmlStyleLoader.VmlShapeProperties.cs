/*
 * Turns XML shape markup from a package part into drawable shapes, covering geometry, fill,
 * stroke, images, text boxes and canvas groups. ReadElement is the hub. It builds a shape with
 * default colours and applies any referenced template from elementCache before the element's own
 * attributes, so the element's values override the template's. It then reads child elements for
 * text boxes, wrap mode and text. TryReadShape picks the geometry and hands path text to
 * PathDataParser, which tokenises it and emits segments into an ElementGroup. LoadImage resolves
 * relationship ids against currentPart and crops the result, and ReadCanvas groups child nodes
 * under their own coordinate size and origin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SkiaSharp;

internal sealed partial class XmlStyleLoader : ParserBase
{
	/// <summary>
	/// Predicate matching a NamePair whose first value equals targetId, using ordinal,
	/// case-sensitive comparison; a null first value matches only a null targetId.
	/// </summary>
	private sealed class IdPredicate
	{
		public string targetId;

		internal bool MatchesId(NamePair item)
		{
			return string.Equals(item.GetFirst(), targetId);
		}
	}

	/// <summary>
	/// Predicate matching a NamePair whose second value equals targetName, using ordinal,
	/// case-sensitive comparison.
	/// </summary>
	private sealed class ItemFilter
	{
		public string targetName;

		internal bool MatchesName(NamePair item)
		{
			return string.Equals(item.GetSecond(), targetName);
		}
	}

	private sealed partial class PathDataParser
	{
		/// <summary>
		/// Group that receives every segment created while the path is built; SetPointFlags indexes
		/// into it.
		/// </summary>
		private ElementGroup pathSource;

		/// <summary>
		/// Coordinate origin of the shape's path space, stored for the path-building code.
		/// </summary>
		private Point2D origin;

		/// <summary>
		/// Extent of the path coordinate space; CreateSegment passes it to every new item so
		/// coordinates are read against the same box.
		/// </summary>
		private SizeD size;

		private int[] arguments;

		/// <summary>
		/// Tokens matched from the lowercased path text, so command letters only need lowercase
		/// comparison.
		/// </summary>
		private MatchCollection commands;

		/// <summary>
		/// Cursor into commands; ReadArguments moves it and leaves it on the last token it
		/// consumed.
		/// </summary>
		private int commandIndex;

		/// <summary>
		/// 4/3·(√2−1) ≈ 0.5523, the distance of cubic Bézier control points from the ends when
		/// approximating a quarter circle of radius 1.
		/// </summary>
		private static readonly double arcControlFactor = 1.3333333333333333 * (Math.Sqrt(2.0) - 1.0);

		public PathDataParser(string pathData, ElementGroup pathSource, int[] arguments, Point2D origin, SizeD size)
		{
			this.pathSource = pathSource;
			this.arguments = arguments;
			this.origin = origin;
			this.size = size;
			// The pattern is compiled because each parser instance runs it over a whole path
			// string.
			Regex regex = new Regex(EmbeddedStrings.GetString(-1351921263), RegexOptions.Compiled);
			// Lowercasing before matching makes upper- and lowercase command letters equivalent.
			commands = regex.Matches(pathData.ToLower());
		}

		private int[] ReadArguments()
		{
			List<int> list = new List<int>();
			bool isFirst = true;
			bool pendingComma = false;
			// Steps past the command token itself before reading its arguments.
			commandIndex++;
			while (commandIndex < commands.Count)
			{
				char c = commands[commandIndex].Value[0];
				if (c == ',')
				{
					// A comma at the very start, or right after another comma, marks an omitted
					// argument, so a zero holds its place.
					if (pendingComma || isFirst)
					{
						list.Add(0);
					}
					pendingComma = true;
				}
				else if (c == '@')
				{
					pendingComma = false;
					// Guide reference: unparseable text or an index not below arguments.Length
					// yields 0 rather than ending the run.
					if (int.TryParse(commands[commandIndex].Value.Substring(1), out var index) && index < arguments.Length)
					{
						list.Add(arguments[index]);
					}
					else
					{
						list.Add(0);
					}
				}
				else
				{
					// Any other leading character, such as the next command letter, ends the
					// argument run.
					if ((c < '0' || c > '9') && c != '+' && c != '-')
					{
						break;
					}
					pendingComma = false;
					// Values that fail to parse, for example because they overflow int, become 0
					// so the argument count stays aligned.
					if (int.TryParse(commands[commandIndex].Value, out var number))
					{
						list.Add(number);
					}
					else
					{
						list.Add(0);
					}
				}
				commandIndex++;
				isFirst = false;
			}
			// A trailing comma means one last argument was omitted, so it adds a zero.
			if (pendingComma)
			{
				list.Add(0);
			}
			// Steps back so the cursor rests on the last consumed token; the caller's next
			// increment then lands on the token that stopped the run.
			commandIndex--;
			return list.ToArray();
		}

		/// <summary>
		/// Starts a new item in the group sized to the path box and sets its first point, so every
		/// subpath begins at an explicit location.
		/// </summary>
		private IElementSink CreateSegment(Point2D point)
		{
			IElementSink result = pathSource.AddItem(size);
			result.SetStartPoint(point);
			return result;
		}

		/// <summary>
		/// Applies the control-point mode and enabled flag to every item from startIndex to the end
		/// of the group, which covers the items added since startIndex was recorded.
		/// </summary>
		private void SetPointFlags(int startIndex, bool smooth, bool disabled)
		{
			for (var i = startIndex; i < pathSource.Count(); i++)
			{
				pathSource[i].SetControlPointMode(smooth ? ControlPointMode.Smooth : ControlPointMode.Corner);
				pathSource[i].SetEnabled(!disabled);
			}
		}
	}

	/// <summary>
	/// Builds the shape's geometry and returns true once one source succeeds. It tries a path
	/// attribute first, then a nested path element, then, unless ignorePoints is set, a point list.
	/// It returns false when none yields data.
	/// </summary>
	private bool TryReadShape(DrawableShape shape, XElement element, int[] adjustments, bool ignorePoints)
	{
		// With no adjustments supplied, the element's own list is read instead, and missing
		// entries count as 0.
		if (adjustments == null || adjustments.Length == 0)
		{
			int?[] values = ParseNullableIntList(element);
			int[] array = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				array[i] = values[i].GetValueOrDefault();
			}
			adjustments = array;
		}
		string originText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351928980));
		Point2D origin = new Point2D(0.0, 0.0);
		// Origin is "x,y" in integers. Unparseable parts become 0, so "a,5" gives (0,5), and
		// anything not split into exactly two parts keeps (0,0).
		if (!string.IsNullOrWhiteSpace(originText))
		{
			string[] originParts = originText.Split(new char[1] { ',' }, StringSplitOptions.None);
			if (originParts.Length == 2)
			{
				if (!int.TryParse(originParts[0], out var originX))
				{
					originX = 0;
				}
				if (!int.TryParse(originParts[1], out var originY))
				{
					originY = 0;
				}
				origin = new Point2D(originX, originY);
			}
		}
		// The coordinate box defaults to 1000×1000 when the size attribute is absent or not a
		// two-part value; "400,x" gives 400×0.
		SizeD viewBox = new SizeD(1000.0, 1000.0);
		string sizeText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351928934));
		if (!string.IsNullOrWhiteSpace(sizeText))
		{
			string[] sizeParts = sizeText.Split(new char[1] { ',' }, StringSplitOptions.None);
			if (sizeParts.Length == 2)
			{
				if (!int.TryParse(sizeParts[0], out var width))
				{
					width = 0;
				}
				if (!int.TryParse(sizeParts[1], out var height))
				{
					height = 0;
				}
				viewBox = new SizeD(width, height);
			}
		}
		// Guide values are computed from the adjustments and box, with flags from whether the
		// stroke and the fill accept, so the path arguments can reference them by index.
		int[] guideValues = EvaluateGuideValues(element, adjustments, viewBox, !shape.Paint().Owner().Accepts(), !shape.GetTransform().Accepts());
		string pathText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351911164));
		if (!string.IsNullOrWhiteSpace(pathText))
		{
			// Each successful branch creates a fresh group bound to the shape and sets it as the
			// shape's style before BuildPath fills it.
			ElementGroup group = new ElementGroup(shape);
			shape.Style(group);
			PathDataParser parser = new PathDataParser(pathText, group, guideValues, origin, viewBox);
			parser.BuildPath();
			return true;
		}
		XElement pathElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351911164), XmlNamespaces.ImageNamespace.NamespaceName));
		if (pathElement != null)
		{
			string innerPathText = XmlAttributeConverter.ReadAttributeByName<string>(pathElement, EmbeddedStrings.GetString(-1352125590));
			if (!string.IsNullOrWhiteSpace(innerPathText))
			{
				ElementGroup innerGroup = new ElementGroup(shape);
				shape.Style(innerGroup);
				PathDataParser innerParser = new PathDataParser(innerPathText, innerGroup, guideValues, origin, viewBox);
				innerParser.BuildPath();
				return true;
			}
		}
		if (!ignorePoints)
		{
			string pointsText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351919914));
			if (!string.IsNullOrWhiteSpace(pointsText))
			{
				// Point list splits on spaces and commas and is taken in x,y pairs; an odd
				// trailing value is dropped, and fewer than two tokens build nothing.
				string[] coordinates = pointsText.Split(new char[2] { ' ', ',' });
				if (coordinates.Length > 1)
				{
					List<Point2D> list = new List<Point2D>();
					for (int j = 0; j + 1 < coordinates.Length; j += 2)
					{
						double x = XmlAttributeConverter.ParseDoubleWithUnit(coordinates[j]);
						double y = XmlAttributeConverter.ParseDoubleWithUnit(coordinates[j + 1]);
						list.Add(new Point2D(x, y));
					}
					ElementGroup pointGroup = new ElementGroup(shape);
					shape.Style(pointGroup);
					pointGroup.AddItem(viewBox, list.ToArray());
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Parses a colour: only the first space-separated word counts. A prefixed hex form yields an
	/// opaque colour, and anything else is looked up by name through ColorNames.
	/// </summary>
	private Color ParseColor(string value)
	{
		value = value.Trim(' ');
		int spaceIndex = value.IndexOf(' ');
		if (spaceIndex > 0)
		{
			value = value.Substring(0, spaceIndex);
		}
		if (value.StartsWith(EmbeddedStrings.GetString(-1352013653)))
		{
			value = value.TrimStart('#');
			// Short form: each hex digit is multiplied by 17 to spread 0–F over 0–255. For "f80"
			// that gives red 255, green 136, blue 0, or 0xFFFF8800 with the alpha bits added.
			if (value.Length == 3)
			{
				char c = value[0];
				if (int.TryParse(c.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var red))
				{
					c = value[1];
					if (int.TryParse(c.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var green))
					{
						c = value[2];
						if (int.TryParse(c.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var blue))
						{
							// -16777216 is 0xFF000000, the fully opaque alpha byte added above the
							// RGB bits.
							return new Color(-16777216 + ((red * 17) << 16) + ((green * 17) << 8) + (blue * 17));
						}
					}
				}
				// A three-character value with any non-hex digit gives Color.Empty instead of
				// falling through to the name lookup.
				return Color.Empty;
			}
			// Other lengths are parsed as one hex number and made opaque, so "ff0000" becomes
			// 0xFFFF0000. If parsing fails, the value goes to the name lookup.
			if (int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
			{
				return new Color(-16777216 + rgb);
			}
		}
		return ColorNames.GetColor(value);
	}

	/// <summary>
	/// Loads the image named by a relationship id on currentPart and crops it. It returns null when
	/// the id is missing or unknown, loading fails, or the format is ImageFormat.Null.
	/// </summary>
	private Image LoadImage(XElement element)
	{
		Image result = null;
		string relationshipId = XmlAttributeConverter.ReadAttribute<string>(element, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579));
		if (!string.IsNullOrEmpty(relationshipId) && currentPart.RelationshipExists(relationshipId))
		{
			PackageRelationship relationship = currentPart.GetRelationship(relationshipId);
			// Internal targets are read from the package part's stream; external targets are read
			// only when they are absolute file URIs.
			if (relationship.TargetMode == TargetMode.Internal)
			{
				using (Stream stream = FindPackagePart(relationship.TargetUri).GetStream())
				{
					result = Image.Load(stream);
				}
			}
			else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
			{
				// A missing or unreadable external file is swallowed, leaving result null so the
				// method returns null.
				try
				{
					result = Image.Load(relationship.TargetUri.LocalPath, !options.IsActive2());
				}
				catch
				{
				}
			}
			// Records the consumed relationship id in deletedRelationIds when options.IsVisible()
			// is set.
			if (options.IsVisible())
			{
				deletedRelationIds.Add(relationshipId);
			}
		}
		if (result == null || result.GetFormat() == ImageFormat.Null)
		{
			return null;
		}
		// Missing crop attributes default to 0, and when all four are 0 the image is returned
		// unchanged.
		double? x = (double)XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(element, EmbeddedStrings.GetString(-1351928950)).GetValueOrDefault((DimensionValue)0);
		double? y = (double)XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(element, EmbeddedStrings.GetString(-1351928899)).GetValueOrDefault((DimensionValue)0);
		double? width = (double)XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(element, EmbeddedStrings.GetString(-1351928913)).GetValueOrDefault((DimensionValue)0);
		double? height = (double)XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(element, EmbeddedStrings.GetString(-1351928865)).GetValueOrDefault((DimensionValue)0);
		Margins crop = new Margins(x, y, width, height);
		if (crop.Left() == 0.0 && crop.Right() == 0.0 && crop.Top() == 0.0 && crop.Bottom() == 0.0)
		{
			return result;
		}
		try
		{
			// Resolution is captured before any conversion so it can be restored on the cropped
			// image.
			SizeD? resolution = result.GetResolution();
			// TIFF is converted to PNG first so the bitmap decoder gets a single-image format.
			if (result.GetFormat() == ImageFormat.Tiff)
			{
				result = BitmapConverter.ConvertFormat(result, ImageFormat.Png, 100);
			}
			MemoryStream memoryStream = result.ToMemoryStream();
			try
			{
				SKBitmap skBitmap = SKBitmap.Decode(memoryStream);
				try
				{
					if (skBitmap != null)
					{
						SizeD pixelSize = result.GetPixelSize().GetValueOrDefault();
						// Crop values are percentages of the pixel size: 10 on an image 800 pixels
						// wide trims 80 pixels.
						SKBitmap croppedBitmap = BitmapExtensions.Crop(skBitmap, (int)(crop.Left() / 100.0 * pixelSize.Width()), (int)(crop.Top() / 100.0 * pixelSize.Height()), (int)(crop.Right() / 100.0 * pixelSize.Width()), (int)(crop.Bottom() / 100.0 * pixelSize.Height()));
						try
						{
							MemoryStream outputStream = new MemoryStream();
							try
							{
								BitmapExtensions.SavePng(croppedBitmap, outputStream, 100);
								// The cropped bitmap is re-encoded as PNG and reloaded, so the
								// cropped result is always PNG.
								result = Image.Load(outputStream);
								result.SetResolution(resolution);
							}
							finally
							{
								((IDisposable)outputStream)?.Dispose();
							}
						}
						finally
						{
							((IDisposable)croppedBitmap)?.Dispose();
						}
					}
				}
				finally
				{
					((IDisposable)skBitmap)?.Dispose();
				}
			}
			finally
			{
				((IDisposable)memoryStream)?.Dispose();
			}
		}
		catch
		{
		}
		// On any failure during cropping, the image is returned as it stood when the failure
		// happened.
		return result;
	}

	/// <summary>
	/// Applies a fill to the brush. An image type attaches the loaded image and sets no colour.
	/// Otherwise it sets the colour, then applies opacity to that colour, so the order of these two
	/// steps matters.
	/// </summary>
	private void ReadFillBrush(XElement element, ChainBuilder brush)
	{
		if (XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352025658)) == EmbeddedStrings.GetString(-1352030748) || XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352025658)) == EmbeddedStrings.GetString(-1352031051))
		{
			Image image = LoadImage(element);
			if (image != null)
			{
				brush.Attach(image);
			}
			// The image branch returns even when the image fails to load, so colour and opacity
			// are ignored for such fills.
			return;
		}
		string colorText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352011963));
		if (!string.IsNullOrWhiteSpace(colorText))
		{
			Color color = ParseColor(colorText);
			// An empty parse result leaves the brush's existing colour in place.
			if (!color.IsEmpty())
			{
				brush.ForkWith(color);
			}
		}
		string opacityText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352016849));
		if (!string.IsNullOrWhiteSpace(opacityText))
		{
			double opacity = 1.0;
			if (!double.TryParse(opacityText, NumberStyles.Any, CultureInfo.InvariantCulture, out opacity))
			{
				opacity = 1.0;
			}
			// Opacity outside 0–1 is ignored, and unparseable text counts as 1. 0.5 becomes alpha
			// 127 because the byte cast truncates 127.5. It only applies when the brush is a
			// NestedStyleState.
			if (opacity >= 0.0 && opacity <= 1.0 && brush is NestedStyleState)
			{
				Color baseColor = (brush as NestedStyleState).Fork();
				Color color2 = new Color((byte)(opacity * 255.0), baseColor.GetRed(), baseColor.GetGreen(), baseColor.GetBlue());
				brush.ForkWith(color2);
			}
		}
	}

	/// <summary>
	/// Case-insensitive mapping of five keywords to Alignment4; any other text gives None.
	/// </summary>
	private Alignment4 ParseAlignment(string value)
	{
		string key = value.ToLower();
		if (key == EmbeddedStrings.GetString(-1352009138))
		{
			return Alignment4.Distribute;
		}
		if (key == EmbeddedStrings.GetString(-1352013365))
		{
			return Alignment4.Start;
		}
		if (key == EmbeddedStrings.GetString(-1351928884))
		{
			return Alignment4.Justify;
		}
		if (key == EmbeddedStrings.GetString(-1351914429))
		{
			return Alignment4.Center;
		}
		if (key == EmbeddedStrings.GetString(-1351914379))
		{
			return Alignment4.End;
		}
		return Alignment4.None;
	}

	/// <summary>
	/// Case-insensitive mapping to Small or Large; anything else, including unknown text, is
	/// Medium.
	/// </summary>
	private JkKind ParseFontWeightAlt(string value)
	{
		string key = value.ToLower();
		if (key == EmbeddedStrings.GetString(-1351928834))
		{
			return JkKind.Small;
		}
		if (key == EmbeddedStrings.GetString(-1351928845))
		{
			return JkKind.Large;
		}
		return JkKind.Medium;
	}

	/// <summary>
	/// Same three-way mapping as ParseFontWeightAlt with its own keywords; unknown text is Medium.
	/// </summary>
	private JkKind ParseDirection(string value)
	{
		string key = value.ToLower();
		if (key == EmbeddedStrings.GetString(-1351928858))
		{
			return JkKind.Small;
		}
		if (key == EmbeddedStrings.GetString(-1351929318))
		{
			return JkKind.Large;
		}
		return JkKind.Medium;
	}

	/// <summary>
	/// Reads line settings into a DocumentSettings. It covers fill via its owner, weight as scale,
	/// line style, dash style, and the start and end values. Each is set only when its attribute is
	/// non-blank, so absent attributes keep the earlier values.
	/// </summary>
	private void ReadTextProperties2(XElement element, DocumentSettings settings)
	{
		ReadFillBrush(element, settings.Owner());
		string weightText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929327));
		if (!string.IsNullOrWhiteSpace(weightText))
		{
			settings.SetScale(XmlAttributeConverter.ParseDoubleWithUnit(weightText));
		}
		string lineStyleText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929342));
		if (!string.IsNullOrWhiteSpace(lineStyleText))
		{
			// Two keywords select Double or Triple; any other non-blank value resets to Single.
			string lineKey = lineStyleText.ToLower();
			if (lineKey == EmbeddedStrings.GetString(-1352008756))
			{
				settings.SetFooterStyle(KkKind.Double);
			}
			else if (lineKey == EmbeddedStrings.GetString(-1352015251))
			{
				settings.SetFooterStyle(KkKind.Triple);
			}
			else
			{
				settings.SetFooterStyle(KkKind.Single);
			}
		}
		string dashText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929289));
		if (!string.IsNullOrWhiteSpace(dashText))
		{
			// Several spellings map to each dash kind; any unrecognised non-blank value falls back
			// to Solid.
			string dashKey = dashText.ToLower();
			if (dashKey == EmbeddedStrings.GetString(-1351929305) || dashKey == EmbeddedStrings.GetString(-1351916058))
			{
				settings.SetHeaderStyle(DashStyle.Dot);
			}
			else if (dashKey == EmbeddedStrings.GetString(-1351929258) || dashKey == EmbeddedStrings.GetString(-1351929271) || dashKey == EmbeddedStrings.GetString(-1351915866))
			{
				settings.SetHeaderStyle(DashStyle.Dash);
			}
			else if (dashKey == EmbeddedStrings.GetString(-1351929223) || dashKey == EmbeddedStrings.GetString(-1351929244) || dashKey == EmbeddedStrings.GetString(-1351929194))
			{
				settings.SetHeaderStyle(DashStyle.DashDot);
			}
			else if (dashKey == EmbeddedStrings.GetString(-1351929212) || dashKey == EmbeddedStrings.GetString(-1351929170))
			{
				settings.SetHeaderStyle(DashStyle.DashDotDot);
			}
			else
			{
				settings.SetHeaderStyle(DashStyle.Solid);
			}
		}
		string startAlignmentText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929125));
		if (!string.IsNullOrWhiteSpace(startAlignmentText))
		{
			settings.SetAlignment(ParseAlignment(startAlignmentText));
		}
		string startDirectionText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929144));
		if (!string.IsNullOrWhiteSpace(startDirectionText))
		{
			settings.SetRightMargin(ParseDirection(startDirectionText));
		}
		string startWeightText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351929101));
		if (!string.IsNullOrWhiteSpace(startWeightText))
		{
			settings.SetLeftMargin(ParseFontWeightAlt(startWeightText));
		}
		string endAlignmentText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926499));
		if (!string.IsNullOrWhiteSpace(endAlignmentText))
		{
			settings.SetTopMargin(ParseAlignment(endAlignmentText));
		}
		string endDirectionText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926516));
		if (!string.IsNullOrWhiteSpace(endDirectionText))
		{
			settings.SetGutter(ParseDirection(endDirectionText));
		}
		string endWeightText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926471));
		if (!string.IsNullOrWhiteSpace(endWeightText))
		{
			settings.SetBottomMargin(ParseFontWeightAlt(endWeightText));
		}
	}

	/// <summary>
	/// Reads fill settings. A flag with the matching prefix calls Fork on the fill and returns
	/// before any colour or nested fill element is read. Otherwise it applies the colour attribute,
	/// then the nested fill element, which can replace that colour.
	/// </summary>
	private void ReadFillProperties(DrawableShape shape, XElement element)
	{
		string fillFlag = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926491));
		if (!string.IsNullOrWhiteSpace(fillFlag) && fillFlag.StartsWith(EmbeddedStrings.GetString(-1351920001)))
		{
			shape.GetTransform().Fork();
			return;
		}
		else
		{
			string fillColor = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926442));
			if (!string.IsNullOrWhiteSpace(fillColor))
			{
				shape.GetTransform().ForkWith(ParseColor(fillColor));
			}
		}
		XElement fillElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1352012591), XmlNamespaces.ImageNamespace.NamespaceName));
		if (fillElement != null)
		{
			ReadFillBrush(fillElement, shape.GetTransform());
		}
	}

	/// <summary>
	/// Mirrors ReadFillProperties for the stroke. It adds a weight that sets the stroke scale, and
	/// the nested element is read through ReadTextProperties2 for dash, line and end settings.
	/// </summary>
	private void ReadStrokeProperties(DrawableShape shape, XElement element)
	{
		string strokeFlag = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926458));
		if (!string.IsNullOrWhiteSpace(strokeFlag) && strokeFlag.StartsWith(EmbeddedStrings.GetString(-1351920001)))
		{
			shape.Paint().Owner().Fork();
			return;
		}
		else
		{
			string strokeColor = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926408));
			if (!string.IsNullOrWhiteSpace(strokeColor))
			{
				shape.Paint().Owner().ForkWith(ParseColor(strokeColor));
			}
		}
		string strokeWeight = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351926426));
		if (!string.IsNullOrWhiteSpace(strokeWeight))
		{
			shape.Paint().SetScale(XmlAttributeConverter.ParseDoubleWithUnit(strokeWeight));
		}
		XElement strokeElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1352013471), XmlNamespaces.ImageNamespace.NamespaceName));
		if (strokeElement != null)
		{
			ReadTextProperties2(strokeElement, shape.Paint());
		}
	}

	/// <summary>
	/// Parses a semicolon-separated style string into CacheSettings. A blank input gives default
	/// settings.
	/// </summary>
	private CacheSettings ParseStyleDeclarations(string style)
	{
		if (string.IsNullOrWhiteSpace(style))
		{
			return new CacheSettings();
		}
		// A substring replacement runs before splitting, so keys and values are compared after
		// that change.
		style = style.Replace(EmbeddedStrings.GetString(-1352067648), EmbeddedStrings.GetString(-1352068081));
		CacheSettings settings = new CacheSettings();
		string[] declarations = style.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string declaration in declarations)
		{
			// A declaration must split into exactly two non-empty parts, so values that contain
			// ':' are skipped. Keys are compared exactly, with no trimming or case folding.
			string[] parts = declaration.Split(new char[1] { ':' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 2)
			{
				string key = parts[0];
				string text = parts[1];
				if (key == EmbeddedStrings.GetString(-1352022936))
				{
					settings.SetAllTexts(text.Trim(' ', '"'));
				}
				else if (key == EmbeddedStrings.GetString(-1352019228))
				{
					settings.SetLocked(text == EmbeddedStrings.GetString(-1352013986) || text == EmbeddedStrings.GetString(-1352013995));
				}
				else if (key == EmbeddedStrings.GetString(-1352019234))
				{
					settings.SetInterval(XmlAttributeConverter.ParseDoubleWithUnit(text));
				}
				else if (key == EmbeddedStrings.GetString(-1352022854))
				{
					settings.SetSealed(text == EmbeddedStrings.GetString(-1352014710) || text == EmbeddedStrings.GetString(-1352014695));
				}
				else if (key == EmbeddedStrings.GetString(-1352022869))
				{
					settings.SetPinned(text == EmbeddedStrings.GetString(-1352012785));
				}
				else if (key == EmbeddedStrings.GetString(-1352015977))
				{
					// Both flags are checked independently, so one value can set scope and async
					// together.
					if (text.Contains(EmbeddedStrings.GetString(-1352013889)))
					{
						settings.SetScope(Alignment2.Start);
					}
					if (text.Contains(EmbeddedStrings.GetString(-1352013858)))
					{
						settings.SetAsync(true);
					}
				}
				else if (key == EmbeddedStrings.GetString(-1352019285))
				{
					// Shorthand form: when there are at least five space-separated parts, the
					// first five are taken by position. Later declarations overwrite earlier ones
					// because each setter replaces its value.
					string[] fontParts = text.Split(' ');
					if (fontParts.Length >= 5)
					{
						settings.SetSealed(fontParts[0] == EmbeddedStrings.GetString(-1352014710) || fontParts[0] == EmbeddedStrings.GetString(-1352014695));
						settings.SetPinned(fontParts[1] == EmbeddedStrings.GetString(-1352012785));
						settings.SetLocked(fontParts[2] == EmbeddedStrings.GetString(-1352013986) || fontParts[2] == EmbeddedStrings.GetString(-1352013995));
						settings.SetInterval(XmlAttributeConverter.ParseDoubleWithUnit(fontParts[3]));
						settings.SetAllTexts(fontParts[4].Trim(' ', '"'));
					}
				}
			}
		}
		return settings;
	}

	/// <summary>
	/// Builds one shape from an element. When isTemplate is true, template lookup and geometry are
	/// skipped, so only placement, fill, stroke and children are read.
	/// </summary>
	private DrawableShape ReadElement(XElement element, bool isTemplate, Point2D? origin)
	{
		Image image = null;
		XElement imageElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351926379), XmlNamespaces.ImageNamespace.NamespaceName));
		if (imageElement != null)
		{
			image = LoadImage(imageElement);
		}
		DrawableShape shape;
		// An image child makes an image-backed container; otherwise the shape starts with zero
		// size until geometry is read.
		if (image != null)
		{
			shape = new ContainerElement4(document, image);
		}
		else
		{
			SizeGeometry geometry = new SizeGeometry(new SizeD(0.0, 0.0));
			shape = new DrawableShape(document, geometry);
		}
		// Defaults, set before any attribute is read: black stroke of scale 0.75 and white fill.
		shape.Paint().Owner().ForkWith(Color.Black);
		shape.Paint().SetScale(0.75);
		shape.GetTransform().ForkWith(Color.White);
		int[] adjustments = new int[0];
		if (!isTemplate)
		{
			string templateId = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1352025658));
			if (!string.IsNullOrEmpty(templateId))
			{
				// The template reference may carry a leading '#', which is removed before the
				// elementCache lookup; an unknown id is ignored.
				templateId = templateId.TrimStart('#');
				if (elementCache.TryGetValue(templateId, out var template))
				{
					ReadFillProperties(shape, template);
					ReadStrokeProperties(shape, template);
					int?[] ownValues = ParseNullableIntList(element);
					int?[] templateValues = ParseNullableIntList(template);
					// Adjustments merge by index, with the element's value first and the
					// template's as fallback. Own {null, 5} and template {3, 4, 9} give {3, 5, 9}.
					adjustments = new int[Math.Max(ownValues.Length, templateValues.Length)];
					for (int i = 0; i < adjustments.Length; i++)
					{
						int value = 0;
						if (i < ownValues.Length && ownValues[i].HasValue)
						{
							value = ownValues[i].Value;
						}
						else if (i < templateValues.Length && templateValues[i].HasValue)
						{
							value = templateValues[i].Value;
						}
						adjustments[i] = value;
					}
					// Point lists are read only when an origin is supplied, both here and for the
					// element itself below.
					TryReadShape(shape, template, adjustments, !origin.HasValue);
				}
			}
		}
		// Element attributes are applied after the template's, so the element's own fill and
		// stroke override it.
		ApplyShapeAttributes((SceneNode2)shape, element, origin);
		ReadFillProperties(shape, element);
		ReadStrokeProperties(shape, element);
		if (!isTemplate)
		{
			// Without a template, adjustments is still empty, so TryReadShape reads the element's
			// own list.
			TryReadShape(shape, element, adjustments, !origin.HasValue);
		}
		foreach (XElement item in element.Elements())
		{
			string localName = item.Name.LocalName;
			if (localName == EmbeddedStrings.GetString(-1351926395))
			{
				// Text-box child: fit-to-shape is turned off and its fill, stroke and content go
				// to the shape's effects container.
				shape.Effects().SetFitToShape(false);
				ReadFillProperties(shape.Effects(), item);
				ReadStrokeProperties(shape.Effects(), item);
				ReadShapeChildren(item, shape.Effects());
			}
			else if (localName == EmbeddedStrings.GetString(-1352008138))
			{
				// Wrap settings apply only when the owner is RenderSettings; an unknown wrap type
				// leaves the mode unchanged.
				if (!(shape.GetOwner() is RenderSettings))
				{
					continue;
				}
				RenderSettings renderSettings = (RenderSettings)shape.GetOwner();
				string wrapType = XmlAttributeConverter.ReadAttributeByName<string>(item, EmbeddedStrings.GetString(-1352025658));
				if (string.IsNullOrEmpty(wrapType))
				{
					continue;
				}
				if (wrapType == EmbeddedStrings.GetString(-1352015251))
				{
					renderSettings.Handler(ClipMode.None);
				}
				else if (wrapType == EmbeddedStrings.GetString(-1351926345))
				{
					renderSettings.Handler(ClipMode.Bounds);
				}
				else if (wrapType == EmbeddedStrings.GetString(-1351926357))
				{
					renderSettings.Handler(ClipMode.Contour);
				}
				else if (wrapType == EmbeddedStrings.GetString(-1351926307))
				{
					renderSettings.Handler(ClipMode.Full);
				}
			}
			else if (localName == EmbeddedStrings.GetString(-1352071364))
			{
				string text = XmlAttributeConverter.ReadAttributeByName<string>(item, EmbeddedStrings.GetString(-1351926328));
				if (!string.IsNullOrEmpty(text))
				{
					CacheSettings textStyle = ParseStyleDeclarations(XmlAttributeConverter.ReadAttributeByName<string>(item, EmbeddedStrings.GetString(-1352025733)));
					// When the fill does not accept and is a NestedStyleState, its colour becomes
					// the text's default mode.
					if (!shape.GetTransform().Accepts() && shape.GetTransform() is NestedStyleState)
					{
						textStyle.SetDefaultMode((shape.GetTransform() as NestedStyleState).Fork());
					}
					// The text becomes one centred paragraph whose spacing comes from the parsed
					// style, placed top-centred with zero padding and fit-to-shape turned on.
					ControlNode paragraph = new ControlNode(document, new NodeAxis[] { new TextRun5(document, text, textStyle) });
					ObjectStyle paragraphStyle = new ObjectStyle();
					paragraphStyle.SetUnit(AlignmentMode.Center);
					paragraphStyle.SetScale(textStyle.GetInterval());
					paragraphStyle.SetWidth(0.0);
					paragraphStyle.SetFontSize(0.0);
					paragraph.SetPrimaryLink(paragraphStyle);
					shape.Effects().Blocks().Add(paragraph);
					shape.Effects().SetHorizontalJustification(Justification.Center);
					shape.Effects().SetVerticalAlignment(Alignment7.Top);
					shape.Effects().SetPadding(new Margins(0.0));
					shape.Effects().SetFitToShape(true);
				}
			}
		}
		return shape;
	}

	/// <summary>
	/// Builds a group whose children use their own coordinate space. Bounds default to 1000×1000
	/// and are replaced by a valid size attribute.
	/// </summary>
	private ShapeGroup ReadCanvas(XElement element, Point2D? origin)
	{
		ShapeGroup group = new ShapeGroup(document, (ElementFactory3)new SizeGeometry(new SizeD(0.0, 0.0)));
		// The origin argument positions the group itself; children get childOrigin instead.
		ApplyShapeAttributes(group, element, origin);
		group.Bounds(new SizeD(1000.0, 1000.0));
		string sizeText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351928934));
		if (!string.IsNullOrWhiteSpace(sizeText))
		{
			string[] sizeParts = sizeText.Split(new char[1] { ',' }, StringSplitOptions.None);
			if (sizeParts.Length == 2)
			{
				if (!int.TryParse(sizeParts[0], out var width))
				{
					width = 0;
				}
				if (!int.TryParse(sizeParts[1], out var height))
				{
					height = 0;
				}
				group.Bounds(new SizeD(width, height));
			}
		}
		// Children always receive a non-null origin, default (0,0), so their point lists are read.
		Point2D childOrigin = new Point2D(0.0, 0.0);
		string originText = XmlAttributeConverter.ReadAttributeByName<string>(element, EmbeddedStrings.GetString(-1351928980));
		if (!string.IsNullOrWhiteSpace(originText))
		{
			string[] originParts = originText.Split(new char[1] { ',' }, StringSplitOptions.None);
			if (originParts.Length == 2)
			{
				if (!int.TryParse(originParts[0], out var originX))
				{
					originX = 0;
				}
				if (!int.TryParse(originParts[1], out var originY))
				{
					originY = 0;
				}
				childOrigin = new Point2D(originX, originY);
			}
		}
		foreach (SceneNode2 child in EnumerateChildren(element, childOrigin))
		{
			group.Children().Add(child);
		}
		return group;
	}

	/// <summary>
	/// Returns a ConfigElementEnumerator carrying this loader, the element and the origin; that
	/// enumerator produces the child nodes.
	/// </summary>
	private IEnumerable<SceneNode2> EnumerateChildren(XElement element, Point2D? origin)
	{
		return new ConfigElementEnumerator(-2)
		{
			owner = this,
			element = element,
			origin = origin
		};
	}

	/// <summary>
	/// Checks the id on documentPart, not on currentPart, which LoadImage uses.
	/// </summary>
	private bool HasRootRelationship(string id)
	{
		return documentPart.RelationshipExists(id);
	}

	/// <summary>
	/// Same check as HasRootRelationship, against documentPart.
	/// </summary>
	private bool HasRelationshipTarget(string id)
	{
		return documentPart.RelationshipExists(id);
	}

	/// <summary>
	/// Resolves the relationship's target URI to a package part through FindPackagePart.
	/// </summary>
	private PackagePart GetRelatedPart(PackageRelationship relationship)
	{
		return FindPackagePart(relationship.TargetUri);
	}

	/// <summary>
	/// Same resolution as GetRelatedPart, through the target URI.
	/// </summary>
	private PackagePart GetRelatedPartByUri(PackageRelationship relationship)
	{
		return FindPackagePart(relationship.TargetUri);
	}
}
