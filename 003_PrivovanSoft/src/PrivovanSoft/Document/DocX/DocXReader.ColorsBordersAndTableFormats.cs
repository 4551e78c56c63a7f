/*
 * Reads WordprocessingML color, shading, border, table, row, cell and tab property elements into
 * the reader's document model objects. Each X method walks the child elements of one property
 * container, dispatches on the local name, and writes into a format object the caller passes in,
 * leaving unknown elements untouched. Color resolution is shared: shading and borders go through
 * the theme lookups in _themeColorMappings, and shade and tint are applied by scaling HSL
 * luminance. XTableStyleFormat fans out to the table, cell, row, paragraph and character readers,
 * so a style's conditional formats reuse the same parsing as direct formatting.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Linq;
using PrivovanSoft.Document.Tables;
using System.Drawing.Imaging;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Utils;

namespace PrivovanSoft.Document.DocX
{
	internal partial class DocXReader : IDocumentReader
	{
		/// <summary>
		/// Returns null unless themeFill is present and maps to a theme color, so callers can fall
		/// back to the plain fill attribute with the null-coalescing operator. When both attributes
		/// are present, the shade is applied before the tint.
		/// </summary>
		private Color? GetThemeFillColor(XElement node)
		{
			Color c;

			ST_ThemeColor? themeFill = DocXProperty.GetAttr<ST_ThemeColor?>(node, xmlns.w, "themeFill");
			if (themeFill != null && _themeColorMappings.TryGetValue(themeFill.Value, out c))
			{
				string hexThemeFillShade = DocXProperty.GetAttr<string>(node, xmlns.w, "themeFillShade");
				if (!string.IsNullOrEmpty(hexThemeFillShade))
				{
					// The two-digit hex byte becomes a 0..1 factor, for example "80" = 128 gives
					// about 0.502, and a luminance of 0.6 darkens to about 0.30.
					double shade = DocXProperty.ST_HexNumber_R(hexThemeFillShade) / 255.0;

					double hue, saturation, lum;
					ColorConverter.ColorToHSL(c, out hue, out saturation, out lum);

					lum = lum * shade;
					c = ColorConverter.HSLToRGB(hue, saturation, lum);
				}

				string hexThemeFillTint = DocXProperty.GetAttr<string>(node, xmlns.w, "themeFillTint");
				if (!string.IsNullOrEmpty(hexThemeFillTint))
				{
					double tint = DocXProperty.ST_HexNumber_R(hexThemeFillTint) / 255.0;

					double hue, saturation, lum;
					ColorConverter.ColorToHSL(c, out hue, out saturation, out lum);

					// Tint moves luminance toward 1 by the remaining fraction: with tint 0.5 and
					// lum 0.4, the result is 0.2 + 0.5 = 0.7.
					lum = (lum * tint) + (1 - tint);
					c = ColorConverter.HSLToRGB(hue, saturation, lum);
				}

				return c;
			}

			return null;
		}

		/// <summary>
		/// Turns a DrawingML color element into a Color, then applies its shade, tint and alpha
		/// children in document order, so each one works on the previous result. Unrecognised
		/// element names give Color.Empty, and an empty base color skips all modifiers.
		/// </summary>
		private Color ParseColor(XElement node, XNamespace ns, bool reverseAlpha = false)
		{
			if (node == null)
				return Color.Empty;

			Color c = Color.Empty;

			switch (node.Name.LocalName)
			{
				case "scrgbClr":
					// The percentage is scaled to a byte and truncated: 50 gives 255 * 50 / 100.0
					// = 127.5, stored as 127. A missing attribute gives 0.
					byte r = (byte)(255 * (int)DocXProperty.GetAttr<ST_Percentage?>(node, ns, "r").GetValueOrDefault(0) / 100.0);
					byte g = (byte)(255 * (int)DocXProperty.GetAttr<ST_Percentage?>(node, ns, "g").GetValueOrDefault(0) / 100.0);
					byte b = (byte)(255 * (int)DocXProperty.GetAttr<ST_Percentage?>(node, ns, "b").GetValueOrDefault(0) / 100.0);
					c = new Color(r, g, b);
					break;
				case "srgbClr":
					c = DocXProperty.GetValAttr<Color?>(node, ns).GetValueOrDefault(Color.Empty);
					break;
				case "hslClr":
					// The hue attribute is divided by 360 to give the fraction that HSLToRGB
					// receives, while saturation and luminance come in as percentages.
					double hue = DocXProperty.GetAttr<double>(node, ns, "hue") / 360.0;
					double saturation = (double)DocXProperty.GetAttr<ST_Percentage?>(node, ns, "sat").GetValueOrDefault(0) / 100.0;
					double lum = (double)DocXProperty.GetAttr<ST_Percentage?>(node, ns, "lum").GetValueOrDefault(0) / 100.0;
					c = ColorConverter.HSLToRGB(hue, saturation, lum);
					break;
				case "sysClr":
					c = DocXProperty.GetAttr<Color?>(node, ns, "lastClr").GetValueOrDefault(Color.Empty);
					break;
				case "schemeClr":
					// A missing val falls back to ST_ThemeColor.None before the theme mapping
					// lookup.
					ST_ThemeColor themeColor = DocXProperty.GetValAttr<ST_ThemeColor?>(node, ns).GetValueOrDefault(ST_ThemeColor.None);
					_themeColorMappings.TryGetValue(themeColor, out c);
					break;
				default:
					return Color.Empty;
			}

			if (!c.IsEmpty)
			{
				foreach (XElement m in node.Elements())
				{
					switch (m.Name.LocalName)
					{
						case "shade":
							double shade = (double)DocXProperty.GetValAttr<ST_Percentage?>(m, ns).GetValueOrDefault(0) / 100.0;

							double hue, saturation, lum;
							ColorConverter.ColorToHSL(c, out hue, out saturation, out lum);

							lum = lum * shade;
							c = ColorConverter.HSLToRGB(hue, saturation, lum);
							break;
						case "tint":
							double tint = (double)DocXProperty.GetValAttr<ST_Percentage?>(m, ns).GetValueOrDefault(0) / 100.0;

							double hue2, saturation2, lum2;
							ColorConverter.ColorToHSL(c, out hue2, out saturation2, out lum2);

							lum2 = (lum2 * tint) + (1 - tint);
							c = ColorConverter.HSLToRGB(hue2, saturation2, lum2);
							break;
						// Alpha replaces the color's alpha channel outright, keeping R, G and B.
						// With reverseAlpha, a value of 30 percent becomes 0.7, giving an alpha
						// byte of 178.
						case "alpha":
							double alpha = (double)DocXProperty.GetValAttr<ST_Percentage?>(m, ns).GetValueOrDefault(0) / 100.0;
							if (reverseAlpha)
								alpha = 1 - alpha;

							c = new Color((byte)(255 * alpha), c.R, c.G, c.B);
							break;
						default:
							break;
					}
				}
			}

			return c;
		}

		/// <summary>
		/// Resolves a shd element to one solid color. Theme attributes take priority over the
		/// literal fill and color attributes. With no pattern color, the fill alone is returned.
		/// Otherwise the pattern percentage decides how much of the pattern color shows.
		/// </summary>
		private Color ParseShading(XElement node)
		{
			Color? fill = GetThemeFillColor(node) ?? DocXProperty.GetAttr<Color?>(node, xmlns.w, "fill") ?? Color.Empty;
			Color? color = GetThemeColor(node) ?? DocXProperty.GetAttr<Color?>(node, xmlns.w, "color") ?? Color.Empty;
			Color background = color.Value;
			if (background.IsEmpty)
				return fill.Value;

			background = color.Value;
			if (background.IsAuto)
				color = Color.Black;

			string val = DocXProperty.GetValAttr<string>(node, xmlns.w);
			int amt = 0;
			// "pctNN" yields NN, "solid" yields 100, and any other value yields 0. If the digits
			// do not parse, TryParse leaves amt at 0.
			if (!string.IsNullOrEmpty(val))
			{
				if (val.StartsWith("pct"))
				{
					val = val.Substring(3);
					int.TryParse(val, out amt);
				}
				else if (val == "solid")
					amt = 100;
				else
					amt = 0;
			}

			background = fill.Value;
			// With no usable fill (empty, auto or white), the pattern color is lightened toward
			// white instead of blended: pct25 on a luminance of 0.2 gives 0.2 * 0.25 + 0.75 = 0.8.
			if (background.IsEmpty || background.IsAuto || fill.Value == Color.White)
			{
				double percentage = amt / 100.0;
				double hue, saturation, lum;
				ColorConverter.ColorToHSL(color.Value, out hue, out saturation, out lum);
				lum = lum * percentage + (1 - percentage);
				return ColorConverter.HSLToRGB(hue, saturation, lum);
			}

			// Otherwise the pattern and fill colors are mixed, with amt / 100 as the blend weight.
			return ColorUtils.Blend(color.Value, fill.Value, amt / 100.0);
		}

		/// <summary>
		/// Builds one border from an element's val, color, sz and space attributes. The width
		/// formula depends on whether a style was given.
		/// </summary>
		private SingleBorder XSingleBorder(XElement element)
		{
			BorderStyle? style = DocXProperty.GetValAttr<BorderStyle?>(element, xmlns.w);
			Color? color = GetThemeColor(element) ?? DocXProperty.GetAttr<Color?>(element, xmlns.w, "color") ?? Color.Empty;
			int sz = DocXProperty.GetAttr<int?>(element, xmlns.w, "sz").GetValueOrDefault(0);

			double space = 0;
			double width;
			// Without a val, the border becomes Single and sz is clamped to 1..31. Anything above
			// 1 moves into spacing: sz 4 gives width 1 and space 3, and the space attribute is
			// then added on top.
			if (style == null)
			{
				style = BorderStyle.Single;

				width = Math.Max(1, Math.Min(31, sz));
				if (width > 1)
				{
					space = width - 1;
					width = 1;
				}
			}
			else if (style > BorderStyle.None)
				width = Math.Max(Math.Min(sz, 96), 2) / 8.0;
			else
				width = 0;

			space += DocXProperty.GetAttr<int?>(element, xmlns.w, "space").GetValueOrDefault(0);

			return new SingleBorder(style.GetValueOrDefault(BorderStyle.Single), color.Value, width, space);
		}

		/// <summary>
		/// Maps each border side element onto MultipleBorderTypes and stores it in mb. Logical
		/// (start/end) and physical (left/right) names share a side, as do between and insideH, so
		/// whichever of a pair comes later is applied last. Unknown elements are skipped.
		/// </summary>
		private void XBorders(XElement element, MultipleBorders mb)
		{
			foreach (XElement e in element.Elements())
			{
				MultipleBorderTypes type;
				switch (e.Name.LocalName)
				{
					case "left":
					case "start":
						type = MultipleBorderTypes.Left;
						break;
					case "top":
						type = MultipleBorderTypes.Top;
						break;
					case "end":
					case "right":
						type = MultipleBorderTypes.Right;
						break;
					case "bottom":
						type = MultipleBorderTypes.Bottom;
						break;
					case "between":
					case "insideH":
						type = MultipleBorderTypes.InsideHorizontal;
						break;
					case "insideV":
						type = MultipleBorderTypes.InsideVertical;
						break;
					case "tl2br":
						type = MultipleBorderTypes.DiagonalDown;
						break;
					case "tr2bl":
						type = MultipleBorderTypes.DiagonalUp;
						break;
					default:
						continue;
				}

				SingleBorder b = XSingleBorder(e);
				mb.SetBorders(type, b.Style, b.Color, b.Width, b.Spacing);
			}
		}

		private void XTableColumns(XElement element, TableColumnCollection columns)
		{
			// Only gridCol elements in the w namespace are read, and they are appended in document
			// order, so column indexes follow the grid.
			foreach (XElement gridCol in element.Elements(XName.Get("gridCol", xmlns.w.NamespaceName)))
			{
				TableColumn tc = DocXProperty.GetComplexProperty<TableColumn>(gridCol, xmlns.w);
				columns.Add(tc);
			}
		}

		/// <summary>
		/// Fills one table style format from its property containers by delegating to the same
		/// readers used for direct formatting.
		/// </summary>
		private void XTableStyleFormat(XElement element, TableStyleFormat f)
		{
			foreach (XElement e in element.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "rPr":
						XCharacterFormat(e, f.CharacterFormat);
						break;
					case "pPr":
						XParagraphFormat(e, f.ParagraphFormat);
						break;
					case "tblPr":
						// No positioning object is passed, so any tblpPr inside a style is
						// ignored.
						XTableFormat(e, f.TableFormat, null);
						break;
					case "tcPr":
						// The cell properties are read into a throwaway holder and only its
						// CellFormat is kept, so merge and gridSpan values in a style are dropped.
						var cp = new TableCellProperties();
						XTableCellProperties(e, cp);
						f.CellFormat = cp.CellFormat;
						break;
					case "trPr":
						XTableRowFormat(e, f.RowFormat);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Collects the four cell margins. A side stays null when its element is absent or its
		/// width unit is not Point, and Padding receives those nulls as they are.
		/// </summary>
		private Padding XTableCellMargins(XElement element)
		{
			double? left = null, top = null, right = null, bottom = null;

			foreach (XElement e in element.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "left":
					case "start":
						TableWidth tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							left = tw.Value;
						break;
					case "top":
						tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							top = tw.Value;
						break;
					case "right":
					case "end":
						tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							right = tw.Value;
						break;
					case "bottom":
						tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							bottom = tw.Value;
						break;
					default:
						break;
				}
			}

			return new Padding(left, top, right, bottom);
		}

		/// <summary>
		/// Applies tblPr children to f, and to p when the table floats. When p is null, positioning
		/// data is skipped but every other property is still read.
		/// </summary>
		private void XTableFormat(XElement tblPr, TableFormat f, FloatingTablePositioning p)
		{
			foreach (XElement e in tblPr.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "jc":
						f.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(e, xmlns.w);
						break;
					case "shd":
						f.BackgroundColor = ParseShading(e);
						break;
					case "tblLayout":
						ST_TblLayoutType layoutType = DocXProperty.GetAttr<ST_TblLayoutType>(e, xmlns.w, "type");
						// Only an Autofit layout type enables automatic resizing; any other type
						// turns it off.
						f.AutomaticallyResizeToFitContents = (layoutType == ST_TblLayoutType.Autofit);
						break;
					case "tblBorders":
						XBorders(e, f.Borders);
						break;
					case "tblStyleRowBandSize":
						f.RowBandSize = DocXProperty.GetValAttr<int>(e, xmlns.w);
						break;
					case "tblStyleColBandSize":
						f.ColumnBandSize = DocXProperty.GetValAttr<int>(e, xmlns.w);
						break;
					case "tblCellMar":
						f.DefaultCellPadding = XTableCellMargins(e);
						break;
					case "tblCellSpacing":
						TableWidth tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							f.DefaultCellSpacing = tw.Value;
						break;
					case "tblInd":
						tw = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						if (tw.Unit == TableWidthUnit.Point)
							f.IndentFromLeft = tw.Value;
						break;
					case "tblpPr":
						if (p == null)
							break;

						int left = DocXProperty.GetAttr<int>(e, xmlns.w, "leftFromText");
						int top = DocXProperty.GetAttr<int>(e, xmlns.w, "topFromText");
						int right = DocXProperty.GetAttr<int>(e, xmlns.w, "rightFromText");
						int bottom = DocXProperty.GetAttr<int>(e, xmlns.w, "bottomFromText");
						// The distances from text are stored in twips without conversion.
						Padding d = new Padding(left, top, right, bottom, LengthUnit.Twip);

						// These casts rely on the ST_ enums and the model's anchor enums sharing
						// values. Missing anchors default to Margin vertically and Text
						// horizontally.
						VerticalPositionAnchor vertAnchor = (VerticalPositionAnchor)DocXProperty.GetAttr<ST_VAnchor?>(e, xmlns.w, "vertAnchor").GetValueOrDefault(ST_VAnchor.Margin);
						HorizontalPositionAnchor horzAnchor = (HorizontalPositionAnchor)DocXProperty.GetAttr<ST_HAnchor?>(e, xmlns.w, "horzAnchor").GetValueOrDefault(ST_HAnchor.Text);

						VerticalPosition v;
						VerticalPositionType? vSpec = DocXProperty.GetAttr<VerticalPositionType?>(e, xmlns.w, "tblpYSpec");
						// A named position such as tblpYSpec takes precedence over the numeric
						// tblpY offset.
						if (vSpec != null)
							v = new VerticalPosition(vSpec.GetValueOrDefault(), vertAnchor);
						else
						{
							// The offset is in twentieths of a point, so 1440 becomes 72 points.
							double y = DocXProperty.GetAttr<int>(e, xmlns.w, "tblpY") / 20.0;
							v = new VerticalPosition(y, LengthUnit.Point, vertAnchor);
						}

						HorizontalPosition h;
						HorizontalPositionType? hSpec = DocXProperty.GetAttr<HorizontalPositionType?>(e, xmlns.w, "tblpXSpec");
						if (hSpec != null)
							h = new HorizontalPosition(hSpec.GetValueOrDefault(), horzAnchor);
						else
						{
							double x = DocXProperty.GetAttr<int>(e, xmlns.w, "tblpX") / 20.0;
							h = new HorizontalPosition(x, LengthUnit.Point, horzAnchor);
						}

						p.DistanceFromText = d;
						p.HorizontalPosition = h;
						p.VerticalPosition = v;
						break;
					case "tblW":
						f.PreferredWidth = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						break;
					case "tblStyle":
						string id = DocXProperty.GetValAttr<string>(e, xmlns.w);
						// The style is attached only when the id exists in _styles and names a
						// table style; otherwise f.Style keeps its previous value.
						if (string.IsNullOrEmpty(id) || !_styles.ContainsKey(id))
							break;

						Style style = _styles[id];
						if (style.StyleType != StyleType.Table)
							break;

						f.Style = (object)style as TableStyle;
						break;
					case "tblLook":
						f.StyleOptions = DocXProperty.GetComplexProperty<TableStyleOptions>(e, xmlns.w);
						break;
				}
			}
		}

		/// <summary>
		/// Writes cell formatting into tcp.CellFormat in place and stores merge and span data on
		/// tcp itself.
		/// </summary>
		private void XTableCellProperties(XElement tcPr, TableCellProperties tcp)
		{
			TableCellFormat cf = tcp.CellFormat;

			foreach (XElement e in tcPr.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "shd":
						cf.BackgroundColor = ParseShading(e);
						break;
					case "tcBorders":
						XBorders(e, cf.Borders);
						break;
					case "tcFitText":
						// An element without val counts as on, as usual for WordprocessingML
						// toggles.
						cf.FitText = DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true);
						break;
					case "tcMar":
						cf.Padding = XTableCellMargins(e);
						break;
					case "tcW":
						cf.PreferredWidth = DocXProperty.GetComplexProperty<TableWidth>(e, xmlns.w);
						break;
					case "textDirection":
						cf.TextDirection = DocXProperty.GetValAttr<TextDirection?>(e, xmlns.w).GetValueOrDefault(TextDirection.LeftToRight);
						break;
					case "vAlign":
						cf.VerticalAlignment = DocXProperty.GetValAttr<VerticalAlignment>(e, xmlns.w);
						break;
					case "noWrap":
						// noWrap is inverted into WrapText, so a bare noWrap element disables
						// wrapping.
						cf.WrapText = !(DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true));
						break;
					case "vMerge":
						// A vMerge without val continues the merge above rather than starting one.
						tcp.VMerge = DocXProperty.GetValAttr<ST_Merge?>(e, xmlns.w).GetValueOrDefault(ST_Merge.Continue);
						break;
					case "hMerge":
						tcp.HMerge = DocXProperty.GetValAttr<ST_Merge?>(e, xmlns.w).GetValueOrDefault(ST_Merge.Continue);
						break;
					case "gridSpan":
						// gridSpan defaults to 1, so a missing val spans a single grid column.
						tcp.GridSpan = DocXProperty.GetValAttr<int?>(e, xmlns.w).GetValueOrDefault(1);
						break;
					default:
						break;
				}
			}
		}

		private void XTableRowFormat(XElement trPr, TableRowFormat f)
		{
			foreach (XElement e in trPr.Elements())
			{
				switch (e.Name.LocalName)
				{
					case "cantSplit":
						// cantSplit is inverted: a bare element forbids breaking the row across
						// pages.
						f.AllowBreakAcrossPages = !(DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true));
						break;
					case "trHeight":
						f.Height = DocXProperty.GetComplexProperty<TableRowHeight>(e, xmlns.w);
						break;
					case "tblHeader":
						// tblHeader sets repetition on whenever the element exists, without
						// reading its val.
						f.RepeatOnEachPage = true;
						break;
					case "gridBefore":
						f.GridBefore = DocXProperty.GetValAttr<int?>(e, xmlns.w).GetValueOrDefault(0);
						break;
					case "gridAfter":
						f.GridAfter = DocXProperty.GetValAttr<int?>(e, xmlns.w).GetValueOrDefault(0);
						break;
					case "hidden":
						f.Hidden = DocXProperty.GetValAttr<bool?>(e, xmlns.w).GetValueOrDefault(true);
						break;
					default:
						break;
				}
			}
		}

		private void XTabs(XElement element, TabStopCollection tsc)
		{
			foreach (XElement tab in element.Elements(XName.Get("tab", xmlns.w.NamespaceName)))
			{
				TabStop ts = DocXProperty.GetComplexProperty<TabStop>(tab, xmlns.w);
				// Tab stops whose position lies outside plus or minus 1584.05 are dropped, and the
				// rest are added in document order.
				if (ts.Position < -1584.05 || ts.Position > 1584.05)
					continue;
				tsc.Add(ts);
			}
		}

		/// <summary>
		/// Reads paragraph properties only. The character, list and section outputs of the full
		/// overload are discarded, and null is passed for its last two arguments.
		/// </summary>
		private void XParagraphFormat(XElement pPr, ParagraphFormat pf)
		{
			CharacterFormat cf;
			ListFormat lf;
			SectionProperties sp;
			XParagraphFormat(pPr, pf, out cf, out lf, out sp, null, null);
		}
	}
}
