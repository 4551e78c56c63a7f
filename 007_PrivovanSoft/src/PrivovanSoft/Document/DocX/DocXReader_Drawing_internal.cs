/*
 * Reads drawing-shape settings from DOCX markup for the partial DocXReader class.
 * ReadShapePosition turns a shape's inline style string into a layout (inline, floating, or
 * relative to a parent group), and also sets rotation, flip and text options. ReadAdjValues splits
 * a comma-separated adjustment attribute into nullable integers. ReadGeomGuideListValues evaluates
 * a list of guide formulas in document order, and GetAdjValue resolves each operand against
 * earlier guide results, the adjustment values and the shape size. All state passes through
 * arguments and return values, so a guide can only read results computed before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : PrivovanSoft.Document.IDocumentReader
    {
        /// <summary>
        /// Parses the style attribute, a semicolon-separated list of key:value pairs, into local
        /// settings, then builds shape.Layout from them. Rotation and flip are written to the shape
        /// as soon as their key is read. A null parentShapeOffset marks a top-level shape;
        /// otherwise the shape is placed relative to that offset as a group child. Returns without
        /// touching the shape when the style attribute is null or empty.
        /// </summary>
        void ReadShapePosition(Drawing.ShapeBase shape, XElement source, Drawing.Point? parentShapeOffset)
        {
            String styleText = source.GetAttr<string>(StAttributes.STYLE);

            if (String.IsNullOrEmpty(styleText))
                return;

            // These are the defaults when a key is absent: zero position and size, inline
            // placement, absolute offsets, and column and paragraph anchors. Settings left null
            // mean the shape keeps its existing values.
            double left = 0, top = 0, width = 0, height = 0;
            int zIndex = 0;
            bool isInLine = true;
            Drawing.TextAnchoringType? textAnchoring = null;
            bool? wrapText = null;

            HorizontalPositionType horizontalPositionType = HorizontalPositionType.Absolute;
            HorizontalPositionAnchor horizontalPositionAnchor = HorizontalPositionAnchor.Column;
            VerticalPositionType verticalPositionType = VerticalPositionType.Absolute;
            VerticalPositionAnchor verticalPositionAnchor = VerticalPositionAnchor.Paragraph;
            double? paddingL = null, paddingT = null, paddingR = null, paddingB = null;

            // Empty segments, such as those from a trailing ';', are dropped. Every case below
            // assigns, so when a key repeats, the later occurrence wins.
            foreach (string keyValText in styleText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Segments with no value part are skipped. Only keyVal[1] is read, so any text
                // after a second ':' is ignored. Keys must match exactly, including case and
                // whitespace.
                string[] keyVal = keyValText.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                if (keyVal.Length < 2)
                    continue;

                switch (keyVal[0])
                {
                    case "position":
                        // Any other position value, or no position key at all, leaves the shape
                        // inline.
                        if (keyVal[1] == "absolute" || keyVal[1] == StConstants.STYLE_POSITION_RELATIVE)
                            isInLine = false;
                        break;
                    // Both spellings feed the same offset, and whichever appears later in the
                    // string wins. The same holds for top and margin-top below.
                    case nameof(StAttributes.left):
                    case "margin-left":
                        left = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case nameof(StAttributes.top):
                    case "margin-top":
                        top = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case nameof(StAttributes.width):
                        width = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case nameof(StAttributes.height):
                        height = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    // Only the square value turns wrapping on. Any other value leaves wrapText
                    // null, so the shape text keeps its current setting.
                    case "mso-wrap-style":
                        if (keyVal[1] == StConstants.STYLE_WRAP_SQUARE)
                            wrapText = true;
                        break;
                    // Wrap distances are nullable so that an absent key can fall back to the
                    // layout's default distance further down.
                    case "mso-wrap-distance-left":
                        paddingL = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case "mso-wrap-distance-top":
                        paddingT = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case "mso-wrap-distance-right":
                        paddingR = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    case "mso-wrap-distance-bottom":
                        paddingB = keyVal[1].ST_UniversalMeasure_R();
                        break;
                    // An unrecognized alignment resets the type to Absolute, which means the
                    // numeric left offset is used instead.
                    case "mso-position-horizontal":
                        switch (keyVal[1])
                        {
                            case StConstants.STYLE_ALIGN_LEFT:
                                horizontalPositionType = HorizontalPositionType.Left;
                                break;
                            case StConstants.STYLE_ALIGN_RIGHT:
                                horizontalPositionType = HorizontalPositionType.Right;
                                break;
                            case StConstants.STYLE_ALIGN_CENTER:
                                horizontalPositionType = HorizontalPositionType.Center;
                                break;
                            default:
                                horizontalPositionType = HorizontalPositionType.Absolute;
                                break;
                        }
                        break;
                    // An unrecognized anchor leaves the previous anchor unchanged, Column by
                    // default. The text and column values map to the same anchor.
                    case "mso-position-horizontal-relative":
                        switch (keyVal[1])
                        {
                            case StConstants.STYLE_POSITION_HORIZONTAL_RELATIVE_CHAR: horizontalPositionAnchor = HorizontalPositionAnchor.Character; break;
                            case StConstants.STYLE_RELATIVE_MARGIN: horizontalPositionAnchor = HorizontalPositionAnchor.Margin; break;
                            case StConstants.STYLE_RELATIVE_LEFT_MARGIN: horizontalPositionAnchor = HorizontalPositionAnchor.LeftMargin; break;
                            case StConstants.STYLE_RELATIVE_RIGHT_MARGIN: horizontalPositionAnchor = HorizontalPositionAnchor.RightMargin; break;
                            case StConstants.STYLE_RELATIVE_INSIDE_MARGIN: horizontalPositionAnchor = HorizontalPositionAnchor.InsideMargin; break;
                            case StConstants.STYLE_RELATIVE_OUTSIDE_MARGIN: horizontalPositionAnchor = HorizontalPositionAnchor.OutsideMargin; break;
                            case StConstants.STYLE_RELATIVE_TEXT:
                            case StConstants.STYLE_RELATIVE_COLUMN: horizontalPositionAnchor = HorizontalPositionAnchor.Column; break;
                            case StConstants.STYLE_RELATIVE_PAGE: horizontalPositionAnchor = HorizontalPositionAnchor.Page; break;
                        }
                        break;
                    // As in the horizontal case, an unknown value falls back to Absolute, so the
                    // numeric top offset is used.
                    case "mso-position-vertical":
                        switch (keyVal[1])
                        {
                            case "top": verticalPositionType = VerticalPositionType.Top; break;
                            case StConstants.STYLE_ALIGN_CENTER: verticalPositionType = VerticalPositionType.Center; break;
                            case StConstants.STYLE_ALIGN_BOTTOM: verticalPositionType = VerticalPositionType.Bottom; break;
                            case StConstants.STYLE_ALIGN_OUTSIDE: verticalPositionType = VerticalPositionType.Outside; break;
                            case StConstants.STYLE_ALIGN_INSIDE: verticalPositionType = VerticalPositionType.Inside; break;
                            default: verticalPositionType = VerticalPositionType.Absolute; break;
                        }
                        break;
                    // An unrecognized vertical anchor keeps the previous value, Paragraph by
                    // default.
                    case "mso-position-vertical-relative":
                        switch (keyVal[1])
                        {
                            case StConstants.STYLE_RELATIVE_MARGIN: verticalPositionAnchor = VerticalPositionAnchor.Margin; break;
                            case StConstants.STYLE_POSITION_VERTITAL_RELATIVE_LINE: verticalPositionAnchor = VerticalPositionAnchor.Line; break;
                            case StConstants.STYLE_RELATIVE_INSIDE_MARGIN: verticalPositionAnchor = VerticalPositionAnchor.InsideMargin; break;
                            case StConstants.STYLE_RELATIVE_OUTSIDE_MARGIN: verticalPositionAnchor = VerticalPositionAnchor.OutsideMargin; break;
                            case StConstants.STYLE_POSITION_VERTITAL_RELATIVE_TOP_MARGIN: verticalPositionAnchor = VerticalPositionAnchor.TopMargin; break;
                            case StConstants.STYLE_POSITION_VERTITAL_RELATIVE_BOTTOM_MARGIN: verticalPositionAnchor = VerticalPositionAnchor.BottomMargin; break;
                            case StConstants.STYLE_POSITION_VERTITAL_RELATIVE_PARA: verticalPositionAnchor = VerticalPositionAnchor.Paragraph; break;
                            case StConstants.STYLE_RELATIVE_PAGE: verticalPositionAnchor = VerticalPositionAnchor.Page; break;
                        }
                        break;
                    case "z-index":
                        // On failure, int.TryParse writes 0 to zIndex, so a malformed z-index also
                        // discards any value parsed earlier.
                        int.TryParse(keyVal[1], out zIndex);
                        break;
                    case "rotation":
                        // The angle is rounded to a whole number using Math.Round's default
                        // round-to-even rule, so 44.5 becomes 44 and 45.5 becomes 46.
                        shape.Rotation = Math.Round(keyVal[1].ST_UniversalMeasure_R());
                        break;
                    case "flip":
                        // An unknown flip value leaves FlipOrientation untouched.
                        switch (keyVal[1])
                        {
                            case StConstants.VALUE_FLIP_X:
                                shape.FlipOrientation = Drawing.FlipOrientation.Horizontal;
                                break;
                            case StConstants.VALUE_FLIP_Y:
                                shape.FlipOrientation = Drawing.FlipOrientation.Vertical;
                                break;
                            case StConstants.VALUE_FLIP_X_Y:
                            case StConstants.VALUE_FLIP_Y_X:
                                shape.FlipOrientation = Drawing.FlipOrientation.Both;
                                break;
                        }
                        break;
                    case "v-text-anchor":
                        // Only middle and bottom are mapped. Top or any other value leaves
                        // textAnchoring null, so the text keeps its current anchoring.
                        switch (keyVal[1])
                        {
                            case "middle":
                                textAnchoring = Drawing.TextAnchoringType.Center;
                                break;
                            case StConstants.STYLE_ALIGN_BOTTOM:
                                textAnchoring = Drawing.TextAnchoringType.Bottom;
                                break;
                        }
                        break;
                }
            }

            if (parentShapeOffset == null)
            {
                // An inline shape uses only the width and height. The offsets, anchors, z-index
                // and wrap distances parsed above are not applied.
                if (isInLine)
                {
                    shape.Layout = new Drawing.InlineLayout(new Drawing.Size(width, height));
                }
                else
                {
                    // Absolute placement uses the parsed left offset in points. Any alignment type
                    // ignores left and aligns the shape against the anchor instead. The vertical
                    // position below follows the same rule with top.
                    HorizontalPosition horizontalPosition = horizontalPositionType == HorizontalPositionType.Absolute ? new HorizontalPosition(left, LengthUnit.Point, horizontalPositionAnchor) : new HorizontalPosition(horizontalPositionType, horizontalPositionAnchor);

                    VerticalPosition verticalPosition = verticalPositionType == VerticalPositionType.Absolute ? new VerticalPosition(top, LengthUnit.Point, verticalPositionAnchor) : new VerticalPosition(verticalPositionType, verticalPositionAnchor);

                    Drawing.FloatingLayout layout = new Drawing.FloatingLayout(horizontalPosition, verticalPosition, new Drawing.Size(width, height));
                    shape.Layout = layout;

                    // A negative z-index puts the shape behind the text with order 0. For example,
                    // z-index:-5 gives BehindText and order 0, z-index:3 gives InFrontOfText and
                    // order 3, and a missing z-index gives InFrontOfText and order 0.
                    if (zIndex < 0)
                    {
                        layout.WrappingStyle = Drawing.WrappingStyle.BehindText;
                        layout.ZOrder = 0;
                    }
                    else
                    {
                        layout.WrappingStyle = Drawing.WrappingStyle.InFrontOfText;
                        layout.ZOrder = zIndex;
                    }

                    // Each distance that was given is clamped at zero, and each missing one keeps
                    // the value already on the new layout. For example,
                    // mso-wrap-distance-left:-2pt becomes 0, while an absent top keeps
                    // layout.DistanceFromText.Top.
                    double Left_1 = paddingL != null ? (paddingL.Value > 0 ? paddingL.Value : 0) : layout.DistanceFromText.Left;
                    double Top_1 = paddingT != null ? (paddingT.Value > 0 ? paddingT.Value : 0) : layout.DistanceFromText.Top;
                    double Right_1 = paddingR != null ? (paddingR.Value > 0 ? paddingR.Value : 0) : layout.DistanceFromText.Right;
                    double Bottom_1 = paddingB != null ? (paddingB.Value > 0 ? paddingB.Value : 0) : layout.DistanceFromText.Bottom;

                    layout.DistanceFromText = new Padding(Left_1, Top_1, Right_1, Bottom_1);
                }
            }
            else
            {
                // A group child is positioned relative to the parent offset: left 150 with a
                // parent X of 100 gives X 50. The position type, anchors, z-index, inline flag and
                // wrap distances are not used for group children.
                shape.Layout = new Drawing.GroupLayout(new Drawing.Point(left - parentShapeOffset.Value.X, top - parentShapeOffset.Value.Y), new Drawing.Size(width, height));
            }

            // Wrap and anchoring settings apply only to Drawing.Shape instances. Other ShapeBase
            // kinds ignore these keys, and each setting is written only when its key was
            // recognized.
            if (shape is Drawing.Shape)
            {
                Drawing.ShapeText text = (shape as Drawing.Shape).Text;

                if (wrapText != null)
                    text.WrapText = (bool)wrapText;

                if (textAnchoring != null)
                    text.Anchoring = (PrivovanSoft.Document.Drawing.TextAnchoringType)textAnchoring;
            }
        }

        double GetAdjValue(string strVal, List<int> gdValues, int[] adjValues, Drawing.Size size, bool isHorizontallyFlipped, bool isVerticallyFlipped)
        {
            strVal = strVal.Trim();

            if (strVal.StartsWith("@"))
            {
                if (int.TryParse(strVal.Substring(1), out int gdInd) && gdInd < gdValues.Count)
                    return gdValues[gdInd];

                return 0;
            }

            if (strVal.StartsWith("#"))
            {
                if (int.TryParse(strVal.Substring(1), out int adjInd) && adjInd < adjValues.Length)
                    return adjValues[adjInd];

                return 0;
            }

            // Keywords are matched case-insensitively. The size is taken to be in points, and
            // size-derived values are truncated to whole numbers: a width of 101.6 gives 101 for
            // width and 50 for xcenter.
            switch (strVal.ToLower())
            {
                case "width":
                    return (int)size.Width;
                case "height":
                    return (int)size.Height;
                case "xcenter":
                    return (int)(size.Width / 2.0);
                case "ycenter":
                    return (int)(size.Height / 2.0);
                // These two keywords report the flags passed in. hasstroke gives 1 when
                // isHorizontallyFlipped is true, and hasfill gives 1 when isVerticallyFlipped is
                // true; otherwise each gives 0.
                case "hasstroke":
                    return isHorizontallyFlipped ? 1 : 0;
                case "hasfill":
                    return isVerticallyFlipped ? 1 : 0;
                case "pixelwidth":
                    // The pixel and EMU keywords convert from points with LengthUnitConverter and
                    // then truncate. The variants ending in 2 halve the size before converting.
                    return (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Pixel);
                case "pixelheight":
                    return (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Pixel);
                case "pixellinewidth":
                    // pixellinewidth always resolves to 1, whatever the size is.
                    return 1;
                case "emuwidth":
                    return (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Emu);
                case "emuheight":
                    return (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Emu);
                case "emuwidth2":
                    return (int)LengthUnitConverter.Convert(size.Width / 2, LengthUnit.Point, LengthUnit.Emu);
                case "emuheight2":
                    return (int)LengthUnitConverter.Convert(size.Height / 2, LengthUnit.Point, LengthUnit.Emu);
            }

            // Integer literals pass through unchanged. Decimals and any other text fall through to
            // 0.
            if (int.TryParse(strVal, out int value))
                return value;

            return 0;
        }

        int[] ReadGeomGuideListValues(XElement source, int[] adjValues, Drawing.Size size, bool isHorizontallyFlipped, bool isVerticallyFlipped)
        {
            // source is rebound to the avLst element, which is looked up among direct children
            // only.
            source = source.Elements().FirstOrDefault(elem => elem.Name == W.avLst);

            if (source == null)
                return new int[] { };

            List<int> values = new List<int>();

            foreach (XElement gd in source.Elements().Where(elem => elem.Name == DrawingML.gd))
            {
                var text = gd.GetAttr<string>(PreCalc.fmla);

                if (!String.IsNullOrEmpty(text))
                {
                    String[] keyVal = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (keyVal.Length > 1)
                    {
                        // An unrecognized operator, or one with the wrong operand count, leaves
                        // value at 0 but still adds an entry. This keeps later "@n" indexes
                        // aligned with the formulas.
                        double value = 0;

                        try
                        {
                            // The operator is matched on at most its first four characters, so a
                            // longer token whose first four letters equal a constant is evaluated
                            // as that operator.
                            switch (keyVal[0].Substring(0, Math.Min(4, keyVal[0].Length)))
                            {
                                case StConstants.EQUATION_OPERATOR_VALUE:
                                    value = GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                    break;
                                // sum computes a + b − c, so "sum 10 5 3" gives 12.
                                case StConstants.EQUATION_OPERATOR_SUM:
                                    if (keyVal.Length == 4)
                                        value = Math.Round(
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            + GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            - GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped),
                                            MidpointRounding.AwayFromZero);
                                    break;
                                // prod computes a × b / c, rounded with Math.Round's default
                                // round-to-even rule. "prod 5 1 2" gives 2.5, which rounds to 2,
                                // while "prod 7 1 2" gives 3.5, which rounds to 4.
                                case StConstants.EQUATION_OPERATOR_PROD:
                                    if (keyVal.Length == 4)
                                        value = Math.Round(
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            * GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            / GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            , 0);
                                    break;
                                // mid is the floor of the average: "mid 3 4" gives 3, and "mid -3
                                // -4" gives -4.
                                case StConstants.EQUATION_OPERATOR_MID:
                                    if (keyVal.Length == 3)
                                        value = Math.Floor((
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            + GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)) / 2);
                                    break;
                                // abs reads only the first operand, so any extra operands are
                                // ignored.
                                case StConstants.EQUATION_OPERATOR_ABS:
                                    value = Math.Abs(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped));
                                    break;
                                case StConstants.EQUATION_OPERATOR_MIN:
                                    if (keyVal.Length == 3)
                                        value = Math.Min(
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped),
                                            GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped));
                                    break;
                                case StConstants.EQUATION_OPERATOR_MAX:
                                    if (keyVal.Length == 3)
                                        value = Math.Max(
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped),
                                            GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped));
                                    break;
                                // if returns b when a is positive and c otherwise; zero counts as
                                // not positive.
                                case StConstants.EQUATION_OPERATOR_IF:
                                    if (keyVal.Length == 4)
                                        value = GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) > 0
                                            ? GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            : GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                    break;
                                // mod is the floor of the length of the vector (a, b, c), so "mod
                                // 3 4 0" gives 5.
                                case StConstants.EQUATION_OPERATOR_MOD:
                                    if (keyVal.Length == 4)
                                        value = Math.Floor(Math.Sqrt(
                                            Math.Pow(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped), 2)
                                            + Math.Pow(GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped), 2)
                                            + Math.Pow(GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped), 2)));
                                    break;
                                // The operands are swapped into Atan2(y, x), and the radians are
                                // converted to 1/65536 degree. "at2 1 1" gives 45 × 65536 =
                                // 2949120.
                                case StConstants.EQUATION_OPERATOR_AT2:
                                    if (keyVal.Length == 3)
                                    {
                                        value = Math.Atan2(
                                              GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            , GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped));
                                        value = Math.Floor(value * (180 / Math.PI) * 65536);
                                    }
                                    break;
                                // sat takes its angle in 1/65536 degree and converts it to radians
                                // before computing a × sin θ, then floors the result. "sat 100 0"
                                // gives 0. cos below works the same way with cosine, so "cos 100
                                // 0" gives 100.
                                case StConstants.EQUATION_OPERATOR_SAT:
                                    if (keyVal.Length == 3)
                                    {
                                        double theta = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        theta = (theta / 65536) * (Math.PI / 180);
                                        value = Math.Floor(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) * Math.Sin(theta));
                                    }
                                    break;
                                case StConstants.EQUATION_OPERATOR_COS:
                                    if (keyVal.Length == 3)
                                    {
                                        double theta = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        theta = (theta / 65536) * (Math.PI / 180);
                                        value = Math.Floor(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) * Math.Cos(theta));
                                    }
                                    break;
                                // cat2 computes a × cos(atan2(c, b)), floored. "cat2 10 5 0" gives
                                // 10, and sat2 with the same operands gives 0.
                                case StConstants.EQUATION_OPERATOR_CAT2:
                                    if (keyVal.Length == 4)
                                    {
                                        double a = GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        double b = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        double c = GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);

                                        value = Math.Atan2(c, b);
                                        value = Math.Floor(a * Math.Cos(value));
                                    }
                                    break;
                                case StConstants.EQUATION_OPERATOR_SAT2:
                                    if (keyVal.Length == 4)
                                    {
                                        double a = GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        double b = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        double c = GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);

                                        value = Math.Atan2(c, b);
                                        value = Math.Floor(a * Math.Sin(value));
                                    }
                                    break;
                                // sqrt is floored, so "sqrt 10" gives 3.
                                case StConstants.EQUATION_OPERATOR_SQRT:
                                    value = Math.Floor(Math.Sqrt(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)));
                                    break;
                                // addf computes a + b × 65536 − c × 65536 without rounding, so
                                // "addf 1 2 1" gives 65537.
                                case StConstants.EQUATION_OPERATOR_ADDF:
                                    if (keyVal.Length == 4)
                                    {
                                        double factor = 65536;

                                        value =
                                            GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                            + GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) * factor
                                            - GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) * factor;
                                    }
                                    break;
                                // sad computes c × sqrt(1 − (x / x1)²), floored. "sad 0 5 8" gives
                                // 8, and "sad 5 5 8" gives 0.
                                case StConstants.EQUATION_OPERATOR_SAD:
                                    if (keyVal.Length == 4)
                                    {
                                        double x = GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        double x1 = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        value = Math.Floor(GetAdjValue(keyVal[3], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped)
                                                * Math.Sqrt(1 - Math.Pow(x / x1, 2)));
                                    }
                                    break;
                                // tan multiplies a by the tangent of an angle in 1/65536 degree
                                // and floors the result. "tan 10 0" gives 0.
                                case StConstants.EQUATION_OPERATOR_TAN:
                                    if (keyVal.Length == 3)
                                    {
                                        double theta = GetAdjValue(keyVal[2], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped);
                                        theta = (theta / 65536) * (Math.PI / 180);

                                        value = Math.Floor(GetAdjValue(keyVal[1], values, adjValues, size, isHorizontallyFlipped, isVerticallyFlipped) * Math.Tan(theta));
                                    }
                                    break;
                            }
                        }
                        catch
                        {
                            // An exception in any operator makes this guide 0 instead of aborting
                            // the whole list, and the entry is still added below.
                            value = 0;
                        }

                        // The cast truncates toward zero. This matters only for results that are
                        // not already whole, such as addf, where 2.9 becomes 2 and -2.9 becomes
                        // -2.
                        values.Add((int)value);
                    }
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Splits the adj attribute on commas into one nullable int per position. A blank or
        /// non-integer entry becomes null, so later entries keep their index: "10800,,x,5400" gives
        /// [10800, null, null, 5400]. A missing, empty or whitespace-only attribute gives an empty
        /// array.
        /// </summary>
        Nullable<int>[] ReadAdjValues(XElement source)
        {
            string adjStringVal = source.GetAttr<string>(StAttributes.adj);

            if (string.IsNullOrWhiteSpace(adjStringVal))
                return new Nullable<int>[] { };

            var adjStringValues = adjStringVal.Split(',');
            var adjValues = new Nullable<int>[adjStringValues.Length];

            for (int n = 0; n < adjStringValues.Length; n++)
            {
                string val = adjStringValues[n];
                // int.TryParse's default style accepts surrounding spaces and a leading sign, so "
                // -5 " is stored as -5.
                if (!string.IsNullOrWhiteSpace(val) && int.TryParse(val, out int intVal))
                    adjValues[n] = intVal;
                else
                    adjValues[n] = null;
            }

            return adjValues;
        }
    }
}
