/*
 * Reads XML elements of a word-processing document into color, border, padding and table, cell,
 * row, tab-stop and paragraph format objects, dispatching on each child element's local name. Most
 * readers walk the children of one element and fill an object they are handed, so a later
 * duplicate child overwrites an earlier one. ReadTableStyleFormat is the hub that sends each child
 * to the table, row, cell, paragraph or character reader. The shared themeColors and styles
 * collections must be filled before these readers run, because color and table-style lookups only
 * succeed for keys already present.
 */
using System;
using System.Xml.Linq;

using PrivovanSoft.Document;
using Tables = PrivovanSoft.Document.Tables;

#pragma warning disable CS8632
#pragma warning disable CS0108
#pragma warning disable CS0109
#nullable disable
#pragma warning disable CS1591
#pragma warning disable IDE1006

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Builds a base color from one of five element kinds, then applies any child modifiers in
    /// document order, each working on the result of the one before. An element of any other kind
    /// yields Color.Empty, and so does a null element. When invertAlpha is set, an alpha value is
    /// taken as its complement.
    /// </summary>
    Color ParseColor(XElement element, XNamespace ns, bool invertAlpha)
    {
        if (element is null)
            return Color.Empty;

        Color color = Color.Empty;
        string name = element.Name.LocalName;
        if (name == StringTable.Z(-1806843938))
        {
            // Each channel is a percentage. It is cast to int and then scaled to 0–255 and
            // truncated, so 50 gives 255 * 50 / 100.0 = 127.5, which becomes 127.
            color = new Color((byte)(255 * (int)(ValueConverter.ReadAttribute<MeasureValue?>(element, ns, StringTable.Z(-1806869933)) ?? default(MeasureValue)) / 100.0), (byte)(255 * (int)(ValueConverter.ReadAttribute<MeasureValue?>(element, ns, StringTable.Z(-1806844137)) ?? default(MeasureValue)) / 100.0), (byte)(255 * (int)(ValueConverter.ReadAttribute<MeasureValue?>(element, ns, StringTable.Z(-1806730283)) ?? default(MeasureValue)) / 100.0));
        }
        else if (name == StringTable.Z(-1806843953))
        {
            color = ValueConverter.ReadValueAttribute<Color?>(element, ns) ?? Color.Empty;
        }
        else if (name == StringTable.Z(-1806843967))
        {
            // The hue is divided by 360 and the two percentages by 100, so an input of 180, 50 and
            // 25 reaches izm as 0.5, 0.5 and 0.25.
            var hue = ValueConverter.ReadAttribute<double>(element, ns, StringTable.Z(-1806761203)) / 360;
            var saturation = (double)(ValueConverter.ReadAttribute<MeasureValue?>(element, ns, StringTable.Z(-1806844145)) ?? default(MeasureValue)) / 100.0;
            var lightness = (double)(ValueConverter.ReadAttribute<MeasureValue?>(element, ns, StringTable.Z(-1806844155)) ?? default(MeasureValue)) / 100.0;
            color = ColorConverter.izm(hue, saturation, lightness);
        }
        else if (name == StringTable.Z(-1806844108))
        {
            color = ValueConverter.ReadAttribute<Color?>(element, ns, StringTable.Z(-1806844037)) ?? Color.Empty;
        }
        else if (name == StringTable.Z(-1806844121))
        {
            ThemeColorKey themeKey = ValueConverter.ReadValueAttribute<ThemeColorKey?>(element, ns) ?? default(ThemeColorKey);
            // TryGetValue leaves color at default(Color) when the key is missing, and the IsEmpty
            // check below then decides whether modifiers still run.
            themeColors.TryGetValue(themeKey, out color);
        }
        else
        {
            return Color.Empty;
        }

        // Modifiers are applied only to a non-empty base color. Otherwise the empty color is
        // returned untouched.
        if (!color.IsEmpty)
        {
            foreach (XElement item in element.Elements())
            {
                string modifier = item.Name.LocalName;
                if (modifier == StringTable.Z(-1806844051))
                {
                    double tint = (double)(ValueConverter.ReadValueAttribute<MeasureValue?>(item, ns) ?? default(MeasureValue)) / 100.0;
                    ColorConverter.Z(color, out double hue, out double saturation, out double lightness);
                    // Moves lightness toward 1 by the share not covered by tint. With tint 0.6 and
                    // lightness 0.5, the result is 0.5 * 0.6 + 0.4 = 0.7.
                    lightness = lightness * tint + (1 - tint);
                    color = ColorConverter.izm(hue, saturation, lightness);
                }
                else if (modifier == StringTable.Z(-1806844062))
                {
                    var alpha = (double)(ValueConverter.ReadValueAttribute<MeasureValue?>(item, ns) ?? default(MeasureValue)) / 100.0;
                    if (invertAlpha) alpha = 1 - alpha;
                    // Only the alpha byte is replaced, and R, G and B are kept. A value of 40
                    // becomes 0.4, or 0.6 when inverted, which gives an alpha byte of 153.
                    color = new Color((byte)(255 * alpha), color.R, color.G, color.B);
                }
                else if (modifier == StringTable.Z(-1806844074) || modifier == StringTable.Z(-1806844086))
                {
                    double factor = (double)(ValueConverter.ReadValueAttribute<MeasureValue?>(item, ns) ?? default(MeasureValue)) / 100.0;
                    ColorConverter.Z(color, out double hue, out double saturation, out double lightness);
                    lightness *= factor;
                    color = ColorConverter.izm(hue, saturation, lightness);
                }
                else if (modifier == StringTable.Z(-1806844227))
                {
                    double offset = (double)(ValueConverter.ReadValueAttribute<MeasureValue?>(item, ns) ?? default(MeasureValue)) / 100.0;
                    ColorConverter.Z(color, out double hue, out double saturation, out double lightness);
                    // Adds the offset to lightness and caps the result at 1, so 0.8 plus an offset
                    // of 30 (0.3) gives 1.
                    lightness += offset;
                    if (lightness > 1) lightness = 1;
                    color = ColorConverter.izm(hue, saturation, lightness);
                }
            }
        }

        return color;
    }

    /// <summary>
    /// Combines a background and a foreground color under a shading pattern. When there is no
    /// foreground, it returns the background as is. Each color first comes from the reader helper
    /// and falls back to a plain attribute, then to Color.Empty.
    /// </summary>
    Color ReadShadedColor(XElement element)
    {
        var background = ReadLineColor(element)
             ?? ValueConverter.ReadAttribute<Color?>(element, WordNamespaces.gje, StringTable.Z(-1806761977))
             ?? Color.Empty;
        var foreground = ReadFillColor(element)
              ?? ValueConverter.ReadAttribute<Color?>(element, WordNamespaces.gje, StringTable.Z(-1806760965))
              ?? Color.Empty;


        if (foreground.IsEmpty) return background;

        // A missing or empty pattern leaves value at 0. That means a fully lightened foreground on
        // a plain background, or a blend weight of 0 otherwise.
        var pattern = ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.gje);
        int value = 0;
        if (!string.IsNullOrEmpty(pattern))
        {
            if (pattern.StartsWith(StringTable.Z(-1806854880)))
            {
                // After the prefix matches, the first three characters are dropped and the rest is
                // parsed as a percentage. If parsing fails, value stays 0.
                pattern = pattern.Substring(3);
                int.TryParse(pattern, out value);
            }
            else if (pattern == StringTable.Z(-1806759049))
                value = 100;
            else
                return background;
        }

        // On an empty, automatic or white background, the foreground is lightened toward white
        // instead of being blended. An automatic foreground is treated as black first.
        if (background.IsEmpty || background.IsAuto || background == Color.White)
        {
            if (foreground.IsAuto)
                foreground = Color.Black;

            double ratio = value / 100.0;
            ColorConverter.Z(foreground, out double hue, out double saturation, out double lightness);
            // Keeps ratio of the foreground's lightness and fills the rest toward 1. With value 25
            // and a lightness of 0.2, the result is 0.2 * 0.25 + 0.75 = 0.8.
            lightness = lightness * ratio + (1 - ratio);

            return ColorConverter.izm(hue, saturation, lightness);
        }

        if (foreground.IsAuto)
            return background;

        // On any other background, an automatic foreground leaves the background unchanged.
        // Otherwise both colors are passed to Blend with the pattern percentage as a 0–1 weight.
        return ColorAdjust.Blend(foreground, background, value / 100.0);
    }

    /// <summary>
    /// Reads one border line. A missing style becomes BorderStyle.Nil, and a missing color becomes
    /// Color.Empty.
    /// </summary>
    SingleBorder ReadSingleBorder(XElement element)
    {
        var style = ValueConverter.ReadValueAttribute<BorderStyle?>(element, WordNamespaces.gje);
        var color = ReadFillColor(element)
              ?? ValueConverter.ReadAttribute<Color?>(element, WordNamespaces.gje, StringTable.Z(-1806760965))
              ?? Color.Empty;
        // Spacing is clamped to the range 0 to 31, and a missing value counts as 0.
        var spacing = Math.Max(0, Math.Min(31, ValueConverter.ReadAttribute<double?>(element, WordNamespaces.gje, StringTable.Z(-1806755987)) ?? 0));
        // The raw width is clamped to 0–96 and then divided by 8, so the result lies between 0 and
        // 12. For example, 12 becomes 1.5 and 200 becomes 12.
        var width = Math.Max(Math.Min(ValueConverter.ReadAttribute<int?>(element, WordNamespaces.gje, StringTable.Z(-1806856268)) ?? 0, 96), 0) / 8.0;
        return new SingleBorder(style ?? BorderStyle.Nil, color, width, spacing);
    }

    /// <summary>
    /// Maps each recognised child to a border side and stores its line in borders. Children with
    /// unknown names are skipped. Left, right and inside-horizontal each accept two alternative
    /// element names.
    /// </summary>
    void ReadMultipleBorders(XElement element, MultipleBorders borders)
    {
        foreach (var item in element.Elements())
        {
            MultipleBorderTypes borderType;
            string name = item.Name.LocalName;
            if (name == StringTable.Z(-1806756622) || name == StringTable.Z(-1806761955))
                borderType = MultipleBorderTypes.Left;
            else if (name == StringTable.Z(-1806755062))
                borderType = MultipleBorderTypes.Top;
            else if (name == StringTable.Z(-1806756633) || name == StringTable.Z(-1806761967))
                borderType = MultipleBorderTypes.Right;
            else if (name == StringTable.Z(-1806759388))
                borderType = MultipleBorderTypes.Bottom;
            else if (name == StringTable.Z(-1806844264) || name == StringTable.Z(-1806844278))
                borderType = MultipleBorderTypes.InsideHorizontal;
            else if (name == StringTable.Z(-1806844164))
                borderType = MultipleBorderTypes.InsideVertical;
            else if (name == StringTable.Z(-1806844240))
                borderType = MultipleBorderTypes.DiagonalDown;
            else if (name == StringTable.Z(-1806844252))
                borderType = MultipleBorderTypes.DiagonalUp;
            else
                continue;

            var border = ReadSingleBorder(item);
            // The single border is read in full and its four parts are handed to SetBorders for
            // the chosen side.
            borders.SetBorders(borderType, border.Style, border.Color, border.Width, border.Spacing);
        }
    }

    /// <summary>
    /// Every element yielded by XmlHelper.Z for the column name is read as a TableColumn and
    /// appended in document order.
    /// </summary>
    void ReadTableColumns(XElement element, Tables.TableColumnCollection columns)
    {
        foreach (var columnElement in XmlHelper.Z(element, XName.Get(StringTable.Z(-1806844178), WordNamespaces.gje.NamespaceName)))
        {
            var column = ValueConverter.ReadElement<Tables.TableColumn>(columnElement, WordNamespaces.gje);
            columns.Add(column);
        }
    }

    /// <summary>
    /// Sends each known child to the matching reader. Character, paragraph, row and table formats
    /// are filled in place on the objects format already holds. The cell format is instead assigned
    /// a new value.
    /// </summary>
    void ReadTableStyleFormat(XElement element, Tables.TableStyleFormat format)
    {
        foreach (var child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == StringTable.Z(-1806858719))
            {
                ReadCharacterFormat(child, format.CharacterFormat);
            }
            else if (name == StringTable.Z(-1806858709))
            {
                ReadParagraphFormat(child, format.ParagraphFormat);
            }
            else if (name == StringTable.Z(-1806858619))
            {
                // A fresh builder is filled first, and format.CellFormat is taken from builder.Z()
                // only after ReadCellFormat has run over it.
                CellFormatBuilder cellFormatBuilder = new CellFormatBuilder();
                ReadCellFormat(child, cellFormatBuilder);
                format.CellFormat = cellFormatBuilder.Z();
            }
            else if (name == StringTable.Z(-1806858739))
            {
                ReadRowFormat(child, format.RowFormat);
            }
            else if (name == StringTable.Z(-1806858665))
            {
                // Null positioning makes ReadTableFormat skip any floating-position child inside a
                // style.
                ReadTableFormat(child, format.TableFormat, null);
            }
        }
    }

    /// <summary>
    /// Collects the four side values. A side stays null unless its child is present and measured in
    /// points.
    /// </summary>
    Padding ReadTablePadding(XElement element)
    {
        double? left = null;
        double? top = null;
        double? right = null;
        double? bottom = null;

        foreach (var child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == StringTable.Z(-1806756622) || name == StringTable.Z(-1806761955))
            {
                var width = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                // Widths in any unit other than points are ignored, so a percentage or automatic
                // width leaves this side null.
                if (width.Unit != Tables.TableWidthUnit.Point) continue;
                left = width.Value;
            }
            else if (name == StringTable.Z(-1806755062))
            {
                var width = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                if (width.Unit != Tables.TableWidthUnit.Point) continue;
                top = width.Value;
            }
            else if (name == StringTable.Z(-1806756633) || name == StringTable.Z(-1806761967))
            {
                var width = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                if (width.Unit != Tables.TableWidthUnit.Point) continue;
                right = width.Value;
            }
            else if (name == StringTable.Z(-1806759388))
            {
                var width = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                if (width.Unit != Tables.TableWidthUnit.Point) continue;
                bottom = width.Value;
            }
        }
        return new Padding(left, top, right, bottom);
    }

    /// <summary>
    /// Fills a table format from its children. Positioning may be null, and then floating-position
    /// data is skipped. Sizes in a unit other than points are ignored.
    /// </summary>
    void ReadTableFormat(XElement element, Tables.TableFormat format, Tables.FloatingTablePositioning positioning)
    {
        foreach (var child in element.Elements())
        {
            string name = child.Name.LocalName;
            if (name == StringTable.Z(-1806847560))
            {
                format.PreferredWidth = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806844192))
            {
                format.Alignment = ValueConverter.ReadValueAttribute<HorizontalAlignment>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806844201))
            {
                format.BackgroundColor = ReadShadedColor(child);
            }
            else if (name == StringTable.Z(-1806844211))
            {
                var layout = ValueConverter.ReadAttribute<AutoFitMode>(child, WordNamespaces.gje, StringTable.Z(-1806740098));
                // The table is set to resize only when the layout attribute reads autofit. Any
                // other layout, including the default, sets the flag to false.
                format.AutomaticallyResizeToFitContents = layout == AutoFitMode.autofit;
            }
            else if (name == StringTable.Z(-1806844355))
            {
                ReadMultipleBorders(child, format.Borders);
            }
            else if (name == StringTable.Z(-1806844389))
            {
                format.RowBandSize = ValueConverter.ReadValueAttribute<int>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806844415))
            {
                format.ColumnBandSize = ValueConverter.ReadValueAttribute<int>(child, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806844372))
            {
                format.DefaultCellPadding = ReadTablePadding(child);
            }
            else if (name == StringTable.Z(-1806844313))
            {
                var spacing = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                if (spacing.Unit != Tables.TableWidthUnit.Point) continue;
                format.DefaultCellSpacing = spacing.Value;
            }
            else if (name == StringTable.Z(-1806844334))
            {
                var indent = ValueConverter.ReadElement<Tables.TableWidth>(child, WordNamespaces.gje);
                if (indent.Unit != Tables.TableWidthUnit.Point) continue;
                format.IndentFromLeft = indent.Value;
            }
            else if (name == StringTable.Z(-1806844347))
            {
                if (positioning is null)
                    continue;
                // The four distances are read as whole twips and wrapped in a Padding marked with
                // the twip unit.
                var distanceLeft = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847600));
                var distanceTop = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847491));
                var distanceRight = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847509));
                var distanceBottom = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847529));
                var distanceFromText = new Padding(distanceLeft, distanceTop, distanceRight, distanceBottom, LengthUnit.Twip);
                // If an anchor attribute is missing, the vertical anchor defaults to margin and
                // the horizontal one to text.
                var verticalAnchor = (VerticalPositionAnchor)(ValueConverter.ReadAttribute<VerticalAnchorType?>(child, WordNamespaces.gje, StringTable.Z(-1806847550)) ?? VerticalAnchorType.margin);
                var horizontalAnchor = (HorizontalPositionAnchor)(ValueConverter.ReadAttribute<HorizontalAnchorType?>(child, WordNamespaces.gje, StringTable.Z(-1806847695)) ?? HorizontalAnchorType.text);
                VerticalPosition verticalPosition;
                var verticalType = ValueConverter.ReadAttribute<VerticalPositionType?>(child, WordNamespaces.gje, StringTable.Z(-1806847712));
                // A named position type takes precedence. Only when it is absent is a numeric
                // offset read.
                if (verticalType is not null)
                    verticalPosition = new VerticalPosition(verticalType.Value, verticalAnchor);
                else
                {
                    // The offset is read in twips and divided by 20 to get points, so 1440 becomes
                    // 72 points.
                    var verticalOffset = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847728)) / 20.0;
                    verticalPosition = new VerticalPosition(verticalOffset, LengthUnit.Point, verticalAnchor);
                }
                HorizontalPosition horizontalPosition;
                var horizontalType = ValueConverter.ReadAttribute<HorizontalPositionType?>(child, WordNamespaces.gje, StringTable.Z(-1806847740));
                if (horizontalType is not null)
                    horizontalPosition = new HorizontalPosition(horizontalType.Value, horizontalAnchor);
                else
                {
                    var horizontalOffset = ValueConverter.ReadAttribute<int>(child, WordNamespaces.gje, StringTable.Z(-1806847628)) / 20.0;
                    horizontalPosition = new HorizontalPosition(horizontalOffset, LengthUnit.Point, horizontalAnchor);
                }

                // All three positioning values are written together, and only when the
                // floating-position child was present.
                positioning.DistanceFromText = distanceFromText;
                positioning.HorizontalPosition = horizontalPosition;
                positioning.VerticalPosition = verticalPosition;
            }
            else if (name == StringTable.Z(-1806847571))
            {
                var styleId = ValueConverter.ReadValueAttribute<string>(child, WordNamespaces.gje);
                // A style is applied only when its id is non-empty, present in styles, and of
                // table type. Any other reference leaves format.Style as it was.
                if (string.IsNullOrEmpty(styleId) || !styles.ContainsKey(styleId)) continue;
                var style = styles[styleId];
                if (style.StyleType != StyleType.Table) continue;
                format.Style = style as Tables.TableStyle;
            }
            else if (name == StringTable.Z(-1806847586))
            {
                format.StyleOptions = ValueConverter.ReadElement<Tables.TableStyleOptions>(child, WordNamespaces.gje);
            }
        }
    }

    /// <summary>
    /// Writes cell properties onto the object returned by builder.Z(). The three remaining children
    /// are passed through the builder's Z and u overloads, which are chosen by argument type.
    /// </summary>
    void ReadCellFormat(XElement element, CellFormatBuilder builder)
    {
        var field = builder.Z();
        foreach (var item in element.Elements())
        {
            string name = item.Name.LocalName;
            if (name == StringTable.Z(-1806844201))
            {
                field.BackgroundColor = ReadShadedColor(item);
            }
            else if (name == StringTable.Z(-1806847650))
            {
                ReadMultipleBorders(item, field.Borders);
            }
            else if (name == StringTable.Z(-1806847666))
            {
                // A missing value counts as true, so a bare element turns fitting on.
                field.FitText = ValueConverter.ReadValueAttribute<bool?>(item, WordNamespaces.gje) ?? true;
            }
            else if (name == StringTable.Z(-1806847810))
            {
                field.Padding = ReadTablePadding(item);
            }
            else if (name == StringTable.Z(-1806847640))
            {
                field.PreferredWidth = ValueConverter.ReadElement<Tables.TableWidth>(item, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806847822))
            {
                // When no direction value is given, the text direction falls back to left to
                // right.
                field.TextDirection = ValueConverter.ReadValueAttribute<TextDirection?>(item, WordNamespaces.gje) ?? TextDirection.LeftToRight;
            }
            else if (name == StringTable.Z(-1806847842))
            {
                field.VerticalAlignment = ValueConverter.ReadValueAttribute<VerticalAlignment>(item, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806847868))
            {
                // The stored flag is the negation of the read value. A bare element or a true
                // value gives WrapText false, and only an explicit false gives true.
                field.WrapText = !(ValueConverter.ReadValueAttribute<bool?>(item, WordNamespaces.gje) ?? true);
            }
            else if (name == StringTable.Z(-1806847855))
            {
                // A missing merge value falls back to CellMergeMode.@continue, and the same
                // fallback is used for the call to u below.
                builder.Z(ValueConverter.ReadValueAttribute<CellMergeMode?>(item, WordNamespaces.gje) ?? CellMergeMode.@continue);
            }
            else if (name == StringTable.Z(-1806847753))
            {
                builder.u(ValueConverter.ReadValueAttribute<CellMergeMode?>(item, WordNamespaces.gje) ?? CellMergeMode.@continue);
            }
            else if (name == StringTable.Z(-1806847766))
            {
                // A missing count falls back to 1.
                builder.Z(ValueConverter.ReadValueAttribute<int?>(item, WordNamespaces.gje) ?? 1);
            }
        }
    }

    /// <summary>
    /// Fills a row format in place. A flag element without a value counts as true, and missing grid
    /// counts count as 0.
    /// </summary>
    void ReadRowFormat(XElement element, Tables.TableRowFormat format)
    {
        foreach (var item in element.Elements())
        {
            string name = item.Name.LocalName;
            if (name == StringTable.Z(-1806847781))
            {
                // The page-break flag is stored inverted. A bare element therefore disallows
                // breaking across pages, and only an explicit false allows it.
                format.AllowBreakAcrossPages = !(ValueConverter.ReadValueAttribute<bool?>(item, WordNamespaces.gje) ?? true);
            }
            else if (name == StringTable.Z(-1806847797))
            {
                format.Height = ValueConverter.ReadElement<Tables.TableRowHeight>(item, WordNamespaces.gje);
            }
            else if (name == StringTable.Z(-1806847940))
            {
                // Once this element is present, the flag is set to true without reading any value
                // it carries.
                format.RepeatOnEachPage = true;
            }
            else if (name == StringTable.Z(-1806847956))
            {
                format.GridBefore = ValueConverter.ReadValueAttribute<int?>(item, WordNamespaces.gje) ?? 0;
            }
            else if (name == StringTable.Z(-1806847973))
            {
                format.GridAfter = ValueConverter.ReadValueAttribute<int?>(item, WordNamespaces.gje) ?? 0;
            }
            else if (name == StringTable.Z(-1806759481))
            {
                // A bare element marks the row as hidden.
                format.Hidden = ValueConverter.ReadValueAttribute<bool?>(item, WordNamespaces.gje) ?? true;
            }
        }
    }

    /// <summary>
    /// Reads tab stops in document order and appends them to tabStops.
    /// </summary>
    void ReadTabStops(XElement element, TabStopCollection tabStops)
    {
        foreach (var tabElement in XmlHelper.Z(element, XName.Get(StringTable.Z(-1806854577), WordNamespaces.gje.NamespaceName)))
        {
            var tabStop = ValueConverter.ReadElement<TabStop>(tabElement, WordNamespaces.gje);
            // A stop whose position lies outside ±1584.05 is dropped instead of added.
            if (tabStop.Position < -1584.05 || tabStop.Position > 1584.05)
                continue;

            tabStops.Add(tabStop);
        }
    }

    void ReadParagraphFormat(XElement element, ParagraphFormat format)
    {
        // Reuses the paragraph-properties reader and discards its character, list,
        // alternative-node and revision outputs. Both trailing arguments are passed as null.
        ReadParagraphProperties(element, format,
            out CharacterFormat _,
            out ListFormat _,
            out AltNodeResult _,
            out Revision _,
            null,
            null);
    }
}
