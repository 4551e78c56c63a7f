/*
 * Reads a semicolon-separated list of key:value style pairs from an element's "wordArt" attribute
 * and applies the result to a shape's layout, rotation, flip and inner-text settings. It also
 * resolves single VML formula operands to numbers. ProcessWordArt gathers position, size, margins,
 * z-order and alignment in locals while looping over the pairs. After the loop it picks one
 * layout: group-relative when a group origin is passed, inline when no "space" pair turned auto
 * layout off, and floating otherwise. ProcessVmlPropertyValue maps an operand to a formula result,
 * a handle value, a shape-size keyword or a literal integer, and falls back to 0 when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.IO.Packaging;
using System.Text;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Drawing.Charts;
using PrivovanSoft.Document.Tables;
using Path = System.IO.Path;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader: IDocumentReader
	{
        void ProcessWordArt(ShapeBase shape, XElement element, Point? groupPos)
        {
            // Without a non-empty wordArt attribute the method returns before touching the shape,
            // so its layout, rotation, flip and text settings keep whatever they already held.
            var wordArt = DocXProperty.GetAttr<string>(element, "wordArt");
            if (string.IsNullOrEmpty(wordArt))
            {
                return;
            }

            // Missing position or size pairs leave these at zero, so a style with no width or
            // height gives a 0 by 0 layout size.
            var left = 0.0;
            var top = 0.0;
            var width = 0.0;
            var height = 0.0;
            var zOrder = 0;

            // Stays true unless a "space" pair names mm or cm, and decides below between an inline
            // layout and a floating one.
            bool autoLayout = true;
            // Nullable so that "not set by the style" can be told apart from an explicit value;
            // only set values are copied onto the shape text at the end.
            bool? shapeWrapText = null;
            TextAnchoringType? textAnchoring = null;
            var horizontalPositionType = HorizontalPositionType.Absolute;
            var horizontalPositionAnchor = HorizontalPositionAnchor.Column;

            var verticalPositionType = VerticalPositionType.Absolute;
            var verticalPositionAnchor = VerticalPositionAnchor.Paragraph;

            // Null means no margin pair was seen, which keeps the floating layout's existing
            // distance from text on that side instead of forcing zero.
            double? distanceFromTextLeft = null;
            double? distanceFromTextTop = null;
            double? distanceFromTextRight = null;
            double? distanceFromTextBottom = null;
            // Empty entries from doubled or trailing semicolons are skipped. When a key repeats,
            // or both "left" and "pos-left" appear, the pair that comes last wins, e.g.
            // "left:1pt;pos-left:2pt" leaves left at 2pt.
            foreach (var shapeProperty in wordArt.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only the first two pieces are used. A value that itself holds a colon is cut at
                // that colon, and a pair such as "flip:" splits to one piece and is ignored.
                var keyValue = shapeProperty.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length >= 2)
                {
                    var key = keyValue[0];
                    // Keys are compared exactly as written, case-sensitive and untrimmed, and
                    // unknown keys fall through the switch with no effect.
                    switch (key)
                    {
                        case "space":
                            // Only the unit names mm or cm switch to floating layout; any other
                            // "space" value leaves auto layout as it was.
                            if (keyValue[1] == "mm" || keyValue[1] == "cm")
                            {
                                autoLayout = false;
                            }
                            break;

                        case "left":
                        case "pos-left":
                            // The parsed measure is used later as a point value in
                            // HorizontalPosition and in the group offset.
                            left = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "top":
                        case "pos-top":
                            top = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "width":
                            width = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "height":
                            height = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "mso-wrap-style":
                            // Only "square" is acted on. It turns text wrapping inside the shape
                            // on. Any other value leaves the shape's current setting unchanged.
                            if (keyValue[1] == "square")
                            {
                                shapeWrapText = true;
                            }
                            break;

                        case "margin-left":
                            distanceFromTextLeft = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "margin-top":
                            distanceFromTextTop = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "margin-right":
                            distanceFromTextRight = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "margin-bottom":
                            distanceFromTextBottom = DocXProperty.ST_UniversalMeasure_R(keyValue[1]);
                            break;

                        case "mso-position-horizontal":
                            // Unknown alignment words reset to Absolute, which makes the "left"
                            // offset the horizontal position again.
                            switch (keyValue[1])
                            {
                                case "left":
                                    horizontalPositionType = HorizontalPositionType.Left;
                                    break;

                                case "right":
                                    horizontalPositionType = HorizontalPositionType.Right;
                                    break;

                                case "center":
                                    horizontalPositionType = HorizontalPositionType.Center;
                                    break;

                                default:
                                    horizontalPositionType = HorizontalPositionType.Absolute;
                                    break;
                            }
                            break;

                        case "mso-position-horizontal-relative":
                            // This switch has no default, so an unrecognised anchor keeps the
                            // earlier value, Column unless a previous pair set another.
                            switch (keyValue[1])
                            {
                                case "char":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.Character;
                                    break;

                                case "margin":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.Margin;
                                    break;

                                case "left-margin-area":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.LeftMargin;
                                    break;

                                case "right-margin-area":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.RightMargin;
                                    break;

                                case "inner-margin-area":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.InsideMargin;
                                    break;

                                case "outer-margin-area":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.OutsideMargin;
                                    break;

                                case "column":
                                case "text":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.Column;
                                    break;

                                case "page":
                                    horizontalPositionAnchor = HorizontalPositionAnchor.Page;
                                    break;
                            }
                            break;

                        case "mso-position-vertical":
                            // As with the horizontal case, unknown values fall back to Absolute,
                            // which uses the "top" offset.
                            switch (keyValue[1])
                            {
                                case "top":
                                    verticalPositionType = VerticalPositionType.Top;
                                    break;

                                case "center":
                                    verticalPositionType = VerticalPositionType.Center;
                                    break;

                                case "bottom":
                                    verticalPositionType = VerticalPositionType.Bottom;
                                    break;

                                case "outside":
                                    verticalPositionType = VerticalPositionType.Outside;
                                    break;

                                case "inside":
                                    verticalPositionType = VerticalPositionType.Inside;
                                    break;

                                default:
                                    verticalPositionType = VerticalPositionType.Absolute;
                                    break;
                            }
                            break;

                        case "mso-position-vertical-relative":
                            // No default here either; an unrecognised anchor keeps Paragraph or
                            // whatever an earlier pair chose.
                            switch (keyValue[1])
                            {
                                case "margin":
                                    verticalPositionAnchor = VerticalPositionAnchor.Margin;
                                    break;

                                case "line":
                                    verticalPositionAnchor = VerticalPositionAnchor.Line;
                                    break;

                                case "inner-margin-area":
                                    verticalPositionAnchor = VerticalPositionAnchor.InsideMargin;
                                    break;

                                case "outer-margin-area":
                                    verticalPositionAnchor = VerticalPositionAnchor.OutsideMargin;
                                    break;

                                case "top-margin-area":
                                    verticalPositionAnchor = VerticalPositionAnchor.TopMargin;
                                    break;

                                case "bottom-margin-area":
                                    verticalPositionAnchor = VerticalPositionAnchor.BottomMargin;
                                    break;

                                case "paragraph":
                                    verticalPositionAnchor = VerticalPositionAnchor.Paragraph;
                                    break;

                                case "page":
                                    verticalPositionAnchor = VerticalPositionAnchor.Page;
                                    break;
                            }
                            break;

                        case "z-index":
                            // A value that fails to parse makes TryParse write 0, so "z-index:abc"
                            // puts the shape in front of text with order 0.
                            int.TryParse(keyValue[1], out zOrder);
                            break;

                        case "rotation":
                            // Written to the shape at once, not held in a local. Math.Round rounds
                            // halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
                            shape.Rotation = Math.Round(DocXProperty.ST_UniversalMeasure_R(keyValue[1]));
                            break;

                        case "flip":
                            // Any other flip value leaves the shape's FlipOrientation unchanged.
                            switch (keyValue[1])
                            {
                                case "y":
                                    shape.FlipOrientation = FlipOrientation.Vertical;
                                    break;

                                case "x":
                                    shape.FlipOrientation = FlipOrientation.Horizontal;
                                    break;

                                case "xy":
                                case "yx":
                                    shape.FlipOrientation = FlipOrientation.Both;
                                    break;
                            }
                            break;

                        case "v-text-anchor":
                            // Only middle and bottom are mapped; "top" or any other value leaves
                            // textAnchoring null, so the shape text keeps its own anchoring.
                            switch (keyValue[1])
                            {
                                case "middle":
                                    textAnchoring = TextAnchoringType.Center;
                                    break;

                                case "bottom":
                                    textAnchoring = TextAnchoringType.Bottom;
                                    break;
                            }
                            break;
                    }
                }
            }

            // A group origin means the shape lives inside a group, so the inline or floating
            // choice and every margin, alignment and z-order pair are ignored in favour of a
            // group-relative position.
            if (!groupPos.HasValue)
            {
                if (autoLayout)
                {
                    // Inline layout takes only the size; the collected positions, margins, wrap
                    // style and z-order have no effect in this branch.
                    shape.Layout = new InlineLayout(new Size(width, height));
                }
                else
                {
                    // Only Absolute uses the numeric left offset with its anchor. A named
                    // alignment such as Center drops the offset and keeps only the anchor.
                    var horizontalPosition = horizontalPositionType == HorizontalPositionType.Absolute ?
                       new HorizontalPosition(left, LengthUnit.Point, horizontalPositionAnchor) :
                       new HorizontalPosition(horizontalPositionType, horizontalPositionAnchor);

                    var verticalPosition = verticalPositionType == VerticalPositionType.Absolute ?
                        new VerticalPosition(top, LengthUnit.Point, verticalPositionAnchor) :
                        new VerticalPosition(verticalPositionType, verticalPositionAnchor);

                    var floatingLayout = new FloatingLayout(horizontalPosition, verticalPosition, new Size(width, height));
                    shape.Layout = floatingLayout;

                    // Negative z-index values put the shape behind text and clamp the order to 0;
                    // zero or positive ones put it in front with the order kept. For example, -3
                    // gives BehindText with 0 and 5 gives InFrontOfText with 5.
                    if (zOrder < 0)
                    {
                        floatingLayout.WrappingStyle = WrappingStyle.BehindText;
                        floatingLayout.ZOrder = 0;
                    }
                    else
                    {
                        floatingLayout.WrappingStyle = WrappingStyle.InFrontOfText;
                        floatingLayout.ZOrder = zOrder;
                    }

                    // Each side follows the same rule: a parsed margin at or below zero becomes 0,
                    // a positive one is kept, and a missing one keeps the value the new layout
                    // already carries. For example, "margin-left:-2pt" gives 0 on the left.
                    var distanceFromTextLeftPoints = distanceFromTextLeft.HasValue ?
                        distanceFromTextLeft.Value > 0 ? distanceFromTextLeft.Value : 0 : floatingLayout.DistanceFromText.Left;
                    var distanceFromTextTopPoints = distanceFromTextTop.HasValue ?
                        distanceFromTextTop.Value > 0 ? distanceFromTextTop.Value : 0 : floatingLayout.DistanceFromText.Top;
                    var distanceFromTextRightPoints = distanceFromTextRight.HasValue ?
                        distanceFromTextRight.Value > 0 ? distanceFromTextRight.Value : 0 : floatingLayout.DistanceFromText.Right;
                    var distanceFromTextBottomPoints = distanceFromTextBottom.HasValue ?
                        distanceFromTextBottom.Value > 0 ? distanceFromTextBottom.Value : 0 : floatingLayout.DistanceFromText.Bottom;

                    // All four sides are written back together because DistanceFromText is
                    // replaced as a whole Padding.
                    floatingLayout.DistanceFromText = new Padding(
                        distanceFromTextLeftPoints, distanceFromTextTopPoints,
                        distanceFromTextRightPoints, distanceFromTextBottomPoints);
                }
            }
            else
            {
                // The offset is relative to the group origin, e.g. left 100 and top 30 with a
                // group at (40, 10) give (60, 20). Size is taken as parsed.
                shape.Layout = new GroupLayout(new Point(left - groupPos.Value.X, top - groupPos.Value.Y), new Size(width, height));
            }

            // Wrap and anchoring live on Shape.Text. Other ShapeBase kinds keep the layout,
            // rotation and flip set above, and these two parsed values are dropped.
            if (shape is Shape)
            {
                var shapeText = (shape as Shape).Text;
                if (shapeWrapText.HasValue)
                {
                    shapeText.WrapText = shapeWrapText.Value;
                }
                if (textAnchoring.HasValue)
                {
                    shapeText.Anchoring = textAnchoring.Value;
                }
            }
        }

        private double ProcessVmlPropertyValue(string propertyValue, List<int> formulas, int[] handles, Size shapeSize, bool parentHRPosAllowOverlap, bool verticalPositionRelativeLine)
        {
            // Trimming lets operands with surrounding spaces still match the prefixes, keywords
            // and integer parsing below.
            propertyValue = propertyValue.Trim();

            // "@n" refers to the result of formula n in the list passed in. When n doesn't parse
            // or isn't below formulas.Count, the operand evaluates to 0, e.g. "@7" with five
            // formulas gives 0.
            if (propertyValue.StartsWith("@"))
            {
                int id;
                if (int.TryParse(propertyValue.Substring(1), out id)
                    && id < formulas.Count)
                {
                    return formulas[id];
                }
                return 0;
            }
            else if (propertyValue.StartsWith("#"))
            {
                int handleIndex;
                if (int.TryParse(propertyValue.Substring(1), out handleIndex)
                    && handleIndex < handles.Length)
                {
                    return handles[handleIndex];
                }
                return 0;
            }
            else
            {
                // Lower-casing makes the keyword match case-insensitive, e.g. "XCenter" resolves
                // like "xcenter". The later integer parse still uses the trimmed original.
                var propertyValueLower = propertyValue.ToLower();

                switch (propertyValueLower)
                {
                    case "width":
                        // Size values are cut to whole numbers by the int cast, so a width of 72.9
                        // gives 72.
                        return (int)shapeSize.Width;

                    case "height":
                        return (int)shapeSize.Height;

                    case "xcenter":
                        // Halving happens before truncation, so a width of 101 gives 50.5 and then
                        // 50.
                        return (int)(shapeSize.Width/2);

                    case "ycenter":
                        return (int)(shapeSize.Height / 2);

                    case "parent-hr-allowoverlap":
                        // The two layout flags passed by the caller become 1 or 0 so formulas can
                        // test them as numbers.
                        return parentHRPosAllowOverlap ? 1 : 0;

                    case "parent-vr-lineanchor":
                        return verticalPositionRelativeLine ? 1 : 0;

                    case "pixelwidth":
                        // Shape size is held in points; these keywords convert it to pixels or EMU
                        // first and then truncate to int.
                        return (int)LengthUnitConverter.Convert(shapeSize.Width, LengthUnit.Point, LengthUnit.Pixel);

                    case "pixelheight":
                        return (int)LengthUnitConverter.Convert(shapeSize.Height, LengthUnit.Point, LengthUnit.Pixel);

                    case "largestpixelsize":
                        // Always evaluates to the constant 1 whatever the shape size.
                        return 1;

                    case "shapewidth":
                        return (int)LengthUnitConverter.Convert(shapeSize.Width, LengthUnit.Point, LengthUnit.Emu);

                    case "shapeheight":
                        return (int)LengthUnitConverter.Convert(shapeSize.Height, LengthUnit.Point, LengthUnit.Emu);

                    case "xcenter-emu":
                        return (int)LengthUnitConverter.Convert(shapeSize.Width / 2, LengthUnit.Point, LengthUnit.Emu);

                    case "ycenter-emu":
                        return (int)LengthUnitConverter.Convert(shapeSize.Height / 2, LengthUnit.Point, LengthUnit.Emu);
                }

                int value;
                // Anything else must be a plain integer. Decimals such as "1.5" and unknown words
                // fail to parse and give 0, so the double result always holds a whole number.
                if (int.TryParse(propertyValue, out value))
                {
                    return value;
                }

                return 0;
            }
        }
    }
}
