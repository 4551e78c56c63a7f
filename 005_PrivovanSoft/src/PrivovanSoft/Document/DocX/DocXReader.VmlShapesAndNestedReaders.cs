/*
 * Turns VML drawing markup into document drawing objects. ReadGroupShapePart walks an element's
 * children and sends each shape, shapetype or group element to ReadShape or ReadGroupShape, and
 * ReadGroupShape calls back into it, so nested groups become nested ShapeGroup trees. ReadShape
 * first applies the settings of the shapetype that a shape names in its "type" attribute, then the
 * shape's own, so the shape's values win. ReadStylePipesAndBrackets parses CSS-like "name:value;"
 * text into a CharacterFormat for fill labels. The rest are relationship lookups and the
 * constructors of the nested table, row, cell, paragraph and path readers, each of which starts at
 * its root element with an empty node stack.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.CustomMarkups;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Builds a CharacterFormat from a semicolon-separated list of "name:value" pairs; any
        /// property that is not named keeps its CharacterFormat default.
        /// </summary>
        private CharacterFormat ReadStylePipesAndBrackets(string style)
        {
            // An empty or whitespace-only style gives a default format rather than null, so
            // callers can set properties on the result straight away.
            if (string.IsNullOrWhiteSpace(style))
                return new CharacterFormat();
            style = style.Replace(@""", """, @""";""");
            var cf = new CharacterFormat();
            // Empty tokens, such as the one after a trailing ';', are dropped by
            // RemoveEmptyEntries.
            foreach (string styleToken in style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Names and values are matched exactly as split, with no trimming, so whitespace
                // around a name makes it match no branch; a value that itself holds ':' splits
                // into more than two parts and the pair is skipped.
                string[] styleNameValue = styleToken.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (styleNameValue.Length == 2)
                {
                    string styleName = styleNameValue[0];
                    string styleValue = styleNameValue[1];
                    if (styleName == @"southamerica-font-family")
                    {
                        // Surrounding spaces and double quotes are trimmed, so a quoted value such
                        // as "\"Arial\"" gives Arial.
                        cf.FontName = styleValue.Trim(new char[] { ' ', '"' });
                    }
                    else if (styleName == @"font-size")
                    {
                        cf.Size = DocXProperty.ST_UniversalMeasure_R(styleValue);
                    }
                    else if (styleName == @"font-weight")
                    {
                        // Only "bold" and "bolder" set Bold; any other weight, numeric ones
                        // included, clears it.
                        cf.Bold = (styleValue == @"bold") || (styleValue == @"bolder");
                    }
                    else if (styleName == @"font-style")
                    {
                        cf.Italic = (styleValue == @"italic") || (styleValue == @"oblique");
                    }
                    else if (styleName == @"font-variant")
                    {
                        cf.SmallCaps = (@"small-caps" == styleValue);
                    }
                    else if (styleName == @"text-decoration")
                    {
                        // Both checks are substring tests, so "underline line-through" sets both
                        // the single underline and strikethrough.
                        if (styleValue.Contains("underline"))
                            cf.UnderlineStyle = UnderlineType.Single;
                        if (styleValue.Contains("line-through"))
                            cf.Strikethrough = true;
                    }
                    else if (styleName == @"font")
                    {
                        var fontProp = styleValue.Split(' ');
                        // The shorthand is read by position and needs at least five
                        // space-separated parts; "italic normal bold 12pt Arial" gives italic, no
                        // small caps, bold, a 12pt size and font Arial. A family name with a space
                        // in it keeps only its first word, and shorter shorthands are ignored.
                        if (fontProp.Length >= 5)
                        {
                            // font: <font-style> || <font-variant> || <font-weight> || <font-size>/<line-height> <font-family>
                            cf.Italic = (fontProp[0] == @"italic") || (fontProp[0] == @"oblique");
                            cf.SmallCaps = (@"small-caps" == fontProp[1]);
                            cf.Bold = (fontProp[2] == @"bold") || (fontProp[2] == @"bolder");
                            cf.Size = DocXProperty.ST_UniversalMeasure_R(fontProp[3]);
                            cf.FontName = fontProp[4].Trim(new char[] { ' ', '"' });
                        }
                    }
                }
            }

            return cf;
        }

        /// <summary>
        /// Builds a Picture when the element has readable image data and a plain Shape otherwise.
        /// ignoreStyle is true for shapetype elements, which skips both the referenced type and the
        /// style indices, and center is passed on to the position reader and also decides the last
        /// argument of the style-index calls.
        /// </summary>
        private Shape ReadShape(XElement shapeElement, bool ignoreStyle, Point? center)
        {
            Shape result;
            ImageData imageData = null;
            XElement imageDataElement = shapeElement.Element_withoutNS(XName.Get("imagedata", xmlns.v.NamespaceName));
            if (imageDataElement != null)
                imageData = tjj(imageDataElement);
            if (imageData != null)
                result = new Picture(naj, imageData);
            else
                result = new Shape(naj, new InlineLayout(new Size(0, 0)));

            // Defaults of a black 0.75 outline on a white fill are set first so that the later
            // calls only override what the markup states.
            result.Outline.Fill.SetSolid(Color.Black);
            result.Outline.Width = 0.75;
            result.Fill.SetSolid(Color.White);

            int[] styleIndices = new int[0];
            if (ignoreStyle == false)
            {
                // The "type" attribute refers to a shapetype by id, with or without a leading '#';
                // an id that is not in nbs is skipped without error.
                string refShapeId = shapeElement.GetAttr<string>("type");
                if (!string.IsNullOrEmpty(refShapeId))
                {
                    refShapeId = refShapeId.TrimStart('#');
                    if (nbs.TryGetValue(refShapeId, out XElement refShapeElement))
                    {
                        nbt(result, refShapeElement);
                        nbu(result, refShapeElement);
                        int?[] refStyleInd = tje(shapeElement);
                        int?[] styleStyleInd = tje(refShapeElement);
                        // Style indices are merged slot by slot, preferring the shape's own and
                        // then the type's, with 0 when neither has one; shape {2, null} over type
                        // {5, 7, 9} gives {2, 7, 9}.
                        styleIndices = new int[Math.Max(refStyleInd.Length, styleStyleInd.Length)];
                        for (int i = 0; i < styleIndices.Length; i++)
                        {
                            int index = 0;
                            if (i < refStyleInd.Length && refStyleInd[i].HasValue)
                                index = refStyleInd[i].Value;
                            else if (i < styleStyleInd.Length && styleStyleInd[i].HasValue)
                                index = styleStyleInd[i].Value;
                            styleIndices[i] = index;
                        }
                        // The type's settings are applied with the merged indices before the
                        // shape's own element is read below, so the shape's attributes overwrite
                        // the type's.
                        nbt(result, refShapeElement, styleIndices, !center.HasValue);
                    }
                }
            }
            nbt((ShapeBase)result, shapeElement, center);
            nbt(result, shapeElement);
            nbu(result, shapeElement);
            // When ignoreStyle is set, styleIndices stays empty and this call is skipped, just as
            // the type lookup was.
            if (ignoreStyle == false)
                nbt(result, shapeElement, styleIndices, !center.HasValue);
            // Only textbox, wrap and fill children are handled here; any other child is skipped.
            var shapeTextBoxElements = shapeElement.Elements();
            foreach (var ce in shapeTextBoxElements)
            {
                switch (ce.Name.LocalName)
                {
                    case "textbox":
                        // Text in a textbox does not rotate with the shape, unlike a fill label,
                        // which sets RotateWithShape to true.
                        result.Text.RotateWithShape = false;
                        nbt(result.Text, ce);
                        nbu(result.Text, ce);
                        nbu(ce, result.Text);
                        continue;
                    case "wrap":
                        // The wrap style is only stored when the layout is a FloatingLayout by
                        // this point, and only "square" and "tight" change it; any other type
                        // leaves the current style.
                        if (result.Layout is FloatingLayout floatingLayout)
                        {
                            var wrapStyle = ce.GetAttr<string>("type");
                            if (!string.IsNullOrEmpty(wrapStyle))
                            {
                                switch (wrapStyle)
                                {
                                    case "square":
                                        floatingLayout.WrappingStyle = WrappingStyle.Square;
                                        break;

                                    case "tight":
                                        floatingLayout.WrappingStyle = WrappingStyle.Tight;
                                        break;
                                }
                            }
                        }
                        continue;
                    case "fill":
                        // A non-empty "on" attribute becomes the text of a single-run paragraph
                        // added to the shape's text, formatted from the fill's own "style"
                        // attribute.
                        string label = ce.GetAttr<string>("on");
                        if (!string.IsNullOrEmpty(label))
                        {
                            var style = ReadStylePipesAndBrackets(ce.GetAttr<string>("style"));
                            // The label takes the shape's solid fill colour as its font colour;
                            // for any other brush, or an empty fill, the colour from the style
                            // string is kept.
                            if (!result.Fill.IsEmpty && result.Fill is SolidColorBrush)
                            {
                                style.FontColor = (result.Fill as SolidColorBrush).Color;
                            }
                            // Line spacing is set exactly to the font size with no space before or
                            // after, so the line is exactly one font size tall.
                            var tb = new Paragraph(naj, new Inline[] { new Run(naj, label, style) })
                            {
                                ParagraphFormat = new ParagraphFormat()
                                {
                                    LineSpacingRule = LineSpacingRule.Exactly,
                                    LineSpacing = style.Size,
                                    SpaceBefore = 0,
                                    SpaceAfter = 0
                                }
                            };
                            result.Text.Blocks.Add(tb);
                            // Fitting text to the shape, top anchoring and zero margins together
                            // make the label fill the shape from its top edge.
                            result.Text.AutoFit = ShapeAutoFit.FitTextToShape;
                            result.Text.Anchoring = TextAnchoringType.Top;
                            result.Text.Margins = new Padding(0);
                            result.Text.RotateWithShape = true;
                        }
                        continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a ShapeGroup whose children are placed in the group's own coordinate space,
        /// described by coordsize and coordorigin.
        /// </summary>
        ShapeGroup ReadGroupShape(XElement shapeElement, Point? center)
        {
            var result = new ShapeGroup(naj, new InlineLayout(new Size(0, 0)));
            nbt((ShapeBase)result, shapeElement, center);

            // Without a usable coordsize the child space is 1000 by 1000.
            result.ChildSize = new Size(1000, 1000);
            // coordsize must be exactly two comma-separated parts; "21600,21600" gives a 21600 by
            // 21600 child space, and a part that does not parse as an int becomes 0 while the
            // other is kept.
            string val = shapeElement.GetAttr<string>("coordsize");
            if (!string.IsNullOrWhiteSpace(val))
            {
                string[] sizes = val.Split(',');
                if (sizes.Length == 2)
                {
                    if (!int.TryParse(sizes[0], out int w))
                        w = 0;
                    if (!int.TryParse(sizes[1], out int h))
                        h = 0;
                    result.ChildSize = new Size(w, h);
                }
            }

            int left, top;
            Point chOffset = new Point(0, 0);
            // coordorigin is parsed the same way into the offset handed to every child as its
            // center argument; without it the offset is (0, 0).
            val = shapeElement.GetAttr<string>("coordorigin");
            if (!string.IsNullOrWhiteSpace(val))
            {
                string[] coords = val.Split(',');
                if (coords.Length == 2)
                {
                    if (!int.TryParse(coords[0], out left))
                        left = 0;
                    if (!int.TryParse(coords[1], out top))
                        top = 0;
                    chOffset = new Point(left, top);
                }
            }

            // Children are read through ReadGroupShapePart, so a group nested inside this one is
            // built by a recursive call to ReadGroupShape.
            foreach (ShapeBase shape in ReadGroupShapePart(shapeElement, chOffset))
                result.ChildShapes.Add(shape);

            return result;
        }

        /// <summary>
        /// A lazy iterator: each child is read only when the caller enumerates it, and child
        /// elements with any other local name yield nothing.
        /// </summary>
        IEnumerable<ShapeBase> ReadGroupShapePart(XElement partElement, Point? chOffset)
        {
            var childShapeElements = partElement.Elements();
            foreach (var se in childShapeElements)
            {
                switch (se.Name.LocalName)
                {
                    case "shape":
                        yield return ReadShape(se, false, chOffset);
                        continue;

                    case "shapetype":
                        // A shapetype child is still turned into a shape, but with ignoreStyle
                        // set, so it never looks up a referenced type or reads style indices.
                        yield return ReadShape(se, true, chOffset);
                        continue;

                    case "group":
                        yield return ReadGroupShape(se, chOffset);
                        continue;

                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Reports whether nal has a relationship with the given id.
        /// </summary>
        private bool HasRelationship(string a)
        {
            return nal.RelationshipExists(a);
        }
        /// <summary>
        /// Gives the same answer as HasRelationship, from the same nal.RelationshipExists call.
        /// </summary>
        private bool IsRelationshipDefined(string a)
        {
            return nal.RelationshipExists(a);
        }
        /// <summary>
        /// Resolves the part a relationship points to by passing its TargetUri to nbt.
        /// </summary>
        private PackagePart GetRelationshipPart(PackageRelationship a)
        {
            return nbt(a.TargetUri);
        }
        /// <summary>
        /// Resolves the target part the same way as GetRelationshipPart.
        /// </summary>
        private PackagePart GetRelationshipTargetPart(PackageRelationship a)
        {
            return nbt(a.TargetUri);
        }

        private sealed partial class TableCellReader
        {
            private DocXReader reader;
            private XElement root;
            private XNode current;
            /// <summary>
            /// Starts empty on construction.
            /// </summary>
            private Stack<XNode> closwise;
            private TableCellProperties cellProperties;
            private SectionProperties sectionProperties;
            /// <summary>
            /// Starts reading at the root itself and leaves cell and section properties null until
            /// they are found; tkb is the last step, after every field has been set.
            /// </summary>
            public TableCellReader(DocXReader reader, XElement root)
            {
                this.reader = reader;
                this.root = root;
                this.current = root;
                this.cellProperties = null;
                this.sectionProperties = null;
                this.closwise = new Stack<XNode>();
                tkb();
            }
        }

        private sealed class PathReader
        {
            /// <summary>
            /// 4/3 × (√2 − 1), about 0.5523, the usual control-point distance, as a fraction of the
            /// radius, for approximating a quarter circle with one cubic Bézier curve.
            /// </summary>
            private static readonly double CircleKappa = 1.3333333333333333 * (Math.Sqrt(2d) - 1d);
            private CustomGeometry geometry;
            private Point origin;
            private Size size;
            private int[] adjustments;
            private MatchCollection matches;
            private int position;
            public PathReader(string path, CustomGeometry geometry, int[] adjustments, Point origin, Size size)
            {
                this.geometry = geometry;
                this.adjustments = adjustments;
                this.origin = origin;
                this.size = size;
                Regex tokens = new Regex("", RegexOptions.Compiled);
                // The path is lower-cased before matching, so tokens are matched without regard to
                // case.
                this.matches = tokens.Matches(path.ToLower());
            }
        }

        private sealed partial class TableReader
        {
            private DocXReader reader;
            private XElement root;
            private XNode current;
            private Stack<XNode> closwise;
            private TableFormat tf;
            private FloatingTablePositioning flo;
            /// <summary>
            /// Table format and floating position start as fresh objects rather than null; tkf runs
            /// only after all fields are set.
            /// </summary>
            public TableReader(DocXReader reader, XElement root)
            {
                this.reader = reader;
                this.root = root;
                this.current = root;
                this.tf = new TableFormat();
                this.flo = new FloatingTablePositioning();
                this.closwise = new Stack<XNode>();
                tkf();
            }
        }

        private sealed partial class TableRowReader
        {
            private DocXReader reader;
            private XElement root;
            private XNode current;
            private Stack<XNode> closwise;
            private TableRowFormat trf;
            private TableFormat? tf;
            private BlockContentControl bcc;

            /// <summary>
            /// tf starts as null, and ndq(null) is called before tkj, once the row format and the
            /// stack exist.
            /// </summary>
            public TableRowReader(DocXReader reader, XElement root)
            {
                this.reader = reader;
                this.root = root;
                this.current = root;
                this.trf = new TableRowFormat();
                this.tf = null;
                this.closwise = new Stack<XNode>();
                ndq(null);
                tkj();
            }
        }

        private sealed partial class ParagraphReader
        {
            private DocXReader reader;
            private XElement root;
            private XNode current;
            private Stack<XNode> closwise;
            private CharacterFormat cf;
            private CharacterFormat cff;
            private ListFormat lf;
            private ParagraphFormat pf;
            private TextFrameFormat tff;
            private SectionProperties? sf;
            private SectionProperties? xsf;
            private Revision? rev;

            private XElement span;
            /// <summary>
            /// Starts with empty character, paragraph and text frame formats at the root, keeps the
            /// given section properties, which may be null, and calls tks once all of that is in
            /// place.
            /// </summary>
            public ParagraphReader(DocXReader reader, XElement root, SectionProperties? sf)
            {
                this.reader = reader;
                this.root = root;
                this.current = root;
                this.sf = sf;
                this.cf = new CharacterFormat();
                this.pf = new ParagraphFormat();
                this.tff = new TextFrameFormat();
                this.closwise = new Stack<XNode>();
                this.span = null;
                this.rev = null;
                tks();
            }
            /// <summary>
            /// Used when no section properties are passed; it is the same as passing null.
            /// </summary>
            public ParagraphReader(DocXReader reader, XElement root) :
                this(reader, root, null)
            { }
        }
    }
}
