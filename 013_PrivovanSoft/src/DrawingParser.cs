/*
 * Turns DrawingML XML into the drawing model: theme line styles and fills, shape geometry, outline
 * pens, fills, colors and text paragraphs. LoadFormatScheme must run first, because it fills the
 * static pen and fill lists that ParseStyleReference later indexes. ParseShapeProperty is the main
 * entry point. It stores the part reader and relationship entries in static fields, applies the
 * style references, then walks geometry and text children. The per-element helpers write straight
 * into the model objects they are given. Images are resolved from those stored fields, and colors
 * are resolved through SchemeColors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using PrivovanSoft.Excel;
using PrivovanSoft.Excel.Drawing;
using SkiaSharp;
using HorizontalAlignmentStyle = PrivovanSoft.Excel.HorizontalAlignmentStyle;
using UnderlineStyle = PrivovanSoft.Excel.UnderlineStyle;


/// <summary>
/// Holds all of its state in static fields, so every parse shares the theme lists, scheme colors
/// and the reader last passed to ParseShapeProperty.
/// </summary>
internal sealed class DrawingParser
{
    /// <summary>
    /// Line styles from the theme's lnStyleLst, in document order; lnRef values index this list
    /// from zero.
    /// </summary>
    static List<Pen> pens = new List<Pen>();
    /// <summary>
    /// Fills taken from the children of themeElements; fillRef values 1 to 1000 index this list
    /// from one, so value 1 means entry 0.
    /// </summary>
    static List<Brush> fills = new List<Brush>();
    /// <summary>
    /// Fills taken from the children of fmtScheme; fillRef values above 1000 select from this list,
    /// with 1001 meaning entry 0.
    /// </summary>
    static List<Brush> bkgFills = new List<Brush>();
    /// <summary>
    /// Lookup read by ParseColor for schemeClr elements; if a name is missing, TryGetValue leaves
    /// the color at its default value.
    /// </summary>
    internal static Dictionary<SchemeColorName, SKColor> SchemeColors = new Dictionary<SchemeColorName, SKColor>();
    /// <summary>
    /// Overwritten by each ParseShapeProperty call and read by ParseImage, so image lookups use the
    /// reader from the most recent call.
    /// </summary>
    private static PartReader partReader = null;
    private static EntryCollection entries = null;
    /// <summary>
    /// Divisor applied to paragraph indent values in ParseParagraph.
    /// </summary>
    private static double oneEMU = 12700d;

    /// <summary>
    /// Rebuilds the three theme lists from the element at the reader's current position, which is
    /// read whole as one XElement.
    /// </summary>
    public static void LoadFormatScheme(XmlTextReader reader)
    {
        // Clearing first keeps a second load from appending to the indices of an earlier theme,
        // which would shift every lnRef and fillRef lookup.
        pens.Clear();
        bkgFills.Clear();
        fills.Clear();

        // theme.
        XElement The = XElement.Parse(reader.ReadOuterXml());
        // Each list is looked up among the direct children of the parsed root only; if a section
        // is missing, its list stays empty and references into it are skipped.
        XElement themeEl = The.Element(ShapeDefaults2.k + "themeElements");
        if (themeEl != null)
        {
            // fills.
            // Order of this children is important.
            foreach (XElement xel in themeEl.Elements())
            {
                // ParseFill returns the brush unchanged for names it does not know, so every child
                // adds exactly one entry and list positions stay aligned with the child order.
                Brush f = ParseFill(xel, new Brush());
                fills.Add(f);
            }
        }

        // lnStyleLst
        XElement lnStyleLst = The.Element(ShapeDefaults2.k + "lnStyleLst");
        // Only children named ln become pens; other children of lnStyleLst are ignored, so they do
        // not take up an index.
        if (lnStyleLst != null)
        {
            // pens.
            foreach (var lnX in lnStyleLst.Elements(ShapeDefaults2.k + "ln"))
            {
                Pen p = new Pen();
                ParsePen(lnX, p);
                pens.Add(p);
            }
        }

        // fmtScheme
        XElement fillStyleLst = The.Element(ShapeDefaults2.k + "fmtScheme");
        // The fmtScheme children go into bkgFills, the list that ParseStyleReference reaches
        // through fillRef values above 1000.
        if (fillStyleLst != null)
        {
            // fills.
            // Order of this children is important.
            foreach (XElement xel in fillStyleLst.Elements())
            {
                Brush f = ParseFill(xel, new Brush());
                bkgFills.Add(f);
            }
        }
    }
    #region Main method to parse a shape.

    /// <summary>
    /// Builds a ShapeProperty from one shape element: style references first, then geometry and
    /// text, so explicit values override the defaults the style supplied.
    /// </summary>
    public static ShapeProperty ParseShapeProperty(XElement element, PartReader reader, EntryCollection relationships)
    {

        // These statics must be set before geometry parsing, because a blipFill reached through
        // ParseFill resolves its image through them.
        entries = relationships;
        partReader = reader;

        ShapeProperty r = new ShapeProperty();

        // The style element supplies the theme outline, fill and text color; ParseParagraphs later
        // copies the text color into each paragraph it creates.
        XElement xfrm = element.Element(ShapeDefaults2.M + "style");
        if (xfrm != null)
        {
            DrawingParser.ParseStyleReference(xfrm, r);
        }

        foreach (var el in element.Elements())
        {
            var name = el.Name.LocalName;
            // A child whose local name matches the first string-table entry is parsed as geometry,
            // one matching the second as a text body, and all other children are skipped.
            if (name == StringTable.Z(401850010))
            {
                DrawingParser.ParseShapeGeometry(el, r);
            }
            else if (name == StringTable.Z(401784511))
            {
                DrawingParser.ParseParagraphs(el, r.Text);
            }
        }


        return r;
    }
    #endregion

    #region Shape properties

    /// <summary>
    /// Applies transform, geometry, outline and fill children to the shape and returns the child
    /// offset reported by ParseTransform, or (0, 0) when there is no xfrm.
    /// </summary>
    public static Point ParseShapeGeometry(XElement element, ShapeProperty shape)
    {
        Point r = new Point(0d, 0d);

        foreach (XElement el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "xfrm":
                    // Only the chOff part of the transform reaches the return value; position,
                    // size, rotation and flips are written directly to the shape.
                    r = DrawingParser.ParseTransform(el, shape);
                    break;
                case "prstGeom":
                    // A prstGeom without a prst attribute falls back to Figure.Line.
                    var type = ValueConverters.GetAttributeByName<Figure?>(el, "prst") ?? Figure.Line;
                    shape.Geometry.SetPreset(type);
                    ShapeGeometryLoader.TryRender(type, shape.Geometry);

                    // Adjust values are read after the preset is set and rendered, so they are
                    // applied to the chosen preset.
                    var avList = el.Element(ShapeDefaults2.k + "avLst");
                    if (avList != null)
                        CustomGeometryBuilder.ReadAdjustValues(avList, shape.Geometry, true);
                    break;
                case "custGeom":
                    // SetCustom switches the geometry to custom before the builder reads the path
                    // data, and the adjust values are loaded before ReadShape runs.
                    var cg = new CustomGeometryBuilder(shape.Geometry.SetCustom());

                    var avList2 = el.Element(ShapeDefaults2.k + "avLst");
                    if (avList2 != null)
                        CustomGeometryBuilder.ReadAdjustValues(avList2, shape.Geometry, true);

                    cg.ReadShape(el);
                    break;
                case "ln":
                    // An explicit ln element refines the pen that a style lnRef may already have
                    // cloned onto the outline.
                    ParsePen(el, shape.Outline);
                    break;
                case "bgPr":
                    // bgPr empties both the fill and the outline's fill, so the shape draws
                    // neither.
                    shape.Fill.SetEmpty();
                    shape.Outline.Fill.SetEmpty();
                    break;
                default:
                    // Any other child is tried as a fill; names ParseFill does not recognise leave
                    // shape.Fill as it was.
                    ParseFill(el, shape.Fill);
                    break;
            }
        }
        return r;
    }
    #endregion

    #region Text

    /// <summary>
    /// Reads bodyPr attributes into the ShapeText. Each missing attribute gets a fixed default
    /// rather than keeping an earlier value.
    /// </summary>
    public static void ParseTextBodyProperties(XElement element, ShapeText text)
    {
        text.Anchoring = ValueConverters.GetAttributeByName<TextAnchoringType?>(element, "anchor") ?? TextAnchoringType.Top;
        text.HorizontalOverflow = ValueConverters.GetAttributeByName<TextHorizontalOverflowType?>(element, "horzOverflow") ?? TextHorizontalOverflowType.Overflow;
        text.VerticalOverflow = ValueConverters.GetAttributeByName<TextVerticalOverflowType?>(element, "vertOverflow") ?? TextVerticalOverflowType.Overflow;

        var textDir = ValueConverters.GetAttributeByName<string>(element, "vert");
        // vert gives TopToBottom and vert270 gives BottomToTop. Two further string-table values
        // also give TopToBottom, and anything else, including a missing attribute, gives
        // LeftToRight.
        switch (textDir)
        {
            case "vert": text.TextDirection = TextDirection.TopToBottom; break;
            case "vert270": text.TextDirection = TextDirection.BottomToTop; break;
            default:
                if (textDir == StringTable.Z(401850150) || textDir == StringTable.Z(401850163))
                    text.TextDirection = TextDirection.TopToBottom;
                else
                    text.TextDirection = TextDirection.LeftToRight;
                break;
        }

        // Text wraps when wrap is missing, empty or square; any other value, such as none, turns
        // wrapping off.
        var wrap = ValueConverters.GetAttributeByName<string>(element, "wrap") ?? "square";
        if (string.IsNullOrEmpty(wrap) || wrap == "square")
            text.WrapText = true;
        else
            text.WrapText = false;

        // The insets are raw EMU integers. When an attribute is missing, the default used for left
        // and right is twice the one used for top and bottom.
        var lIns = (double)(ValueConverters.GetAttributeByName<int?>(element, "lIns") ?? 45720);
        var tIns = (double)(ValueConverters.GetAttributeByName<int?>(element, "tIns") ?? 22860);
        var rIns = (double)(ValueConverters.GetAttributeByName<int?>(element, "rIns") ?? 45720);
        var bIns = (double)(ValueConverters.GetAttributeByName<int?>(element, "bIns") ?? 22860);

        text.Margins = new Padding(LengthConverter.ToPoints(lIns, LengthUnit.Emu), LengthConverter.ToPoints(tIns, LengthUnit.Emu), LengthConverter.ToPoints(rIns, LengthUnit.Emu), LengthConverter.ToPoints(bIns, LengthUnit.Emu));

        // When both autofit children are present, the later one in document order wins; other
        // children leave AutoFit untouched.
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "normAutofit":
                    text.AutoFit = ShapeAutoFit.FitTextToShape;
                    break;
                case "spAutoFit":
                    text.AutoFit = ShapeAutoFit.FitShapeToText;
                    break;
                default:
                    break;
            }
        }

        // upright="1" turns off rotation with the shape; otherwise the text rotates along with it.
        text.RotateWithShape = !ValueConverters.GetAttributeByName<bool>(element, "upright");
    }

    /// <summary>
    /// Only bodyPr and p children are used. Each paragraph starts from text.Color, which a style
    /// fontRef may already have set.
    /// </summary>
    public static void ParseParagraphs(XElement element, ShapeText text)
    {
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "bodyPr":
                    DrawingParser.ParseTextBodyProperties(el, text);
                    break;
                case "p":
                    var block = new Block();
                    DrawingParser.ParseParagraph(el, block, text.Color);
                    text.Blocks.Add(block);
                    break;
            }
        }
    }

    /// <summary>
    /// Fills one Block from a p element: alignment and indent from pPr attributes, bullet settings
    /// from pPr children, and one run per r child.
    /// </summary>
    public static void ParseParagraph(XElement element, Block block, SKColor color)
    {
        // The inherited color is set first, and the same color is passed to every run as its
        // starting font color.
        block.Format.Color = color;
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "pPr":
                    foreach (var att in el.Attributes())
                    {
                        switch (att.Name.LocalName)
                        {
                            // Only ctr, l and r change the alignment; any other algn value leaves
                            // the block's existing alignment.
                            case "algn":
                                switch (att.Value)
                                {
                                    case "ctr":
                                        block.Format.Align = HorizontalAlignmentStyle.Center;
                                        break;
                                    case "l":
                                        block.Format.Align = HorizontalAlignmentStyle.Left;
                                        break;
                                    case "r":
                                        block.Format.Align = HorizontalAlignmentStyle.Right;
                                        break;
                                }
                                break;
                            case "indent":
                                int i;
                                // A non-integer indent is ignored. A valid one is divided by
                                // 12700, so indent="254000" gives 20.
                                if (int.TryParse(att.Value, out i))
                                {
                                    block.Format.Indent = i / (double)DrawingParser.oneEMU;
                                }
                                break;
                        }
                    }
                    // For each listed bullet child, only the single named attribute is forwarded
                    // to the block format; other attributes are ignored.
                    foreach (var el1 in el.Elements())
                    {
                        switch (el1.Name.LocalName)
                        {
                            case "buClr":
                                foreach (var attr in el1.Attributes())
                                {
                                    if (attr.Name.LocalName == "typeface")
                                    {
                                        block.Format.u(attr.Value);
                                    }
                                }
                                break;
                            case "buSzPts":
                                foreach (var attr in el1.Attributes())
                                {
                                    if (attr.Name.LocalName == "type")
                                    {
                                        block.Format.Z(attr.Value);
                                    }
                                }
                                break;
                            case "buFont":
                                foreach (var attr in el1.Attributes())
                                {
                                    if (attr.Name.LocalName == "typeface")
                                    {
                                        block.Format.Z(attr.Value);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    break;
                case "r":
                    // Runs are appended in document order. Children other than pPr and r, such as
                    // line breaks, add nothing.
                    block.Runs.Add(ParseRichTextRun(el, color));
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Builds one run starting from fixed defaults, overrides them from rPr attributes and
    /// children, and takes its text from the t child.
    /// </summary>
    public static RichTextString ParseRichTextRun(XElement element, SKColor color)
    {
        var text = string.Empty;
        // Style.
        var style = new RichTextFormat();
        {
            // Excel default text settings.
            style.Italic = false;
            style.Bold = false;
            style.Strikethrough = false;
            style.Superscript = false;
            style.Subscript = false;
            // The font color starts as the paragraph color and is replaced only by a non-empty
            // solid fill in rPr.
            style.FontColor = color;
            style.FontName = "Calibri";
            style.FontSize = 10;
            style.UnderlineStyle = UnderlineStyle.None;
        }
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "rPr":
                    foreach (var att in el.Attributes())
                    {
                        switch (att.Name.LocalName)
                        {
                            case "sz":
                                int sz;
                                if (int.TryParse(att.Value, out sz))
                                {
                                    // sz is in hundredths of a point, so sz="1100" gives 11; a
                                    // non-integer value keeps the default size of 10.
                                    style.FontSize = sz / 100d;
                                }
                                break;
                            case "b":
                                // Only the integer 1 turns bold or italic on; 0 turns it off, and
                                // a non-integer value such as "true" fails TryParse and keeps the
                                // default false.
                                int b;
                                if (int.TryParse(att.Value, out b))
                                {
                                    style.Bold = b == 1;
                                }
                                break;
                            case "i":
                                int i;
                                if (int.TryParse(att.Value, out i))
                                {
                                    style.Italic = i == 1;
                                }
                                break;
                            // Both single and double strike map to the same flag; any other value
                            // leaves it off.
                            case "strike":
                                switch (att.Value)
                                {
                                    case "sngStrike":
                                    case "dblStrike":
                                        style.Strikethrough = true;
                                        break;
                                }
                                break;
                            // A positive baseline marks superscript and a negative one subscript;
                            // zero or a non-integer leaves both off.
                            case "baseline":
                                int baseline;
                                if (int.TryParse(att.Value, out baseline))
                                {
                                    if (baseline > 0)
                                    {
                                        style.Superscript = true;
                                    }
                                    else if (baseline < 0)
                                    {
                                        style.Subscript = true;
                                    }
                                }
                                break;
                            case "u":
                                switch (att.Value)
                                {
                                    case "sng":
                                        style.UnderlineStyle = UnderlineStyle.Single;
                                        break;
                                    case "dbl":
                                        style.UnderlineStyle = UnderlineStyle.Double;
                                        break;
                                    case "none":
                                        style.UnderlineStyle = UnderlineStyle.None;
                                        break;
                                    // Underline kinds other than sng, dbl and none, for example
                                    // wavy, are all drawn as a single underline.
                                    default:
                                        style.UnderlineStyle = UnderlineStyle.Single;
                                        break;
                                }
                                break;
                        }
                    }

                    foreach (var el1 in el.Elements())
                    {
                        switch (el1.Name.LocalName)
                        {
                            // latin sets the main font name and cs sets the complex-script font
                            // name; each keeps the last typeface attribute it finds.
                            case "latin":
                                foreach (var attr in el1.Attributes())
                                {
                                    if (attr.Name.LocalName == "typeface")
                                    {
                                        style.FontName = attr.Value;
                                    }
                                }
                                break;
                            case "cs":
                                //Complex Script font name.
                                foreach (var attr in el1.Attributes())
                                {
                                    if (attr.Name.LocalName == "typeface")
                                    {
                                        style.FontNameCS = attr.Value;
                                    }
                                }
                                break;
                            default:
                                // Every other rPr child is tried as a fill. Only a non-empty solid
                                // result changes the color, so gradients and empty fills keep the
                                // inherited one.
                                var brush = ParseFill(el1, new Brush());
                                if (brush is SolidColorBrush && !brush.IsEmpty)
                                {
                                    style.FontColor = (brush as SolidColorBrush).Color;
                                }
                                break;
                        }
                    }
                    break;
                case "t":
                    // A later t element in the same run replaces the text of an earlier one.
                    text = el.Value;
                    break;
                default:
                    break;
            }
        }

        return new RichTextString(text, style);
    }
    #endregion

    #region Fill

    /// <summary>
    /// Applies a style element's lnRef, fillRef and fontRef to the shape, using the lists built by
    /// LoadFormatScheme. An out-of-range index is skipped without error.
    /// </summary>
    public static void ParseStyleReference(XElement element, ShapeProperty shape)
    {
        foreach (var xel in element.Elements())
        {
            Brush brush = null;

            switch (xel.Name.LocalName)
            {
                case "lnRef":
                    // lnRef counts from zero, so val="0" selects the first theme pen. The pen is
                    // cloned, so later edits to the outline leave the shared theme pen unchanged.
                    int penIndex = ValueConverters.GetAttributeByName<int>(xel, "val");
                    if (penIndex >= 0 && penIndex < pens.Count)
                    {
                        shape.SetOutline(pens[penIndex].Clone());
                        brush = shape.Outline.Fill;
                        // The pen index is also recorded as the shape's z-index.
                        shape.SetZIndex(penIndex);
                    }
                    break;
                case "fillRef":
                    int i = ValueConverters.GetAttributeByName<int>(xel, "val");

                    //Non Theme
                    if (i > 1000)
                    {
                        i = i - 1000 - 1;
                        if (i < 0 || i >= bkgFills.Count)
                            break;
                        shape.SetFill(bkgFills[i].CreateForOwner(shape));
                        brush = shape.Fill;
                        shape.SetStackOrder(i);
                    }
                    //Theme
                    else
                    {
                        // Theme fills count from one, so val="0" means no fill and val="1" selects
                        // fills[0].
                        if (i <= 0 || i > fills.Count)
                            break;
                        // CreateForOwner makes a brush for this shape from the theme fill, and the
                        // chosen index becomes the stack order.
                        shape.SetFill(fills[i - 1].CreateForOwner(shape));
                        brush = shape.Fill;
                        shape.SetStackOrder(i);
                    }

                    break;
                case "fontRef":
                    // The first child of fontRef is the color; without a child, ParseColor returns
                    // SKColor.Empty.
                    shape.Text.Color = DrawingParser.ParseColor(xel.Elements().FirstOrDefault(), ShapeDefaults2.g, false);
                    break;
                default:
                    break;
            }
            // A reference's color child tints the brush it just set, but only when that brush is a
            // solid color; picture and other brushes keep their own color.
            if (brush != null)
            {
                var col = DrawingParser.ParseColor(xel.Elements().FirstOrDefault(), ShapeDefaults2.g, false);

                if (brush is SolidColorBrush)
                {
                    (brush as SolidColorBrush).Color = col;
                }
            }
        }
    }

    /// <summary>
    ///     Empty properties means the picture or the text does not have such property.
    /// </summary>
    static Brush ParseFill(XElement element, Brush brush)
    {
        // Sets the brush from one fill element and returns it, so callers can use the result
        // inline. Unrecognised names return the brush unchanged.
        switch (element.Name.LocalName)
        {
            case "solidFill":
                var child = element.Elements().FirstOrDefault();
                // A solidFill with no color child is treated as an explicit empty fill rather than
                // left as it was.
                if (child == null)
                    return brush.SetEmpty();
                else
                    return brush.SetSolid(DrawingParser.ParseColor(child, ShapeDefaults2.g, false));
            case "blipFill":
                var img = DrawingParser.ParseImage(element);
                // An image that cannot be loaded, or whose format is Unknown, empties the brush
                // instead of giving a picture brush with no picture.
                if (img == null)
                    return brush.SetEmpty();
                else
                    return brush.CreatePictureBrush(img);
            case "bgPr":
                return brush.SetEmpty();
            default:
                var name = element.Name.LocalName;
                // Three string-table names also produce an empty brush.
                if (name == StringTable.Z(401849744) || name == StringTable.Z(401849763) || name == StringTable.Z(401849778))
                    return brush.SetEmpty();
                break;
        }

        return brush;
    }

    /// <summary>
    /// Loads the picture named by a blip child and sets its fill mode from tile or stretch
    /// children; the last of those in document order wins.
    /// </summary>
    static ImageData ParseImage(XElement element)
    {
        ImageData image = null;
        PictureFillMode mode = PictureFillMode.Stretch;
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                // Image loading.
                case "blip":
                    // The embed attribute in the relationship namespace is preferred, with link as
                    // the fallback; if a blip has neither, it is skipped.
                    var attr = ValueConverters.GetNamedAttribute<string>(el, ShapeDefaults2.dfx, "embed");
                    if (string.IsNullOrEmpty(attr))
                    {
                        attr = ValueConverters.GetNamedAttribute<string>(el, ShapeDefaults2.dfx, "link");
                        if (string.IsNullOrEmpty(attr))
                            break;
                    }

                    // Only the file name of the relationship target is kept and appended to a
                    // fixed string-table prefix to form the part path.
                    var relation = System.IO.Path.GetFileName(entries[attr].C);
                    var file = StringTable.Z(401784771) + relation;
                    var fs = partReader.jxz(file);
                    // If the reader finds no part, this blip is skipped and the loop continues
                    // with the remaining children.
                    if (fs == null)
                        continue;
                    image = ImageData.FromStream(fs);
                    break;

                case "tile":
                    mode = PictureFillMode.Tile;
                    break;
                case "stretch":
                    mode = PictureFillMode.Stretch;
                    break;

                case "stretch1":
                    // Padding in the shape.
                    var L = (double)(ValueConverters.GetAttributeByName<Measure?>(el, "l") ?? default(Measure));
                    var T = (double)(ValueConverters.GetAttributeByName<Measure?>(el, "t") ?? default(Measure));
                    var R = (double)(ValueConverters.GetAttributeByName<Measure?>(el, "r") ?? default(Measure));
                    var B = (double)(ValueConverters.GetAttributeByName<Measure?>(el, "b") ?? default(Measure));
                    var padding = new Padding(L, T, R, B);
                    break;
            }
        }

        if (image != null)
        {
            // An image in an unknown format yields null, which ParseFill turns into an empty
            // brush.
            if (image.Format == ExcelPictureFormat.Unknown)
                return null;
            else
                image.FillMode = mode;
        }
        return image;
    }

    #endregion

    #region Pen

    /// <summary>
    /// Updates an existing pen in place. Attributes and children that are missing keep the pen's
    /// current values, so explicit ln settings layer over a style pen.
    /// </summary>
    static void ParsePen(XElement element, Pen pen)
    {
        var width = ValueConverters.GetAttributeByName<int?>(element, "w");
        if (width != null)
        {
            // Widths are EMU, so w="12700" gives 1 point and w="9525" gives 0.75.
            pen.Width = LengthConverter.ToPoints(width.Value, LengthUnit.Emu);
        }

        // The cap is assigned only when the attribute parses, so a missing cap keeps the pen's
        // current value.
        var cap = ValueConverters.GetAttributeByName<LineCapStyle?>(element, "cap");
        if (cap != null)
        {
            pen.CapStyle = cap ?? LineCapStyle.Flat;
        }

        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "prstDash":
                    // A prstDash whose value is missing or does not parse resets the dash to
                    // Solid.
                    pen.DashStyle = ValueConverters.GetAttribute<LineDashStyle?>(el) ?? LineDashStyle.Solid;
                    break;
                case "round":
                    pen.JoinStyle = LineJoinStyle.Round;
                    break;
                case "bevel":
                    pen.JoinStyle = LineJoinStyle.Bevel;
                    break;
                case "miter":
                    pen.JoinStyle = LineJoinStyle.Miter;
                    break;
                case "headEnd":
                    // Each end's type defaults to None and its width and length default to Medium
                    // when an attribute is missing.
                    pen.HeadEnd = ValueConverters.GetAttributeByName<LineEndType?>(el, "type") ?? LineEndType.None;
                    pen.HeadEndWidth = ValueConverters.GetAttributeByName<LineEndLength?>(el, "w") ?? LineEndLength.Medium;
                    pen.HeadEndLength = ValueConverters.GetAttributeByName<LineEndLength?>(el, "len") ?? LineEndLength.Medium;
                    break;
                case "tailEnd":
                    pen.TailEnd = ValueConverters.GetAttributeByName<LineEndType?>(el, "type") ?? LineEndType.None;
                    pen.TailEndWidth = ValueConverters.GetAttributeByName<LineEndLength?>(el, "w") ?? LineEndLength.Medium;
                    pen.TailEndLength = ValueConverters.GetAttributeByName<LineEndLength?>(el, "len") ?? LineEndLength.Medium;
                    break;
                default:
                    // One string-table name resets the dash to Solid; every other child is read as
                    // a fill into the pen's own brush.
                    if (el.Name.LocalName == StringTable.Z(401849941))
                        pen.DashStyle = LineDashStyle.Solid;
                    else
                        ParseFill(el, pen.Fill);
                    break;
            }
        }
    }
    #endregion

    #region Supportive functions

    /// <summary>
    /// Resolves one DrawingML color element to an SKColor, then applies its transform children in
    /// document order; a null or unknown element gives SKColor.Empty.
    /// </summary>
    static SKColor ParseColor(XElement element, XNamespace ns, bool invert)
    {
        if (element == null)
            return SKColor.Empty;

        var color = SKColor
            .Empty;

        switch (element.Name.LocalName)
        {
            case "srgbClr":
                int redMax = 255;
                // Each channel is 255 times the integer part of the measure, divided by 100 and
                // truncated, so 50 becomes 127.
                byte red = (byte)(redMax * (int)(ValueConverters.GetNamedAttribute<Measure?>(element, ns, "r") ?? default(Measure)) / 100d);
                int greenMax = 255;
                byte green = (byte)(greenMax * (int)(ValueConverters.GetNamedAttribute<Measure?>(element, ns, "g") ?? default(Measure)) / 100d);
                int blueMax = 255;
                byte blue = (byte)(blueMax * (int)(ValueConverters.GetNamedAttribute<Measure?>(element, ns, "b") ?? default(Measure)) / 100d);

                color = new SKColor(red, green, blue);
                break;
            case "schemeClr":
                // A missing or unreadable val falls back to the enum's default member before the
                // lookup.
                var schemeName = ValueConverters.GetQualifiedAttribute<SchemeColorName?>(element, ns) ?? default(SchemeColorName);
                SchemeColors.TryGetValue(schemeName, out color);
                break;
            case "hslClr":
                // The hue is divided by 360 and the saturation and lightness by 100, so a hue of
                // 180 becomes 0.5.
                var hue = ValueConverters.GetNamedAttribute<double>(element, ns, "hue") / 360d;
                var saturation = (double)(ValueConverters.GetNamedAttribute<Measure?>(element, ns, "sat") ?? default(Measure)) / 100d;
                var lightness = (double)(ValueConverters.GetNamedAttribute<Measure?>(element, ns, "lum") ?? default(Measure)) / 100d;
                color = ColorMath.luw(hue, saturation, lightness);
                break;
            case "attach:":
                SKColor? attached = ValueConverters.GetQualifiedAttribute<SKColor?>(element, ns);
                color = attached ?? SKColor.Empty;
                break;
            default:
                // One more string-table element name reads its color from an attribute whose name
                // also comes from the string table.
                if (element.Name.LocalName == StringTable.Z(401847026))
                {
                    color = ValueConverters.GetNamedAttribute<SKColor?>(element, ns, StringTable.Z(401846955)) ?? SKColor.Empty;
                    break;
                }
                // Unrecognised color elements return at once, so their transform children are
                // never applied.
                return SKColor.Empty;
        }

        // Transforms run only when a base color was resolved; an Empty result is returned
        // untouched.
        if (color != SKColor.Empty)
        {
            // Transformation.
            // The color transforms are done in the order they occur in DrawingML, so Lum-Mod="30000" Lum-Off="70000" produces a different result than if the order were reversed.
            foreach (var el in element.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "alpha":
                        // The measure divided by 100 becomes the alpha channel, so 50 gives
                        // (byte)127.5 = 127. With invert set, the value is replaced by one minus
                        // it.
                        double alpha = (double)(ValueConverters.GetQualifiedAttribute<Measure?>(el, ns) ?? default(Measure)) / 100d;

                        if (invert)
                            alpha = 1d - alpha;

                        color = new SKColor(color.Red, color.Green, color.Blue, (byte)(255d * alpha));
                        break;
                    case "lum":
                    case "lumMod":
                        double lumFactor = (double)(ValueConverters.GetQualifiedAttribute<Measure?>(el, ns) ?? default(Measure)) / 100d;

                        double lumH, lumS, lumL;
                        ColorMath.Z(color, out lumH, out lumS, out lumL);
                        // The lightness is scaled by the factor: a lightness of 0.8 with a factor
                        // of 0.5 gives 0.4.
                        lumL = lumL * lumFactor;
                        color = ColorMath.luw(lumH, lumS, lumL);

                        break;
                    case "lumOff":
                        double offset = (double)(ValueConverters.GetQualifiedAttribute<Measure?>(el, ns) ?? default(Measure)) / 100d;

                        double offH, offS, offL;
                        ColorMath.Z(color, out offH, out offS, out offL);
                        // The offset is added to the lightness and only the upper end is clamped,
                        // so 0.7 plus 0.5 gives 1.0.
                        offL = offL + offset;
                        if (offL > 1d)
                            offL = 1d;
                        color = ColorMath.luw(offH, offS, offL);

                        break;

                    default:
                        if (el.Name.LocalName == StringTable.Z(401846965))
                        {
                            double tint = (double)(ValueConverters.GetQualifiedAttribute<Measure?>(el, ns) ?? default(Measure)) / 100d;

                            double tintH, tintS, tintL;
                            ColorMath.Z(color, out tintH, out tintS, out tintL);
                            // Lightness L becomes L times tint plus one minus tint; L = 0.2 and
                            // tint = 0.6 give 0.12 + 0.4 = 0.52, moving toward white.
                            tintL = tintL * tint + (1d - tint);
                            color = ColorMath.luw(tintH, tintS, tintL);
                        }
                        break;
                }
            }
        }

        return color;
    }

    /// <summary>
    /// Writes rotation, flips, position, size and child size from an xfrm element to the shape and
    /// returns its child offset.
    /// </summary>
    static Point ParseTransform(XElement element, ShapeProperty shape)
    {
        // rot is in 60000ths of a degree, so rot="5400000" gives 90.
        shape.Rotation = (ValueConverters.GetAttributeByName<int>(element, "rot")) / 60000d;

        // The flip flags are combined, so flipH and flipV together give X | Y.
        shape.FlipOrientation = (ValueConverters.GetAttributeByName<bool>(element, "flipH") ? FlipOrientation.X : FlipOrientation.None) |
            (ValueConverters.GetAttributeByName<bool>(element, "flipV") ? FlipOrientation.Y : FlipOrientation.None);

        Point r = new Point(0d, 0d);
        foreach (var el in element.Elements())
        {
            switch (el.Name.LocalName)
            {
                case "off":
                    var x = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "x"), LengthUnit.Emu);
                    var y = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "y"), LengthUnit.Emu);
                    // Position and size are EMU converted to points and replace the shape's values
                    // whenever off or ext is present.
                    shape.Position = new Point(x, y);
                    break;
                case "ext":
                    var w = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "cx"), LengthUnit.Emu);
                    var h = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "cy"), LengthUnit.Emu);
                    shape.Size = new Size(w, h);
                    break;

                case "chOff":
                    //For groups.

                    var chX = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "x"), LengthUnit.Emu);
                    var chY = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "y"), LengthUnit.Emu);
                    // The child offset is not stored on the shape; it only reaches callers as the
                    // return value, through ParseShapeGeometry.
                    r = new Point(chX, chY);
                    break;
                case "chExt":
                    //For groups.

                    var chW = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "cx"), LengthUnit.Emu);
                    var chH = LengthConverter.ToPoints(ValueConverters.GetAttributeByName<int>(el, "cy"), LengthUnit.Emu);
                    // The child extent is stored on the shape, while the child offset is returned
                    // instead.
                    shape.ChildSize = new Size(chW, chH);
                    break;
                default:
                    break;
            }
        }

        return r;
    }
    #endregion
}
