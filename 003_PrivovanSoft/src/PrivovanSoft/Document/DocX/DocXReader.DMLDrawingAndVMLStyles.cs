/*
 * Turns Word drawing markup into shape objects. ParseDMLDrawing reads a DrawingML container into
 * either a floating or an inline layout, and hands the graphic itself to ParseDMLGraphics. The VML
 * helpers read CSS-like style strings and attributes to set a text box's fit, direction and
 * margins, and a shape's position, size, wrapping, rotation and flip. Those style strings are
 * split on ';' into name:value pairs, matched exactly and applied in order, so a later pair
 * overrides an earlier one. GetVMLOperandValue resolves one operand of a VML formula against
 * earlier formula results, adjust values and the shape's coordinate size. DrawingML lengths arrive
 * in EMU and are converted to points.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Drawing element reader for .docx
    /// </summary>
    internal partial class DocXReader : IDocumentReader
    {
        #region DrawingML
        /// <summary>
        /// parse DML drawing
        /// </summary>
        /// <param name="node"></param>
        private ShapeBase ParseDMLDrawing(XElement node)
        {
            // The first child of the drawing node is the container. Only a container named
            // "anchor" builds a FloatingLayout; any other name leaves layout null and produces an
            // InlineLayout at the end. A drawing node with no child at all returns null.
            XElement container = node.Elements().FirstOrDefault();
            if (container == null)
            {
                return null;
            }
            // While layout is null, every wp case below that would touch it is skipped, so an
            // inline drawing takes only its size from the extent element.
            FloatingLayout layout = null;
            bool simplePos = false;
            if (container.Name.LocalName == "anchor")//$CT:docx.DrawingAnchor(wp:anchor)
            {
                // Position and size start as defaults here and are filled in later: position by
                // the simplePos, positionH and positionV children, size after the loop.
                layout = new FloatingLayout(default(HorizontalPosition),
                    default(VerticalPosition), default(Size));
                layout.AllowOverlap = DocXProperty.GetAttr<bool>(container, "allowOverlap");
                // This choice only survives when the anchor has no wrapSquare, wrapThrough,
                // wrapTight or wrapTopAndBottom child, because those cases overwrite WrappingStyle
                // later in the loop.
                if (DocXProperty.GetAttr<bool>(container, "behindDoc"))
                {
                    layout.WrappingStyle = WrappingStyle.BehindText;
                }
                else
                {
                    layout.WrappingStyle = WrappingStyle.InFrontOfText;
                }
                layout.LayoutInCell = DocXProperty.GetAttr<bool>(container, "layoutInCell");
                layout.ZOrder = DocXProperty.GetAttr<int>(container, "relativeHeight");
                // The simplePos attribute only gates whether the coordinates of the simplePos
                // child element are used; it sets no position by itself.
                simplePos = DocXProperty.GetAttr<bool>(container, "simplePos");
                // The dist attributes are EMU values read as long and narrowed to int before
                // conversion at 12700 EMU per point, for example distL="114300" gives 9 pt.
                double top = LengthUnitConverter.ToPoint(
                    (int)DocXProperty.GetAttr<long>(container, "distB"), LengthUnit.Emu);
                double left = LengthUnitConverter.ToPoint(
                    (int)DocXProperty.GetAttr<long>(container, "distL"), LengthUnit.Emu);
                double right = LengthUnitConverter.ToPoint(
                    (int)DocXProperty.GetAttr<long>(container, "distR"), LengthUnit.Emu);
                double bottom = LengthUnitConverter.ToPoint(
                    (int)DocXProperty.GetAttr<long>(container, "distT"), LengthUnit.Emu);
                layout.DistanceFromText = new Padding(left, bottom, right, top);
            }

            // shape comes from the first usable graphic child, and size from the extent element;
            // size stays 0 by 0 when there is no extent.
            ShapeBase shape = null;
            Size size = new Size(0, 0);
            // Children are processed in document order, so an element that comes later can
            // overwrite a layout value set by an earlier one.
            foreach (XElement component in container.Elements())//$RC:anchor @docx.DrawingAnchor
            {
                // Children in the wp namespace describe placement and wrapping. Children in the a
                // namespace carry the graphic itself.
                if (component.Name.Namespace.Equals(xmlns.wp))
                {
                    switch (component.Name.LocalName)
                    {
                        case "simplePos"://$CE:docx.DrawingAnchor!
                            {
                                // The coordinates are used only for a floating drawing whose
                                // simplePos attribute is true, and both axes are anchored to the
                                // page. positionH and positionV are handled whatever simplePos
                                // says, so when they follow this element they replace the position
                                // set here.
                                if (layout != null && simplePos)
                                {
                                    double x = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "x"), LengthUnit.Emu);
                                    HorizontalPosition hPos = new HorizontalPosition(x, LengthUnit.Point,
                                        HorizontalPositionAnchor.Page);
                                    double y = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "y"), LengthUnit.Emu);
                                    VerticalPosition vPos = new VerticalPosition(y, LengthUnit.Point,
                                        VerticalPositionAnchor.Page);
                                    layout.HorizontalPosition = hPos;
                                    layout.VerticalPosition = vPos;
                                }
                            }
                            break;
                        case "positionH":
                            {//$CE:docx.DrawingAnchorPositionH
                                if (layout != null)
                                {
                                    // When relativeFrom yields no value, the horizontal anchor
                                    // defaults to Page.
                                    HorizontalPositionAnchor anchor = DocXProperty.GetAttr<HorizontalPositionAnchor?>(
                                        component, "relativeFrom") ?? HorizontalPositionAnchor.Page;
                                    HorizontalPositionType? type = null;
                                    double offset = 0;
                                    XElement hNode = component.Elements().FirstOrDefault();
                                    if (hNode != null)
                                    {
                                        // Only the first child of positionH is examined. align
                                        // gives a named alignment, and posOffset gives an offset
                                        // in EMU that is converted to points.
                                        if (hNode.Name.LocalName == "align")
                                        {
                                            type = DocXProperty.StringAsT<HorizontalPositionType?>(hNode.Value);
                                        }
                                        else if (hNode.Name.LocalName == "posOffset")
                                        {
                                            // The offset text is read from positionH's own Value,
                                            // which is all of its descendant text; this equals
                                            // posOffset's content when posOffset is the only
                                            // child.
                                            offset = LengthUnitConverter.ToPoint(
                                                DocXProperty.StringAsT<int>(component.Value), LengthUnit.Emu);
                                        }
                                    }
                                    // A converted alignment takes precedence. Otherwise the
                                    // numeric offset is used, so a missing child or an alignment
                                    // that does not convert still yields an explicit 0 pt offset
                                    // from the anchor.
                                    if (type != null)
                                    {
                                        layout.HorizontalPosition = new HorizontalPosition((HorizontalPositionType)type, anchor);
                                    }
                                    else
                                    {
                                        layout.HorizontalPosition = new HorizontalPosition(offset, LengthUnit.Point, anchor);
                                    }
                                }
                            }
                            break;
                        case "positionV":
                            {//$CE:docx.DrawingAnchorPositionV
                                // Same as the positionH case, but for the vertical axis, with the
                                // anchor again defaulting to Page when relativeFrom gives no
                                // value.
                                if (layout != null)
                                {
                                    VerticalPositionAnchor anchor = DocXProperty.GetAttr<VerticalPositionAnchor?>(
                                        component, "relativeFrom") ?? VerticalPositionAnchor.Page;
                                    VerticalPositionType? type = null;
                                    double offset = 0.0;
                                    XElement vNode = component.Elements().FirstOrDefault();
                                    if (vNode != null)
                                    {
                                        if (vNode.Name.LocalName == "align")
                                        {
                                            type = DocXProperty.StringAsT<VerticalPositionType?>(vNode.Value);
                                        }
                                        else if (vNode.Name.LocalName == "posOffset")
                                        {
                                            offset = LengthUnitConverter.ToPoint(
                                                DocXProperty.StringAsT<int>(component.Value), LengthUnit.Emu);
                                        }
                                    }
                                    if (type != null)
                                    {
                                        layout.VerticalPosition = new VerticalPosition((VerticalPositionType)type, anchor);
                                    }
                                    else
                                    {
                                        layout.VerticalPosition = new VerticalPosition(offset, LengthUnit.Point, anchor);
                                    }
                                }
                            }
                            break;
                        case "extent"://$CE:docx.DrawingAnchorExtent
                            {
                                // extent is read for both inline and floating drawings, with cx
                                // and cy in EMU; for example cx="1270000" gives 100 pt. This is
                                // only the requested box, which is fitted to the graphic's aspect
                                // ratio after the loop.
                                double width = LengthUnitConverter.ToPoint(
                                    DocXProperty.GetAttr<int>(component, "cx"), LengthUnit.Emu);
                                double height = LengthUnitConverter.ToPoint(
                                    DocXProperty.GetAttr<int>(component, "cy"), LengthUnit.Emu);
                                size = new Size(width, height);
                            }
                            break;
                        case "effectExtent"://$CE:docx.DrawingAnchorEffectExtent
                            {
                                // effectExtent records the extra space taken by effects, only for
                                // floating drawings, in left, top, right, bottom order.
                                if (layout != null)
                                {
                                    double left = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "l"), LengthUnit.Emu);
                                    double top = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "t"), LengthUnit.Emu);
                                    double right = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "r"), LengthUnit.Emu);
                                    double bottom = LengthUnitConverter.ToPoint(
                                        DocXProperty.GetAttr<int>(component, "b"), LengthUnit.Emu);
                                    layout.Effects = new Padding(left, top, right, bottom);
                                }
                            }
                            break;
                        case "wrapSquare"://$CE:docx.DrawingAnchorWrapSquare
                            {
                                if (layout != null)
                                {
                                    // When wrapText gives no value, text wraps on both sides; the
                                    // same default applies to the other three wrap cases.
                                    layout.WrappingStyle = WrappingStyle.Square;
                                    layout.WrapSide =
                                        DocXProperty.GetAttr<WrapSide?>(component, "wrapText") ?? WrapSide.Both;
                                }
                            }
                            break;
                        case "wrapThrough"://$CE:docx.DrawingAnchorWrapThrough
                            {
                                if (layout != null)
                                {
                                    layout.WrappingStyle = WrappingStyle.Through;
                                    layout.WrapSide =
                                        DocXProperty.GetAttr<WrapSide?>(component, "wrapText") ?? WrapSide.Both;
                                }
                            }
                            break;
                        case "wrapTight"://$CE:docx.DrawingAnchorWrapTight
                            {
                                if (layout != null)
                                {
                                    layout.WrappingStyle = WrappingStyle.Tight;
                                    layout.WrapSide =
                                        DocXProperty.GetAttr<WrapSide?>(component, "wrapText") ?? WrapSide.Both;

                                    // Only tight wrapping reads a contour, taken from the first
                                    // wp:wrapPolygon child; without one, WrapPolygon is left as
                                    // constructed.
                                    XElement polyPointsNode = component.Elements(XName.Get("wrapPolygon", xmlns.wp.NamespaceName)).FirstOrDefault();
                                    if (polyPointsNode != null)
                                    {
                                        layout.WrapPolygon = ParseDMLWrappingPolygon(polyPointsNode);
                                    }
                                }
                            }
                            break;
                        case "wrapTopAndBottom"://$CE:docx.DrawingAnchorWrapTopAndBottom
                            {
                                if (layout != null)
                                {
                                    layout.WrappingStyle = WrappingStyle.TopAndBottom;
                                    layout.WrapSide =
                                        DocXProperty.GetAttr<WrapSide?>(component, "wrapText") ?? WrapSide.Both;
                                }
                            }
                            break;
                        case "cNvGraphicFramePr":
                            {//$CE:docx.DrawingAnchorCNVGraphicFramePr
                                if (layout != null)
                                {
                                    // The aspect-ratio lock is read from the noChangeAspect
                                    // attribute of a:graphicFrameLocks, for floating drawings
                                    // only. If the locks element is absent, AspectRatioLocked
                                    // keeps its constructed value.
                                    XElement graphicFrameLocksNode = component.Elements(
                                        XName.Get("graphicFrameLocks", xmlns.a.NamespaceName)).FirstOrDefault();
                                    if (graphicFrameLocksNode != null)
                                    {
                                        layout.AspectRatioLocked = DocXProperty.GetAttr<bool>(
                                            graphicFrameLocksNode, "noChangeAspect");
                                    }
                                }
                            }
                            break;
                    }
                }
                else if (component.Name.Namespace.Equals(xmlns.a))
                {
                    // Once shape is set, later a-namespace children are ignored. A child without
                    // graphicData, or with an empty graphicData, leaves shape null so that a later
                    // child can still supply the graphic.
                    if (shape == null)
                    {
                        XElement graphicDataNode = component.Elements(
                            XName.Get("graphicData", xmlns.a.NamespaceName)).FirstOrDefault();
                        if (graphicDataNode != null)
                        {
                            XElement shapeNode = graphicDataNode.Elements().FirstOrDefault();
                            if (shapeNode != null)
                            {
                                // The first element inside graphicData is converted by
                                // ParseDMLGraphics. The layout size of the result supplies the
                                // aspect ratio used after the loop.
                                shape = ParseDMLGraphics(shapeNode);//$RE @docx.DrawingDML,@docx.DrawingVML
                            }
                        }
                    }
                }
            }

            // Without a converted graphic the whole drawing is dropped, even if layout data was
            // already read.
            if (shape == null)
            {
                return null;
            }

            // The graphic's own proportions are fitted into the extent. The smaller extent side is
            // kept and the other side is recomputed; when the sides are equal, the width is kept.
            // For example, an extent of 200 by 100 pt with a 50 by 50 graphic keeps height 100 and
            // sets width 100*50/50 = 100. A zero in the graphic's size skips this and the extent
            // is used as given.
            Size shapeSize = shape.Layout.Size;
            if (size.Height < size.Width)
            {
                if (shapeSize.Height != 0)
                {
                    size = new Size(size.Height * shapeSize.Width / shapeSize.Height, size.Height);
                }
            }
            else
            {
                if (shapeSize.Width != 0)
                {
                    size = new Size(size.Width, size.Width * shapeSize.Height / shapeSize.Width);
                }
            }

            // The layout read here replaces whatever layout ParseDMLGraphics assigned. That
            // earlier layout has already been used for its size above.
            if (layout != null)
            {
                layout.Size = size;
                shape.Layout = layout;
            }
            else
            {
                shape.Layout = new InlineLayout(size);
            }
            return shape;
        }
        #endregion

        #region VML
        /// <summary>
        /// parse style of text box
        /// </summary>
        /// <param name="text"></param>
        /// <param name="node"></param>
        private void ParseVMLTextBoxStyle(ShapeText text, XElement node)
        {
            // The style attribute is a CSS-like list such as
            // "layout-flow:vertical;mso-fit-shape-to-text:t". With no style, AutoFit and
            // TextDirection are left untouched.
            string style = DocXProperty.GetAttr<string>(node, "style");
            if (string.IsNullOrEmpty(style))
            {
                return;
            }

            // AutoFit is reset to NoAutoFit whenever a style is present, even if the style names
            // neither fit property.
            ShapeAutoFit autoFit = ShapeAutoFit.NoAutoFit;
            bool textFlow = false;
            // This defaults to top-to-bottom, so a vertical layout flow without an alternate flow
            // value reads as top-to-bottom.
            bool textFlowBtoT = false;
            // Each pair is split on ':' with empty parts dropped. Names and values are compared
            // exactly, without trimming or case folding, so "layout-flow: vertical" with a space
            // does not match.
            string[] props = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in props)
            {
                string[] prop = item.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (prop.Length < 2)
                {
                    continue;
                }

                switch (prop[0])
                {
                    case "layout-flow":
                        textFlow = prop[1] == "vertical";
                        break;
                    case "mso-layout-flow-alt":
                        textFlowBtoT = prop[1] == "bottom-to-top";
                        break;
                    case "mso-fit-shape-to-text":
                        // Any value starting with "t", such as "t" or "true", turns fitting on. If
                        // both fit properties are on, whichever comes later in the string wins.
                        if (prop[1].StartsWith("t"))
                        {
                            autoFit = ShapeAutoFit.FitShapeToText;
                        }
                        break;
                    case "mso-fit-text-to-shape":
                        if (prop[1].StartsWith("t"))
                        {
                            autoFit = ShapeAutoFit.FitTextToShape;
                        }
                        break;
                }
            }
            text.AutoFit = autoFit;
            // TextDirection is changed only for vertical flow; for any other flow the existing
            // value stays.
            if (textFlow)
            {
                if (textFlowBtoT)
                {
                    text.TextDirection = TextDirection.BottomToTop;
                }
                else
                {
                    text.TextDirection = TextDirection.TopToBottom;
                }
            }
        }

        /// <summary>
        /// parse text box margins
        /// </summary>
        /// <param name="text"></param>
        /// <param name="node"></param>
        private void ParseVMLTextBoxMargins(ShapeText text, XElement node)
        {
            // These defaults, 0.1 in left and right and 0.05 in top and bottom, are applied on
            // every call, even when there is no inset attribute.
            text.Margins = new Padding(0.1, 0.05, 0.1, 0.05, LengthUnit.Inch);
            string insetProp = DocXProperty.GetAttr<string>(node, "inset");
            if (string.IsNullOrEmpty(insetProp))
            {
                return;
            }

            if (!string.IsNullOrEmpty(insetProp))
            {
                // inset lists left, top, right and bottom, separated by commas or spaces, and an
                // empty position keeps its default. For example "0.2in,,0.2in" sets left and right
                // only. Because both separators split, "0.2in, 0.1in" yields an empty entry in the
                // middle, so the second value fills the right slot.
                string[] props = insetProp.Split(new char[] { ',', ' ' });
                double left = text.Margins.Left;
                double top = text.Margins.Top;
                double right = text.Margins.Right;
                double bottom = text.Margins.Bottom;
                if (props.Length >= 1 && !string.IsNullOrWhiteSpace(props[0]))
                {
                    left = DocXProperty.ST_UniversalMeasure_R(props[0]);
                }
                if (props.Length >= 2 && !string.IsNullOrWhiteSpace(props[1]))
                {
                    top = DocXProperty.ST_UniversalMeasure_R(props[1]);
                }
                if (props.Length >= 3 && !string.IsNullOrWhiteSpace(props[2]))
                {
                    right = DocXProperty.ST_UniversalMeasure_R(props[2]);
                }
                if (props.Length >= 4 && !string.IsNullOrWhiteSpace(props[3]))
                {
                    bottom = DocXProperty.ST_UniversalMeasure_R(props[3]);
                }
                text.Margins = new Padding(left, top, right, bottom);
            }
        }

        /// <summary>
        /// parse generic shape style
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="node"></param>
        /// <param name="childOffs"></param>
        private void ParseVMLShapeStyle(ShapeBase shape, XElement node, Point? childOffs)
        {
            // With no style, the shape's layout and its text settings are left untouched.
            string style = DocXProperty.GetAttr<string>(node, "style");
            if (string.IsNullOrEmpty(style))
            {
                return;
            }

            // Defaults: a shape with no position property is inline. A floating shape uses
            // absolute offsets from the column horizontally and from the paragraph vertically.
            double left = 0;
            double top = 0;
            double width = 0;
            double height = 0;
            int zIndex = 0;
            bool? wrapping = null;
            bool anchored = true;
            TextAnchoringType? textAnchoring = null;
            HorizontalPositionType hPosType = HorizontalPositionType.Absolute;
            HorizontalPositionAnchor hPosAnchor = HorizontalPositionAnchor.Column;
            VerticalPositionType vPosType = VerticalPositionType.Absolute;
            VerticalPositionAnchor vPosAnchor = VerticalPositionAnchor.Paragraph;
            double? distT = null;
            double? distL = null;
            double? distR = null;
            double? distB = null;
            string[] props = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in props)
            {
                // Pairs are matched as in ParseVMLTextBoxStyle. "left" and "margin-left" both feed
                // left, so whichever appears later wins, and the same holds for "top" and
                // "margin-top".
                string[] prop = item.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (prop.Length < 2)
                {
                    continue;
                }

                switch (prop[0])
                {
                    case "position":
                        // Only "absolute" or "relative" makes the shape floating. Any other value,
                        // or no position at all, keeps it inline.
                        if (prop[1] == "absolute" || prop[1] == "relative")
                        {
                            anchored = false;
                        }
                        break;
                    case "left":
                    case "margin-left":
                        {
                            left = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        }
                        break;
                    case "top":
                    case "margin-top":
                        {
                            top = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        }
                        break;
                    case "width":
                        {
                            width = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        }
                        break;
                    case "height":
                        {
                            height = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        }
                        break;
                    // Only "none" is recognised, and it turns text wrapping off. Other values
                    // leave wrapping unset, so WrapText is not touched.
                    case "mso-wrap-style":
                        if (prop[1] == "none")
                        {
                            wrapping = false;
                        }
                        break;
                    // The distances stay null when absent, which lets the defaults of the new
                    // FloatingLayout be kept below.
                    case "mso-wrap-distance-left":
                        distL = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        break;
                    case "mso-wrap-distance-top":
                        distT = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        break;
                    case "mso-wrap-distance-right":
                        distR = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        break;
                    case "mso-wrap-distance-bottom":
                        distB = DocXProperty.ST_UniversalMeasure_R(prop[1]);
                        break;
                    case "mso-position-horizontal":
                        // An unrecognised alignment resets to Absolute, so the numeric left offset
                        // is used instead.
                        switch (prop[1])
                        {
                            case "left":
                                hPosType = HorizontalPositionType.Left;
                                break;
                            case "right":
                                hPosType = HorizontalPositionType.Right;
                                break;
                            case "center":
                                hPosType = HorizontalPositionType.Center;
                                break;
                            default:
                                hPosType = HorizontalPositionType.Absolute;
                                break;
                        }
                        break;
                    case "mso-position-horizontal-relative":
                        // An unrecognised anchor keeps the previous value, Column by default. This
                        // differs from the alignment switch above, which resets to Absolute.
                        switch (prop[1])
                        {
                            case "char":
                                hPosAnchor = HorizontalPositionAnchor.Character;
                                break;
                            case "margin":
                                hPosAnchor = HorizontalPositionAnchor.Margin;
                                break;
                            case "left-margin-area":
                                hPosAnchor = HorizontalPositionAnchor.LeftMargin;
                                break;
                            case "right-margin-area":
                                hPosAnchor = HorizontalPositionAnchor.RightMargin;
                                break;
                            case "inner-margin-area":
                                hPosAnchor = HorizontalPositionAnchor.InsideMargin;
                                break;
                            case "outer-margin-area":
                                hPosAnchor = HorizontalPositionAnchor.OutsideMargin;
                                break;
                            case "column":
                            case "text":
                                hPosAnchor = HorizontalPositionAnchor.Column;
                                break;
                            case "page":
                                hPosAnchor = HorizontalPositionAnchor.Page;
                                break;
                        }
                        break;
                    case "mso-position-vertical":
                        // As with the horizontal axis, an unrecognised vertical alignment falls
                        // back to Absolute and the numeric top offset.
                        switch (prop[1])
                        {
                            case "top":
                                vPosType = VerticalPositionType.Top;
                                break;
                            case "center":
                                vPosType = VerticalPositionType.Center;
                                break;
                            case "bottom":
                                vPosType = VerticalPositionType.Bottom;
                                break;
                            case "outside":
                                vPosType = VerticalPositionType.Outside;
                                break;
                            case "inside":
                                vPosType = VerticalPositionType.Inside;
                                break;
                            default:
                                vPosType = VerticalPositionType.Absolute;
                                break;
                        }
                        break;
                    case "mso-position-vertical-relative":
                        // An unrecognised vertical anchor keeps the previous value, Paragraph by
                        // default.
                        switch (prop[1])
                        {
                            case "margin":
                                vPosAnchor = VerticalPositionAnchor.Margin;
                                break;
                            case "line":
                                vPosAnchor = VerticalPositionAnchor.Line;
                                break;
                            case "inner-margin-area":
                                vPosAnchor = VerticalPositionAnchor.InsideMargin;
                                break;
                            case "outer-margin-area":
                                vPosAnchor = VerticalPositionAnchor.OutsideMargin;
                                break;
                            case "top-margin-area":
                                vPosAnchor = VerticalPositionAnchor.TopMargin;
                                break;
                            case "bottom-margin-area":
                                vPosAnchor = VerticalPositionAnchor.BottomMargin;
                                break;
                            case "para":
                                vPosAnchor = VerticalPositionAnchor.Paragraph;
                                break;
                            case "page":
                                vPosAnchor = VerticalPositionAnchor.Page;
                                break;
                        }
                        break;
                    case "z-index":
                        // int.TryParse writes 0 on failure, so an unparsable z-index counts as 0
                        // and the shape is placed in front of text.
                        int.TryParse(prop[1], out zIndex);
                        break;
                    case "rotation":
                        // The converted rotation is rounded to a whole number. Math.Round uses
                        // round-half-to-even by default, so a value of 2.5 becomes 2.
                        shape.Rotation = Math.Round(DocXProperty.ST_UniversalMeasure_R(prop[1]));
                        break;
                    case "flip":
                        // An unrecognised flip value leaves FlipOrientation unchanged.
                        switch (prop[1])
                        {
                            case "x": shape.FlipOrientation = FlipOrientation.Horizontal; break;
                            case "y": shape.FlipOrientation = FlipOrientation.Vertical; break;
                            case "xy":
                            case "yx": shape.FlipOrientation = FlipOrientation.Both; break;
                        }
                        break;
                    case "v-text-anchor":
                        // Only middle and bottom are mapped; "top" or any other value leaves
                        // Anchoring untouched.
                        switch (prop[1])
                        {
                            case "middle": textAnchoring = TextAnchoringType.Center; break;
                            case "bottom": textAnchoring = TextAnchoringType.Bottom; break;
                        }
                        break;
                }
            }

            // A null childOffs means a top-level shape. A value means the shape sits inside a
            // group, and its position is made relative to the group's child origin: for example,
            // left 150 with childOffs.X 100 gives 50. Group children get neither inline nor
            // floating layout, and no wrap distances.
            if (childOffs == null)
            {
                if (anchored)
                {
                    shape.Layout = new InlineLayout(new Size(width, height));
                }
                else
                {
                    // A named alignment wins over the numeric left or top, the same precedence
                    // ParseDMLDrawing uses.
                    HorizontalPosition hPos = (hPosType == HorizontalPositionType.Absolute) ?
                        new HorizontalPosition(left, LengthUnit.Point, hPosAnchor) : new HorizontalPosition(hPosType, hPosAnchor);
                    VerticalPosition vPos = (vPosType == VerticalPositionType.Absolute) ?
                        new VerticalPosition(top, LengthUnit.Point, vPosAnchor) : new VerticalPosition(vPosType, vPosAnchor);
                    FloatingLayout layout = new FloatingLayout(hPos, vPos, new Size(width, height));
                    shape.Layout = layout;
                    // A negative z-index puts the shape behind text with ZOrder 0. Any other value
                    // becomes the ZOrder in front of text, for example z-index 5 gives ZOrder 5.
                    if (zIndex < 0)
                    {
                        layout.WrappingStyle = WrappingStyle.BehindText;
                        layout.ZOrder = 0;
                    }
                    else
                    {
                        layout.WrappingStyle = WrappingStyle.InFrontOfText;
                        layout.ZOrder = zIndex;
                    }
                    // A distance that is given is clamped to at least 0, so -3 becomes 0. A
                    // missing distance keeps the value set by FloatingLayout's constructor.
                    double tp = distT.HasValue ? ((distT.Value > 0) ? distT.Value : 0) : layout.DistanceFromText.Top;
                    double lt = distL.HasValue ? ((distL.Value > 0) ? distL.Value : 0) : layout.DistanceFromText.Left;
                    double rg = distR.HasValue ? ((distR.Value > 0) ? distR.Value : 0) : layout.DistanceFromText.Right;
                    double bt = distB.HasValue ? ((distB.Value > 0) ? distB.Value : 0) : layout.DistanceFromText.Bottom;
                    layout.DistanceFromText = new Padding(lt, tp, rg, bt);
                }
            }
            else
            {
                shape.Layout = new GroupLayout(new Point(left - childOffs.Value.X, top - childOffs.Value.Y),
                    new Size(width, height));
            }

            // Wrap and anchoring settings apply only to Shape instances, whichever layout branch
            // was taken.
            if (shape is Shape)
            {
                ShapeText text = (shape as Shape).Text;
                if (wrapping.HasValue)
                {
                    text.WrapText = wrapping.Value;
                }
                if (textAnchoring.HasValue)
                {
                    text.Anchoring = textAnchoring.Value;
                }
            }
        }

        /// <summary>
        /// get value of VML formula operand.
        /// </summary>
        /// <param name="operand"></param>
        /// <param name="formulas"></param>
        /// <param name="adjValues"></param>
        /// <param name="coordSize"></param>
        /// <param name="hasStroke"></param>
        /// <param name="hasFill"></param>
        private double GetVMLOperandValue(string operand, List<int> formulas, int[] adjValues,
            Size coordSize, bool hasStroke, bool hasFill)
        {
            // The operand is resolved by its prefix: "@n" indexes formulas, "#n" indexes
            // adjValues, and any other token is a named value or an integer literal. Every result
            // is a whole number, even though the return type is double.
            operand = operand.Trim();
            if (operand.StartsWith("@"))//reference to formula
            {
                int formulaIdx;
                // A non-numeric index, or one at or past the end of the list, falls through to the
                // final return of 0. So a formula only sees results already in the list; the same
                // holds for adjust values.
                if (int.TryParse(operand.Substring(1), out formulaIdx) && formulaIdx < formulas.Count)
                {
                    return formulas[formulaIdx];
                }
            }
            else if (operand.StartsWith("#"))//reference to adjust value
            {
                int adjIdx;
                if (int.TryParse(operand.Substring(1), out adjIdx) && adjIdx < adjValues.Length)
                {
                    return adjValues[adjIdx];
                }
            }
            else
            {
                // Named operands are case-insensitive and derived from coordSize, truncated to
                // int. For example, coordSize 21600 by 21600 gives width 21600 and xcenter 10800.
                // hasstroke and hasfill become 1 or 0, and pixellinewidth is always 1.
                switch (operand.ToLower())
                {
                    case "width": return (int)coordSize.Width;
                    case "height": return (int)coordSize.Height;
                    case "xcenter": return (int)(coordSize.Width / 2);
                    case "ycenter": return (int)(coordSize.Height / 2);
                    case "hasstroke": return hasStroke ? 1 : 0;
                    case "hasfill": return hasFill ? 1 : 0;
                    // The pixel and emu variants convert coordSize from points. emuwidth2 and
                    // emuheight2 halve the size before converting, so a width of 100 pt gives
                    // emuwidth2 = 50 * 12700 = 635000.
                    case "pixelwidth": return (int)LengthUnitConverter.Convert(coordSize.Width, LengthUnit.Point, LengthUnit.Pixel);
                    case "pixelheight": return (int)LengthUnitConverter.Convert(coordSize.Height, LengthUnit.Point, LengthUnit.Pixel);
                    case "pixellinewidth": return 1;
                    case "emuwidth": return (int)LengthUnitConverter.Convert(coordSize.Width, LengthUnit.Point, LengthUnit.Emu);
                    case "emuheight": return (int)LengthUnitConverter.Convert(coordSize.Height, LengthUnit.Point, LengthUnit.Emu);
                    case "emuwidth2": return (int)LengthUnitConverter.Convert(coordSize.Width / 2, LengthUnit.Point, LengthUnit.Emu);
                    case "emuheight2": return (int)LengthUnitConverter.Convert(coordSize.Height / 2, LengthUnit.Point, LengthUnit.Emu);
                    default:
                        int val;
                        // Any other token must parse as an integer. A decimal such as "1.5", or an
                        // unknown name, yields 0.
                        if (int.TryParse(operand, out val))
                        {
                            return val;
                        }
                        return 0;
                }
            }
            return 0;
        }
        #endregion
    }
}
