/*
 * Reads DrawingML drawings and table-cell formatting out of DOCX XML into the document model.
 * ReadDrawingShape takes a drawing element and builds a floating or inline layout from its
 * wp-namespace children. It picks a supported branch of any alternate content and hands the first
 * graphic it finds to ReadShape, which builds a group, a connection shape or a picture through nbt
 * or nbu. Theme colours come from the nbk lookup, which GetTableCellFill, GetTableCellTint and
 * GetColorFromNode all read. GetTableCellColor combines a fill and a pattern colour by a pattern
 * percentage, and GetTableCellBorder turns a border element into a SingleBorder with widths in
 * points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Utils;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        #region Drawing

        // §20.4 "DrawingML - Main"

        private ShapeBase ReadShape(XElement xmlShape)
        {
            // Dispatches on the local name alone, so the namespace is not checked. An unrecognised
            // name returns null, and ReadDrawingShape then keeps looking at later graphic
            // elements.
            switch (xmlShape.Name.LocalName)
            {
                // Group shape
                case S._uni:
                // Two name constants lead to the same group handling. The zero-size layout is a
                // placeholder that ReadDrawingShape replaces, but it first reads shape.Layout.Size
                // to fit proportions, so that size only matters if nbt changes it.
                case S._b:
                    {
                        // The group and the element are handed to nbt, and the group is returned
                        // whatever nbt leaves in it.
                        ShapeGroup shapeGroup = new ShapeGroup(naj, new GroupLayout(new Point(0, 0), new Size(0, 0)));
                        nbt(xmlShape, shapeGroup);
                        return shapeGroup;
                    }
                // Connection shape
                case S._uni_1:
                case S._b_1:
                    {
                        // Same zero-size placeholder layout as the group case; the final layout is
                        // assigned by the caller.
                        Shape shape = new Shape(naj, new GroupLayout(new Point(0, 0), new Size(0, 0)));
                        // The outline fill starts empty here, before nbu reads the element.
                        shape.Outline.Fill.SetEmpty();
                        nbu(xmlShape, shape);
                        return shape;
                    }
                // Picture
                case S._uni_2:
                    {
                        // Built like the group, with a placeholder layout, and passed to nbt.
                        Picture picture = new Picture(naj, new GroupLayout(new Point(0, 0), new Size(0, 0)));
                        nbt(xmlShape, picture);
                        return picture;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Общий метод: как читать графическую фигуру (встроенную или плавающую) и её размещение
        /// </summary>
        private ShapeBase ReadDrawingShape(XElement xmlShape)
        {
            // Only the first child element is examined. Its children carry the layout data and the
            // graphic, and with no child element the drawing yields null.
            XElement xmlShapeRoot = xmlShape.Elements().FirstOrDefault();
            if (xmlShapeRoot == null)
                return null;

            // Для графических фигур, поимо общих свойств, парсим ещё параметры обрамления.
            FloatingLayout floatingLayout = null;
            bool useSimplePosition = false;
            // Only the anchor form gets a FloatingLayout. For any other root floatingLayout stays
            // null, every wp case that needs it is skipped, and the result gets an InlineLayout.
            if (xmlShapeRoot.Name.LocalName == S._b_2)
            {
                // The default positions and size are placeholders. Position children found during
                // the walk overwrite the positions, and the fitted extent overwrites the size at
                // the end.
                floatingLayout = new FloatingLayout(
                    default(HorizontalPosition),
                    default(VerticalPosition),
                    default(Size));

                // §20.4.2.3 "anchor (Anchor for Floating DrawingML Object)"

                floatingLayout.AllowOverlap = xmlShapeRoot.GetAttr<bool>(S._uni_3);

                // This flag gives the starting wrapping style; any wrap element met later in the
                // walk overwrites it.
                if (xmlShapeRoot.GetAttr<bool>(S._uni_4))
                    floatingLayout.WrappingStyle = WrappingStyle.BehindText;
                else
                    floatingLayout.WrappingStyle = WrappingStyle.InFrontOfText;

                floatingLayout.LayoutInCell = xmlShapeRoot.GetAttr<bool>(S._uni_5);
                floatingLayout.ZOrder = xmlShapeRoot.GetAttr<int>(S._uni_6);

                // Remembered so that the simple-position child below is honoured only when this
                // flag is set.
                useSimplePosition = xmlShapeRoot.GetAttr<bool>(S._uni_7);

                // Each distance attribute is read as a long, narrowed to int and converted from
                // EMU to points. At the standard 12700 EMU per point, 114300 EMU gives 9 points.
                // The attributes are read bottom, left, right, top, but Padding takes them as
                // left, top, right, bottom.
                double distBottom = ((int)xmlShapeRoot.GetAttr<long>(S._uni_63)).ToPoint(LengthUnit.Emu);
                double distLeft = ((int)xmlShapeRoot.GetAttr<long>(S._uni_64)).ToPoint(LengthUnit.Emu);
                double distRight = ((int)xmlShapeRoot.GetAttr<long>(S._uni_65)).ToPoint(LengthUnit.Emu);
                double distTop = ((int)xmlShapeRoot.GetAttr<long>(S._uni_66)).ToPoint(LengthUnit.Emu);
                floatingLayout.DistanceFromText = new Padding(distLeft, distTop, distRight, distBottom);
            }

            ShapeBase shape = null;
            string description = null;
            Size extent = new Size(0, 0);

            // Iterative walk over the root's children without recursion. node is the current
            // sibling, and stackNodes holds the alternate-content elements whose chosen branch is
            // being walked, so that the walk can resume after them.
            XNode node = xmlShapeRoot.FirstNode;
            var stackNodes = new Stack<XNode>();
            while (true)
            {
                // Text, comment and other non-element nodes are skipped.
                while (node != null && !(node is XElement))
                    node = node.NextNode;

                if (node == null)
                {
                    // When the outer level runs out of siblings the walk ends. Otherwise it
                    // resumes with the sibling after the alternate-content element that was
                    // entered.
                    if (stackNodes.Count == 0)
                        break;

                    node = stackNodes.Peek().NextNode;
                    stackNodes.Pop();
                    continue;
                }

                XElement xmlElement = node as XElement;

                // wp-namespace elements set layout and description, and a-namespace elements may
                // supply the graphic. Elements matched by local name as alternate content are
                // descended into, and any other element is passed over without looking at its
                // children.
                if (xmlElement.Name.Namespace.Equals(xmlns.wp))
                {
                    switch (xmlElement.Name.LocalName)
                    {
                        // Simple positioning coordinates
                        case S._uni_7:
                            // Applies only to an anchor whose simple-position flag was set, and
                            // both coordinates are taken relative to the page.
                            if (!((floatingLayout != null) && useSimplePosition))
                                break;
                            double horizontalColumn = xmlElement.GetAttr<int>(S._b_4).ToPoint(LengthUnit.Emu);
                            double verticalPage = xmlElement.GetAttr<int>(S._b_5).ToPoint(LengthUnit.Emu);

                            HorizontalPosition horizontalPosition = new HorizontalPosition(horizontalColumn,
                                LengthUnit.Point, HorizontalPositionAnchor.Page);

                            VerticalPosition verticalPosition = new VerticalPosition(verticalPage,
                                LengthUnit.Point, VerticalPositionAnchor.Page);

                            floatingLayout.HorizontalPosition = horizontalPosition;
                            floatingLayout.VerticalPosition = verticalPosition;
                            break;

                        // Horizontal positioning
                        case S._uni_12:
                            if (floatingLayout == null)
                                break;
                            // The anchor defaults to Page when the attribute is missing. Only the
                            // first child is read: one constant gives a named
                            // HorizontalPositionType, which wins, and the other gives an offset.
                            // With neither, the position becomes an offset of 0 points.
                            HorizontalPositionAnchor horizontalAnchor = xmlElement.GetAttr<HorizontalPositionAnchor?>(S._uni_14) ?? HorizontalPositionAnchor.Page;
                            HorizontalPositionType? horizontalType = null;
                            double horizontalOffset = 0.0;
                            XElement element1 = xmlElement.Elements().FirstOrDefault();
                            if (element1 != null)
                            {
                                string localName = element1.Name.LocalName;
                                if (localName == S._uni_15)
                                {
                                    horizontalType = element1.Value.StringAsT<HorizontalPositionType?>();
                                }
                                else if (localName == S._b_6)
                                {
                                    // The offset text is parsed as an EMU integer and converted to
                                    // points.
                                    horizontalOffset = xmlElement.Value.StringAsT<int>().ToPoint(LengthUnit.Emu);
                                }
                            }
                            if (horizontalType.HasValue)
                            {
                                floatingLayout.HorizontalPosition = new HorizontalPosition(horizontalType.Value, horizontalAnchor);
                                break;
                            }
                            floatingLayout.HorizontalPosition = new HorizontalPosition(horizontalOffset, LengthUnit.Point, horizontalAnchor);
                            break;

                        // Vertical positioning
                        case S._uni_16:
                            if (floatingLayout == null)
                                break;

                            // Mirrors the horizontal case: the anchor defaults to Page, a named
                            // type wins over an offset, and the fallback is 0 points.
                            VerticalPositionAnchor verticalPositionAnchor =
                                xmlElement.GetAttr<VerticalPositionAnchor?>(S._uni_14) ?? VerticalPositionAnchor.Page;

                            VerticalPositionType? verticalPositionType = null;
                            double verticalPositionOffset = 0.0;

                            XElement verticalElement = xmlElement.Elements().FirstOrDefault();
                            if (verticalElement != null)
                            {
                                switch (verticalElement.Name.LocalName)
                                {
                                    case S._uni_15:
                                        verticalPositionType = verticalElement.Value.StringAsT<VerticalPositionType?>();
                                        break;

                                    case S._b_6:
                                        verticalPositionOffset = xmlElement.Value.StringAsT<int>().ToPoint(LengthUnit.Emu);
                                        break;
                                }
                            }

                            if (verticalPositionType != null)
                            {
                                floatingLayout.VerticalPosition =
                                    new VerticalPosition(verticalPositionType.Value, verticalPositionAnchor);
                            }
                            else
                            {
                                floatingLayout.VerticalPosition =
                                    new VerticalPosition(verticalPositionOffset,
                                    LengthUnit.Point, verticalPositionAnchor);
                            }
                            break;

                        // §20.4.2.7 "extent (Drawing Object Size)"
                        case S._uni_17:
                            // The extent is stored for floating and inline drawings alike and
                            // becomes the box the final size is fitted into. For example, 1270000
                            // by 635000 EMU gives 100 by 50 points.
                            double width = xmlElement.GetAttr<int>(S._b_7).ToPoint(LengthUnit.Emu);
                            double height = xmlElement.GetAttr<int>(S._b_8).ToPoint(LengthUnit.Emu);
                            extent = new Size(width, height);
                            break;

                        // §20.4.2.8 "effectExtent (Effect Extent)"
                        case S._uni_18:
                            // Effect extents are kept only for floating layouts.
                            if (floatingLayout == null)
                                break;

                            double left = xmlElement.GetAttr<int>(S._uni_19).ToPoint(LengthUnit.Emu);
                            double top = xmlElement.GetAttr<int>(S._uni_20).ToPoint(LengthUnit.Emu);
                            double right = xmlElement.GetAttr<int>(S._uni_21).ToPoint(LengthUnit.Emu);
                            double bottom = xmlElement.GetAttr<int>(S._uni_22).ToPoint(LengthUnit.Emu);

                            floatingLayout.Effects = new Padding(left, top, right, bottom);
                            break;

                        // §20.4.2.6 "docPr (Non-Visual Drawing Properties)"
                        case S._uni_23:
                            // The description is held until the end and applied only if a shape
                            // was found.
                            description = xmlElement.GetAttr<string>(S._uni_24);
                            break;

                        // §20.4.2.15 "wrapSquare (Square Wrapping)"
                        case S._uni_25:
                            if (floatingLayout == null)
                                break;

                            floatingLayout.WrappingStyle = WrappingStyle.Square;
                            // The wrap side defaults to Both when the attribute is missing; the
                            // same default applies to the other wrap styles.
                            floatingLayout.WrapSide = xmlElement.GetAttr<WrapSide?>(S._uni_26) ?? WrapSide.Both;
                            break;

                        // §20.4.2.16 "wrapThrough (Through Wrapping)"
                        case S._uni_27:
                            if (floatingLayout == null)
                                break;

                            floatingLayout.WrappingStyle = WrappingStyle.Through;
                            floatingLayout.WrapSide = xmlElement.GetAttr<WrapSide?>(S._uni_26) ?? WrapSide.Both;
                            break;

                        // §20.4.2.17 "wrapTight (Tight Wrapping)"
                        case S._uni_28:
                            if (floatingLayout == null)
                                break;

                            floatingLayout.WrappingStyle = WrappingStyle.Tight;
                            floatingLayout.WrapSide = xmlElement.GetAttr<WrapSide?>(S._uni_26) ?? WrapSide.Both;

                            // The polygon is looked up by qualified name first, then by local name
                            // alone, so a polygon in another namespace is still found. Without a
                            // polygon the style stays Tight with no polygon set.
                            XElement xmlWrapPolygon = xmlElement.Element_withoutNS(XName.Get("wrapPolygon", xmlns.wp.NamespaceName));
                            if (xmlWrapPolygon == null)
                                xmlWrapPolygon = xmlElement.Elements().FirstOrDefault(x => x.Name.LocalName == "wrapPolygon");
                            if (xmlWrapPolygon == null)
                                break;

                            // The polygon element is converted by the one-argument nbt overload.
                            floatingLayout.WrapPolygon = nbt(xmlWrapPolygon);
                            break;

                        // §20.4.2.18 "wrapTopBottom (Top and Bottom Wrapping)"
                        case S._uni_29:
                            if (floatingLayout == null)
                                break;

                            floatingLayout.WrappingStyle = WrappingStyle.TopAndBottom;
                            floatingLayout.WrapSide = xmlElement.GetAttr<WrapSide?>(S._uni_26) ?? WrapSide.Both;
                            break;

                        // Non-visual graphic frame properties
                        case S._uni_67:
                            if (floatingLayout == null)
                                break;

                            // The aspect-ratio lock is read only for floating layouts; for inline
                            // drawings it is ignored.
                            XElement xElementAspectRatioLocked =
                                xmlElement.Element_withoutNS(XName.Get(S._uni_31, xmlns.a.NamespaceName));
                            if (xElementAspectRatioLocked != null)
                            {
                                // Specifies that the drawing object is restricted in its aspect ratio. When this attribute
                                // is specified, the drawing object client can ensure that resizing of the drawing shape maintains
                                // the current aspect ratio. Its absence denotes that no restrictions are required to preserve 
                                // the current aspect ratio when resizing the drawing shape.
                                floatingLayout.AspectRatioLocked = xElementAspectRatioLocked.GetAttr<bool>(S._uni_32);
                            }
                            break;

                        default:
                            break;
                    }
                }
                else if (xmlElement.Name.Namespace.Equals(xmlns.a))
                {
                    // Графические данные: читаем первую найденную фигуру
                    if (shape == null)
                    {
                        // Runs only while no shape has been found. The first S._uni_34 child is
                        // taken and its first child element goes to ReadShape, so once one graphic
                        // succeeds, later ones are ignored.
                        XElement xElement2 =
                            xmlElement.Elements(XName.Get(S._uni_34, xmlns.a.NamespaceName)).FirstOrDefault();
                        if (xElement2 != null)
                        {
                            XElement xElement3 = xElement2.Elements().FirstOrDefault();
                            if (xElement3 != null)
                                shape = ReadShape(xElement3);
                        }
                    }
                }
                else if (xmlElement.Name.LocalName == S._uni_35)
                {
                    // Выбор поддерживаемого варианта альтернативного содержимого
                    XElement xElement4 = null;
                    // Choices are tried in document order. The first choice whose namespace
                    // attribute is listed in SupportedNamespaces wins, and an element matching the
                    // other constant is accepted unconditionally if it comes first.
                    foreach (XElement xAlernateContent in xmlElement.Elements())
                    {
                        if (xAlernateContent.Name.LocalName == S._uni_36)
                        {
                            string attrMarkupCompatibilityNamespace = DocX.DocXProperty.GetAttr<string>(xAlernateContent, S._uni_37);

                            if (!string.IsNullOrEmpty(attrMarkupCompatibilityNamespace) &&
                                xmlns.SupportedNamespaces.ContainsKey(attrMarkupCompatibilityNamespace))
                            {
                                xElement4 = xAlernateContent;

                                break;
                            }
                        }
                        else if (xAlernateContent.Name.LocalName == S._uni_38)
                        {
                            xElement4 = xAlernateContent;
                            break;
                        }
                    }

                    if (xElement4 != null)
                    {
                        // The alternate-content element is pushed so that its NextNode is where
                        // the walk resumes. If no branch qualified, the walk just moves past it
                        // without descending.
                        stackNodes.Push(xmlElement);
                        node = xElement4.FirstNode;
                        continue;
                    }
                }

                // This is reached for every element not descended into, including handled wp and a
                // elements.
                node = node.NextNode;
            }

            // Формируем графическую фигуру:
            if (shape != null)
            {
                // Подгоняем размер экстента под пропорции фигуры.
                Size shapeSize = shape.Layout.Size;

                // The extent is fitted to the shape's own proportions by keeping its shorter side.
                // For a 200 by 100 extent and a 40 by 30 shape, the height stays 100 and the width
                // becomes 100 * 40 / 30 ≈ 133.3. Equal sides take the else branch, so 100 by 100
                // with the same shape gives a height of 75.
                Size CalculatedExtent = extent;

                if (CalculatedExtent.Height < CalculatedExtent.Width)
                {
                    if (shapeSize.Height != 0)
                        CalculatedExtent = new Size(CalculatedExtent.Height * shapeSize.Width / shapeSize.Height,
                            CalculatedExtent.Height);
                }
                else
                {
                    // Защита от деления на 0:
                    if (shapeSize.Width != 0)
                        CalculatedExtent = new Size(CalculatedExtent.Width, CalculatedExtent.Width * shapeSize.Height /
                            shapeSize.Width);
                }

                // A floating drawing gets the fitted size inside its FloatingLayout; any other
                // drawing gets an InlineLayout of that size.
                if (floatingLayout != null)
                {
                    floatingLayout.Size = CalculatedExtent;
                    shape.Layout = floatingLayout;
                }
                else
                    shape.Layout = new InlineLayout(CalculatedExtent);

                if (description != null)
                    shape.Description = description;

                return shape;
            }

            return null;
        }

        /// <summary>
        /// Чтение цвета темы с учётом затемнения и осветления (используется для заливки)
        /// </summary>
        private Color? GetTableCellFill(XElement xmlElement)
        {
            Color result;

            // Returns null when the theme-colour attribute is missing or not found in nbk, which
            // lets GetTableCellColor fall back to a plain colour attribute. The first hex
            // attribute darkens the colour and the second then lightens it, in that order.
            ST_ThemeColor? color = xmlElement.GetAttr<ST_ThemeColor?>(xmlns.w, S._uni_39);
            if (color.HasValue && nbk.TryGetValue(color.Value, out result))
            {
                string hex = xmlElement.GetAttr<string>(xmlns.w, S._uni_40);
                if (!string.IsNullOrEmpty(hex))
                {
                    // The hex value is divided by 255 and scales HSL lightness. A value of 255
                    // leaves the lightness unchanged and 0 drives it to black.
                    double normValue = DocXProperty.ST_HexNumber_R(hex) / 255.0;
                    ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                    l *= normValue;
                    result = ColorConverter.HSLToRGB(h, s, l);
                }

                hex = xmlElement.GetAttr<string>(xmlns.w, S._uni_41);
                if (!string.IsNullOrEmpty(hex))
                {
                    double normValue = DocXProperty.ST_HexNumber_R(hex) / 255.0;
                    ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                    // Lightness moves toward 1 by the remaining fraction. With l = 0.4 and
                    // normValue = 0.5 the result is 0.4 * 0.5 + 0.5 = 0.7, and normValue = 0 gives
                    // full lightness.
                    l = l * normValue + (1 - normValue);
                    result = ColorConverter.HSLToRGB(h, s, l);
                }

                return result;
            }
            return null;
        }

        /// <summary>
        /// Чтение цвета темы с учётом затемнения и осветления (используется для цвета узора)
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        private Color? GetTableCellTint(XElement xmlElement)
        {
            Color result;

            // Same darken-then-lighten maths as GetTableCellFill, but on a different set of
            // attributes. Its result serves as the pattern colour in GetTableCellColor and as the
            // border colour in GetTableCellBorder.
            ST_ThemeColor? color = xmlElement.GetAttr<ST_ThemeColor?>(xmlns.w, S._uni_42);
            if (color.HasValue && nbk.TryGetValue(color.Value, out result))
            {
                string hex = xmlElement.GetAttr<string>(xmlns.w, S._uni_43);
                if (!string.IsNullOrEmpty(hex))
                {
                    double normValue = DocXProperty.ST_HexNumber_R(hex) / 255.0;
                    ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                    l *= normValue;
                    result = ColorConverter.HSLToRGB(h, s, l);
                }

                hex = xmlElement.GetAttr<string>(xmlns.w, S._uni_44);
                if (!string.IsNullOrEmpty(hex))
                {
                    double normValue = DocXProperty.ST_HexNumber_R(hex) / 255.0;
                    ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                    l = l * normValue + (1 - normValue);
                    result = ColorConverter.HSLToRGB(h, s, l);
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// I. Получение цвета, указанного в XELEMENT:
        /// ТАБЛИЦА ЦВЕТОВ + GetColorFromNode
        /// </summary>
        private Color GetColorFromNode(XElement xmlElement, XNamespace xmlns, bool darkenMode)
        {
            // A null element or an unrecognised element name returns Color.Empty without applying
            // any effects.
            if (xmlElement == null)
                return Color.Empty;

            Color result = Color.Empty;

            switch (xmlElement.Name.LocalName)
            {
                // RGB color given in percentages
                case S._uni_45:
                    // Each channel percentage is scaled to 0..255 and truncated by the byte cast,
                    // so 50 gives 127.
                    byte r = (byte)(255 * (int)xmlElement.GetAttr<ST_Percentage?>(xmlns, S._b_9).GetValueOrDefault() / 100.0);
                    byte g = (byte)(255 * (int)xmlElement.GetAttr<ST_Percentage?>(xmlns, S._a_1).GetValueOrDefault() / 100.0);
                    byte b = (byte)(255 * (int)xmlElement.GetAttr<ST_Percentage?>(xmlns, S._ab).GetValueOrDefault() / 100.0);
                    result = new Color(r, g, b);
                    break;

                // RGB color given as a value
                case S._uni_46:
                    // A missing or unparsed value yields Color.Empty, which also skips the effects
                    // below.
                    result = xmlElement.GetValAttr<Color?>(xmlns).GetValueOrDefault(Color.Empty);
                    break;

                // Hue, Saturation, Luminance Color Model
                case S._uni_47:
                    {
                        // Hue is normalised from degrees, so 180 gives 0.5, and the saturation and
                        // luminance percentages are divided by 100.
                        double h = xmlElement.GetAttr<double>(xmlns, S._ac) / 360.0;
                        double s = (double)xmlElement.GetAttr<ST_Percentage?>(xmlns, S._uni_48).GetValueOrDefault() / 100;
                        double l = (double)(xmlElement.GetAttr<ST_Percentage?>(xmlns, S._uni_49).GetValueOrDefault()) / 100;
                        result = ColorConverter.HSLToRGB(h, s, l);
                        break;
                    }

                // Color given by an attribute
                case S._uni_68:
                    result = xmlElement.GetAttr<Color?>(xmlns, S._uni_69).GetValueOrDefault(Color.Empty);
                    break;

                // Scheme Color
                case S._uni_50:
                    // A missing value becomes ST_ThemeColor.None before the nbk lookup.
                    ST_ThemeColor color = xmlElement.GetValAttr<ST_ThemeColor?>(xmlns).GetValueOrDefault(ST_ThemeColor.None);
                    nbk.TryGetValue(color, out result);
                    break;

                default:
                    return Color.Empty;
            }

            // II. ОБРАБОТКА ЭФФЕКТОВ ЦВЕТА
            if (!result.IsEmpty)
            {
                // Effects are applied in document order, each one working on the output of the
                // previous, so reordering the children changes the colour.
                foreach (XElement xElement in xmlElement.Elements())
                {
                    switch (xElement.Name.LocalName)
                    {
                        // Luminance modulation
                        case S._uni_51:
                            {
                                // Lightness is multiplied by the percentage, so 75 turns l = 0.8
                                // into 0.6.
                                double lum = (double)xElement.GetValAttr<ST_Percentage?>(xmlns).GetValueOrDefault() / 100;
                                ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                                l *= lum;
                                result = ColorConverter.HSLToRGB(h, s, l);
                                break;
                            }

                        // Luminance offset
                        case S._uni_52:
                            {
                                // For example, l = 0.6 with an offset of 50 gives 1.1, which is
                                // cut to 1.0.
                                double lumOff = (double)xElement.GetValAttr<ST_Percentage?>(xmlns).GetValueOrDefault() / 100;
                                ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                                // The offset is added to the lightness, capped at 1.
                                l += lumOff;
                                if (l > 1.0) l = 1.0;
                                result = ColorConverter.HSLToRGB(h, s, l);
                                break;
                            }

                        // Alpha channel
                        case S._uni_53:
                            {
                                // The value becomes the first component of the new colour and the
                                // RGB channels are kept. In darkenMode it is inverted, so 30 gives
                                // 0.3 normally and 0.7, or 178 after truncation, when darkening.
                                double shade = (double)xElement.GetValAttr<ST_Percentage?>(xmlns).GetValueOrDefault() / 100;
                                if (darkenMode)
                                    shade = 1 - shade;
                                result = new Color((byte)(255 * shade), result.R, result.G, result.B);
                                break;
                            }

                        // Saturation modulation
                        case S._uni_54:
                            {
                                double saturate = (double)xElement.GetValAttr<ST_Percentage?>(xmlns).GetValueOrDefault() / 100;
                                ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                                // Saturation is multiplied by the percentage, so 50 halves it.
                                s *= saturate;
                                result = ColorConverter.HSLToRGB(h, s, l);
                                break;
                            }

                        // Lightening, limited to full luminance
                        case S._uni_55:
                            {
                                // For example, l = 0.5 with a value of 20 becomes 0.7.
                                double tint = (double)xElement.GetValAttr<ST_Percentage?>(xmlns).GetValueOrDefault() / 100;
                                ColorConverter.ColorToHSL(result, out double h, out double s, out double l);
                                l += tint;
                                if (l > 1.0)
                                    l = 1.0;
                                result = ColorConverter.HSLToRGB(h, s, l);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Чтение цвета заливки ЯЧЕЙКИ ТАБЛИЦЫ -> internal > DocX > DocXReader.Drawing.cs
        /// </summary>
        private Color GetTableCellColor(XElement xmlShd)
        {
            // The pattern colour comes from theme attributes first, then from a plain colour
            // attribute, then Color.Empty; the fill is resolved the same way from its own
            // attributes.
            Color? tint = GetTableCellTint(xmlShd);
            if (tint == null)
                tint = xmlShd.GetAttr<Color?>(xmlns.w, S._uni_56).GetValueOrDefault(Color.Empty);

            Color? fill = GetTableCellFill(xmlShd);
            if (fill == null)
                fill = xmlShd.GetAttr<Color?>(xmlns.w, S._uni_57).GetValueOrDefault(Color.Empty);

            // Without a fill only the pattern colour is returned, and it may itself be Empty.
            if (fill.Value.IsEmpty)
                return tint.Value;

            // An automatic fill is treated as black before mixing.
            if (fill.Value.IsAuto)
                fill = Color.Black;

            // pWidth is the pattern percentage. A value with the S._uni_59 prefix keeps the text
            // after its first three characters and parses it, leaving 0 if that fails. S._uni_60
            // means 100, and any other or missing value gives 0.
            string strVal = xmlShd.GetValAttr<string>(xmlns.w);
            int pWidth = 0;
            if (!string.IsNullOrEmpty(strVal))
            {
                if (strVal.StartsWith(S._uni_59))
                {
                    strVal = strVal.Substring(3);
                    int.TryParse(strVal, out pWidth);
                }
                else if (strVal == S._uni_60)
                {
                    pWidth = 100;
                }
                else
                {
                    pWidth = 0;
                }
            }

            // With no usable pattern colour (empty, auto or white), the fill is lightened by the
            // percentage. pWidth 25 and l = 0.2 give 0.2 * 0.25 + 0.75 = 0.8, pWidth 0 gives full
            // lightness, and 100 keeps the fill.
            if ((tint.Value.IsEmpty || tint.Value.IsAuto) || (tint.Value == Color.White))
            {
                double ratio = pWidth / 100.0;
                ColorConverter.ColorToHSL(fill.Value, out double h, out double s, out double l);
                l = l * ratio + (1 - ratio);
                fill = ColorConverter.HSLToRGB(h, s, l);
            }
            else
            {
                // Otherwise fill and pattern colour are passed to ColorUtils.Blend with the
                // percentage as a 0..1 fraction.
                return ColorUtils.Blend(fill.Value, tint.Value, pWidth / 100.0);
            }

            return fill.Value;
        }


        #endregion

        #region Tables

        /// <summary>
        /// Чтение границы ячейки таблицы
        /// </summary>
        private SingleBorder GetTableCellBorder(XElement xmlBorder)
        {
            BorderStyle? borderStyle = xmlBorder.GetValAttr<BorderStyle?>(xmlns.w);
            // A missing width attribute counts as 0.
            int num = xmlBorder.GetAttr<int?>(xmlns.w, S._uni_61).GetValueOrDefault();

            // The border colour is resolved the same way as a cell's pattern colour.
            Color? color = GetTableCellTint(xmlBorder);
            if (color == null)
                color = xmlBorder.GetAttr<Color?>(xmlns.w, S._uni_56).GetValueOrDefault(Color.Empty);

            double borderEdgeWidthInPoints;

            double borderOffsetWidthInPoints = 0;

            if (borderStyle != null)
            {
                // A style with a numeric value of 0 or less gets width 0. Other styles clamp the
                // raw width to 2..96 and divide by 8, so 4 gives 0.5 pt, 1 gives 0.25 pt and 200
                // gives 12 pt.
                borderEdgeWidthInPoints = ((int)borderStyle.Value > 0) ? Math.Max(Math.Min(num, 96), 2) / 8.0 : 0;
            }
            else
            {
                // No style is specified, but a width may be. We'll just assume single style in this case
                borderStyle = BorderStyle.Single;
                // Here the raw width is clamped to 1..31 and used directly as points. Anything
                // above 1 is split into a 1-point edge plus an offset, so 5 gives an edge of 1 and
                // an offset of 4.
                borderEdgeWidthInPoints = Math.Max(1, Math.Min(31, num));
                if (borderEdgeWidthInPoints > 1)
                {
                    borderOffsetWidthInPoints = borderEdgeWidthInPoints - 1;
                    borderEdgeWidthInPoints = 1.0;
                }
            }
            // The spacing attribute is added to the offset in both branches without unit
            // conversion, and it defaults to 0.
            borderOffsetWidthInPoints += xmlBorder.GetAttr<int?>(xmlns.w, S._uni_62).GetValueOrDefault();

            // borderStyle and color both have values by this point, so the default and .Value
            // calls cannot fail.
            return new SingleBorder(borderStyle.GetValueOrDefault(), color.Value, borderEdgeWidthInPoints, borderOffsetWidthInPoints);
        }
        #endregion
    }
}
