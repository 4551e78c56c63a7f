/*
 * Reads DOCX drawing content into the document model's shapes by walking DrawingML and VML
 * elements child by child and mapping them onto shapes, pens, brushes, images and text-box
 * settings. Group parsing passes grpSpPr to Parse_spPr, which returns the group's child offset
 * from its transform, and then shifts each child built by Parse_shape by that offset. Picture and
 * wps shape parsing apply theme style references first, cloning pens and brushes from lists the
 * reader holds, and then let the explicit shape properties overwrite them. Images are resolved
 * through the relationships of the part held in currentPart. Most lengths arrive in EMU and are
 * stored in points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Packaging;
using System.Globalization;
using System.Xml.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.DocX
{
    internal partial class DocXReader : IDocumentReader
    {
        /// <summary>
        /// Supplies EmbedExternalImages and PreserveUnsupportedFeatures to Parse_imageData, which
        /// reads it without a null check, so it must be set before image data is parsed.
        /// </summary>
        private DocxLoadOptions loadOptions;
        private DocumentCore document;
        private Package package;
        // The folder of the file being read; null when the stream is not a file.
        private string documentFolder;
        private PackagePart mainPart;
        /// <summary>
        /// The part whose relationships resolve image ids in Parse_imageData; while it is null,
        /// every imagedata element is skipped.
        /// </summary>
        private PackagePart currentPart;
        private bool isLoading;
        private NumberFormatInfo numberFormatInfo;
        /// <summary>
        /// Relationship ids of images, recorded only when PreserveUnsupportedFeatures is on.
        /// </summary>
        private List<string> imageIds;
        private Dictionary<string, string> idImages;
        private string currentRelHash;
        private Dictionary<string, HeaderFooter> dicHeadersFooters;
        private Dictionary<string, Style> dicStyle;
        private Dictionary<string, ListStyle> dicListStyle;
        private Dictionary<string, ListFormat> dicListFormat;
        private Dictionary<string, Note> dicFootnotes;
        private Dictionary<string, Note> dicEndnotes;
        private Dictionary<string, Comment> dicComment;
        private string majorLatinFont;
        private string majorEastAsiaFont;
        private string majorComplexScriptFont;
        private string minorLatinFont;
        private string minorEastAsiaFont;
        private string minorComplexScriptFont;
        private CultureInfo latinCulture;
        private CultureInfo eastAsiaCulture;
        private CultureInfo bidiCulture;
        private Dictionary<CultureInfo, string> dicLanguages;
        private Dictionary<CultureInfo, string> dicLanguageIds;
        private Dictionary<ST_ThemeColor, Color> dicThemeColors;
        /// <summary>
        /// Theme fill list that Parse_s_style indexes with a one-based fillRef idx: idx 1 picks
        /// element 0.
        /// </summary>
        private List<PrivovanSoft.Document.Drawing.Brush> dicSolidBrushes;
        /// <summary>
        /// Second theme fill list, reached by fillRef idx above 1000: idx 1001 picks element 0.
        /// </summary>
        private List<PrivovanSoft.Document.Drawing.Brush> dicSpecialBrushes;
        /// <summary>
        /// Theme line list indexed by lnRef idx minus one; Parse_s_style hands out clones of its
        /// entries.
        /// </summary>
        private List<PrivovanSoft.Document.Drawing.Pen> dicPens;
        private int tableLevel;
        private RevisionGroup currentBookmarkRevision;
        private Dictionary<string, RevisionGroup> dicBookmarkRevisions;
        private Dictionary<string, XElement> dicDrawingShapes;

        #region Constructions

        public DocXReader()
        {
            this.dicDrawingShapes = new Dictionary<string, XElement>();
            //computute separator
            this.numberFormatInfo = new System.Globalization.NumberFormatInfo();
            // A fixed '.' decimal separator, so any number parsed with this format does not depend
            // on the thread culture.
            this.numberFormatInfo.NumberDecimalSeparator = ".";

            this.idImages = new Dictionary<string, string>();
            this.currentRelHash = null;

            this.imageIds = new List<string>();
            this.dicHeadersFooters = new Dictionary<string, HeaderFooter>();
            this.dicStyle = new Dictionary<string, Style>();
            this.dicListStyle = new Dictionary<string, ListStyle>();
            this.dicListFormat = new Dictionary<string, ListFormat>();
            this.dicFootnotes = new Dictionary<string, Note>();
            this.dicEndnotes = new Dictionary<string, Note>();
            this.dicComment = new Dictionary<string, Comment>();
            this.dicPens = new List<PrivovanSoft.Document.Drawing.Pen>();
            this.dicSolidBrushes = new List<PrivovanSoft.Document.Drawing.Brush>();
            this.dicSpecialBrushes = new List<PrivovanSoft.Document.Drawing.Brush>();
            this.dicThemeColors = new Dictionary<ST_ThemeColor, Color>();
            this.dicLanguages = new Dictionary<CultureInfo, string>();
            this.dicLanguageIds = new Dictionary<CultureInfo, string>();

            this.LoadingBlockCollections = new Stack<BlockCollection>();
            this.tableLevel = -1;

            this.dicBookmarkRevisions = new Dictionary<string, RevisionGroup>();
            this.currentBookmarkRevision = null;
        }

        #endregion
        #region Draw_____________________________________________________
        #region DrawingML_____________________________________________________

        /// <summary>
        /// Reads integer x and y attributes and divides both by 2268.0; returns false with a
        /// default point when either is missing, empty or not a valid Int32.
        /// </summary>
        private bool Parse_pt(XElement xe, out PrivovanSoft.Document.Drawing.Point point)
        {
            point = default(PrivovanSoft.Document.Drawing.Point);
            string x = DocXProperty.GetAttr<string>(xe, "x");
            string y = DocXProperty.GetAttr<string>(xe, "y");
            if (String.IsNullOrEmpty(x) || String.IsNullOrEmpty(y))
            {
                return false;
            }
            int x2 = 0;
            int y2 = 0;
            if (!(Int32.TryParse(x, out x2) && Int32.TryParse(y, out y2)))
            {
                return false;
            };
            // Worked case: x="4536", y="2268" gives the point (2.0, 1.0).
            point = new PrivovanSoft.Document.Drawing.Point(x2 / 2268.0, y2 / 2268.0);
            return true;
        }

        /// <summary>
        /// Builds a closed polygon from moveTo and lnTo children; other child names are ignored,
        /// and points that fail Parse_pt are dropped.
        /// </summary>
        private PrivovanSoft.Document.Drawing.Point[] Parse_path_pt(XElement xe)
        {
            List<PrivovanSoft.Document.Drawing.Point> list = new List<PrivovanSoft.Document.Drawing.Point>();
            IEnumerable<XElement> xItems = xe.Elements();
            foreach (XElement i in xItems)
            {
                string a = i.Name.LocalName;
                PrivovanSoft.Document.Drawing.Point item;
                if ((a == "moveTo"))
                {
                    if (this.Parse_pt(i, out item))
                    {
                        // A later moveTo throws away all earlier points, so only the last subpath
                        // is kept.
                        list.Clear();
                        list.Add(item);
                    };
                }
                else if ((a == "lnTo"))
                {
                    if (this.Parse_pt(i, out item))
                    {
                        list.Add(item);
                    };
                }
            }
            // Fewer than three points cannot enclose an area, so the caller gets null.
            if ((list.Count < 3)) return null;
            // Closes the ring: moveTo A, lnTo B, lnTo C gives A, B, C, A; when the last point
            // already equals the first, nothing is appended.
            if ((list[0] != list[(list.Count - 1)])) list.Add(new PrivovanSoft.Document.Drawing.Point(list[0].X, list[0].Y));
            return list.ToArray();
        }

        /// <summary>
        /// Collects the image reference, fill mode and crop from the children of a blip-style
        /// element, then loads and crops the image; returns null when no usable image results.
        /// </summary>
        private PrivovanSoft.Document.Drawing.ImageData Parse_imageData(XElement elem)
        {
            PrivovanSoft.Document.Drawing.ImageData img = null;
            PictureFillMode fillMode = PictureFillMode.Stretch;
            Padding? cropPadding = null;
            foreach (XElement e in elem.Elements())
            {
                string a = e.Name.LocalName;
                if ((a == "imagedata"))
                {
                    // The id comes from r:id, falling back to r:pict; with neither, or with no
                    // matching relationship on currentPart, this element is skipped.
                    string rId = DocXProperty.GetAttr<string>(e, xmlns.r, "id");
                    if (String.IsNullOrEmpty(rId))
                    {
                        rId = DocXProperty.GetAttr<string>(e, xmlns.r, "pict");
                        if (String.IsNullOrEmpty(rId)) continue;
                    };
                    if ((this.currentPart == null || !this.currentPart.RelationshipExists(rId))) continue;
                    PackageRelationship rel = this.currentPart.GetRelationship(rId);
                    // Internal targets are read from the package part, with the picture format
                    // chosen from the target's file extension.
                    if ((rel.TargetMode == TargetMode.Internal))
                    {
                        using (Stream s = this.GetPartByUri(rel.TargetUri).GetStream())
                        {
                            img = PrivovanSoft.Document.Drawing.ImageData.Load(s, PrivovanSoft.Document.Drawing.ImageData.Ext2PictureFormat(rel.TargetUri.OriginalString));
                        }
                    }
                    else if ((rel.TargetUri.IsAbsoluteUri && rel.TargetUri.IsFile))
                    {
                        try
                        {
                            // External file targets are loaded from their local path, passing the
                            // inverse of EmbedExternalImages; a load failure is caught and leaves
                            // img unchanged.
                            img = PrivovanSoft.Document.Drawing.ImageData.Load(rel.TargetUri.LocalPath, !this.loadOptions.EmbedExternalImages);
                        }
                        catch
                        {
                        }
                    };
                    // Only with PreserveUnsupportedFeatures is the rId remembered in imageIds.
                    if (!this.loadOptions.PreserveUnsupportedFeatures) continue;
                    this.imageIds.Add(rId);
                }
                else if ((a == "tile"))
                {
                    // Tile and stretch overwrite each other, so the last one in document order
                    // wins; Stretch is the default.
                    fillMode = PictureFillMode.Tile;
                }
                else if ((a == "stretch"))
                {
                    fillMode = PictureFillMode.Stretch;
                }
                else if ((a == "fill"))
                {
                    // The four crop edges are percentages; missing ones become zero, so a fill
                    // with only l set crops the left side alone.
                    double left = (double)DocXProperty.GetAttr<ST_Percentage?>(e, "l").GetValueOrDefault(); //Crop left
                    double top = (double)DocXProperty.GetAttr<ST_Percentage?>(e, "t").GetValueOrDefault();    //Crop top
                    double right = (double)DocXProperty.GetAttr<ST_Percentage?>(e, "r").GetValueOrDefault();    //Crop right
                    double bottom = (double)DocXProperty.GetAttr<ST_Percentage?>(e, "b").GetValueOrDefault(); //Crop bottom
                    cropPadding = new Padding(left, top, right, bottom);
                }
            }
            if ((img != null))
            {
                // An image whose format is Unknown makes the whole method return null, discarding
                // fill mode and crop.
                if ((img.Format == PrivovanSoft.Document.Drawing.PictureFormat.Unknown))
                    return null;
                img.FillMode = fillMode;
            };
            // Cropping applies only to non-metafile formats; Wmf and Emf images keep their full
            // area, and crop without an image is ignored.
            if (((cropPadding != null) && img != null && (img.Format != PrivovanSoft.Document.Drawing.PictureFormat.Wmf && img.Format != PrivovanSoft.Document.Drawing.PictureFormat.Emf)))
            {
                try
                {
                    PrivovanSoft.Document.Drawing.Size imgSize = img.GetPhysicalSize();
                    // Percentages become lengths of the physical size: l=10 on an image 200 wide
                    // crops 20 from the left; any exception here leaves the image uncropped.
                    Padding newCrop = new Padding((cropPadding.Value.Left / 100.0) * imgSize.Width, (cropPadding.Value.Top / 100.0) * imgSize.Height, (cropPadding.Value.Right / 100.0) * imgSize.Width, (cropPadding.Value.Bottom / 100.0) * imgSize.Height);
                    img.Crop(newCrop);
                }
                catch
                {
                }
            };
            // An image that reports itself invalid yields null, while an unknown validity (no
            // value) is accepted.
            return ((img != null) && (!img.IsValidImage.HasValue || img.IsValidImage.Value == true)) ? img : null;
        }

        // Parse DrawingML nodes
        private PrivovanSoft.Document.Drawing.Brush Parse_drawingFill(XElement elem, PrivovanSoft.Document.Drawing.Brush fill)
        {
            // Picks the fill kind from the element's name and returns what the matching Set call
            // on the brush returns; unknown names leave the brush untouched and return it as
            // passed.
            string n = elem.Name.LocalName;
            if ((n == "noFill"))
            {
                return fill.SetEmpty();
            }
            else if ((n == "solidFill"))
            {
                XElement xColor = elem.Elements().FirstOrDefault();
                // A solidFill with no colour child still becomes a solid brush, with Color.Empty.
                if ((xColor == null)) return fill.SetSolid(Color.Empty);
                return fill.SetSolid(this.ParseColor(xColor, xmlns.empty, false));
            }
            else if ((n == "blipFill"))
            {
                // A blipFill whose image cannot be loaded falls back to an empty fill.
                PrivovanSoft.Document.Drawing.ImageData image = this.Parse_imageData(elem);
                if ((image == null)) return fill.SetEmpty();
                return fill.SetPicture(image);
            }
            else if ((n == "gradFill") || (n == "grpFill") || (n == "pattFill"))
            {
                //Not realised
                return fill.SetEmpty();
            }
            return fill;
        }

        /// <summary>
        /// Applies an a:ln element to the given pen in place: width and cap come from attributes,
        /// dash, join and line ends from child elements.
        /// </summary>
        private void Parse_a_ln(XElement curNode, PrivovanSoft.Document.Drawing.Pen pen)
        {
            string n;
            int? lw = DocXProperty.GetAttr<int?>(curNode, "w");
            if (lw.HasValue)
            {
                // Width is given in EMU and stored in points; without w the pen keeps its current
                // width.
                pen.Width = LengthUnitConverter.ToPoint(lw.Value, LengthUnit.Emu);
            };
            LineCapStyle? capStyle = DocXProperty.GetAttr<LineCapStyle?>(curNode, "cap");
            if (capStyle.HasValue)
            {
                pen.CapStyle = capStyle.GetValueOrDefault(LineCapStyle.Flat);
            };
            foreach (XElement e in curNode.Elements())
            {
                n = e.Name.LocalName;
                switch (n)
                {
                    case "prstDash":
                        // A prstDash without a readable val falls back to Solid, and a custom dash
                        // pattern is also read as Solid.
                        pen.DashStyle = DocXProperty.GetValAttr<LineDashStyle?>(e).GetValueOrDefault(LineDashStyle.Solid);
                        break;
                    case "custDash":
                        pen.DashStyle = LineDashStyle.Solid;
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
                        // Missing line-end attributes default to no end shape with medium width
                        // and length; tailEnd below follows the same rule.
                        pen.HeadEnd = DocXProperty.GetAttr<LineEndType?>(e, "type").GetValueOrDefault(LineEndType.None);
                        pen.HeadEndWidth = DocXProperty.GetAttr<LineEndLength?>(e, "w").GetValueOrDefault(LineEndLength.Medium);
                        pen.HeadEndLength = DocXProperty.GetAttr<LineEndLength?>(e, "len").GetValueOrDefault(LineEndLength.Medium);
                        break;
                    case "tailEnd":
                        pen.TailEnd = DocXProperty.GetAttr<LineEndType?>(e, "type").GetValueOrDefault(LineEndType.None);
                        pen.TailEndWidth = DocXProperty.GetAttr<LineEndLength?>(e, "w").GetValueOrDefault(LineEndLength.Medium);
                        pen.TailEndLength = DocXProperty.GetAttr<LineEndLength?>(e, "len").GetValueOrDefault(LineEndLength.Medium);
                        break;
                    default:
                        //part of fill
                        Parse_drawingFill(e, pen.Fill);
                        break;
                }
            }
            return ;
        }

        /// <summary>
        /// Reads an a:xfrm into the shape's rotation, flip, position and size, and returns the
        /// chOff offset in points so the caller can shift child coordinates; a zero point is
        /// returned when there is none.
        /// </summary>
        private PrivovanSoft.Document.Drawing.Point Parse_a_xfrm(XElement xXfrm, PrivovanSoft.Document.Drawing.ShapeBase shape)
        {
            // Rotation is stored in 60000ths of a degree, so rot=5400000 becomes 90.
            shape.Rotation = DocXProperty.GetAttr<int>(xXfrm, "rot") / 60000.0;
            bool flipHor = DocXProperty.GetAttr<bool>(xXfrm, "flipH");
            bool flipVer = DocXProperty.GetAttr<bool>(xXfrm, "flipV");
            // Both flip flags can be set at once, giving Horizontal | Vertical.
            FlipOrientation flip = FlipOrientation.None;
            if (flipHor) flip |= FlipOrientation.Horizontal;
            if (flipVer) flip |= FlipOrientation.Vertical;
            shape.FlipOrientation = flip;
            PrivovanSoft.Document.Drawing.Point childDelta = default(PrivovanSoft.Document.Drawing.Point);
            foreach (XElement curChild in xXfrm.Elements())
            {
                string n = curChild.Name.LocalName;
                if ((n == "off"))
                {
                    // Offsets and extents are converted from EMU to points and written through the
                    // layout cast to GroupLayout, so the shape's layout must be one.
                    double cX = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "x"), LengthUnit.Emu);
                    double cY = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "y"), LengthUnit.Emu);
                    (shape.Layout as GroupLayout).Position = new PrivovanSoft.Document.Drawing.Point(cX, cY);
                }
                else if (n == "ext")
                {
                    double cX = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "cx"), LengthUnit.Emu);
                    double cY = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "cy"), LengthUnit.Emu);
                    (shape.Layout as GroupLayout).Size = new PrivovanSoft.Document.Drawing.Size(cX, cY);
                }
                else if (n == "chOff")
                {
                    // Child offset and child extent only matter for groups; on other shapes they
                    // are read past.
                    if ((shape is PrivovanSoft.Document.Drawing.ShapeGroup))
                    {
                        //Fill values for child ShapeGroup.
                        double cX = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "x"), LengthUnit.Emu);
                        double cY = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "y"), LengthUnit.Emu);
                        childDelta = new PrivovanSoft.Document.Drawing.Point(cX, cY);
                    }
                }
                else if ((n == "chExt"))
                {
                    if (shape is ShapeGroup)
                    {
                        ShapeGroup group = shape as ShapeGroup;
                        double cX = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "cx"), LengthUnit.Emu);
                        double cY = LengthUnitConverter.ToPoint(DocXProperty.GetAttr<int>(curChild, "cy"), LengthUnit.Emu);
                        // Only groups keep the child extent, stored alongside the chOff value this
                        // method returns.
                        group.ChildSize = new PrivovanSoft.Document.Drawing.Size(cX, cY);
                    }
                }
            }
            return childDelta;
        }

        /// <summary>
        /// Walks shape properties: the transform, preset or custom geometry, the outline, and any
        /// other child as a fill. Returns the child offset from xfrm, or a zero point when xfrm is
        /// absent.
        /// </summary>
        private PrivovanSoft.Document.Drawing.Point Parse_spPr(XElement node, PrivovanSoft.Document.Drawing.ShapeBase shape)
        {
            //Selection (members of fill): noFill, solidFill, blipFill, gradFill, grpFill, pattFill
            PrivovanSoft.Document.Drawing.Point childDelta = default(PrivovanSoft.Document.Drawing.Point);
            IEnumerable<XElement> xItems = node.Elements();
            foreach (XElement curChild in xItems)
            {
                string a = curChild.Name.LocalName;
                if ((a == "xfrm"))
                {
                    childDelta = Parse_a_xfrm(curChild, shape);
                }
                else if ((a == "prstGeom"))
                {
                    // Geometry only exists on Shape, so for groups and other ShapeBase types a
                    // geometry element is ignored.
                    if (!(shape is PrivovanSoft.Document.Drawing.Shape))
                        continue;
                    // A prstGeom without prst is read as a line; the preset's default adjust
                    // values are loaded first so that avLst entries, parsed next, override them.
                    Figure preset = DocXProperty.GetAttr<Figure?>(curChild, "prst") ?? Figure.Line;
                    (shape as PrivovanSoft.Document.Drawing.Shape).Geometry.SetPreset(preset);
                    PresetGeometryLibrary.TryReadAdjustValues(preset, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry);
                    XElement xAdjNode = curChild.Element_withoutNS(XName.Get("avLst", xmlns.a.NamespaceName));
                    if (xAdjNode == null)
                        continue;
                    DMLGeometryParser.ParseAdjustValues(xAdjNode, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry, true);
                }
                else if ((a == "custGeom"))
                {
                    if (!(shape is PrivovanSoft.Document.Drawing.Shape))
                        continue;
                    // The geometry is switched to custom, its avLst adjust values are set, and
                    // only then does the helper read the rest of custGeom.
                    DMLGeometryParser helper = new DMLGeometryParser((shape as PrivovanSoft.Document.Drawing.Shape).Geometry.SetCustom());
                    XElement xAdjVal = curChild.Element_withoutNS(XName.Get("avLst", xmlns.a.NamespaceName));
                    if ((xAdjVal != null))
                    {
                        DMLGeometryParser.ParseAdjustValues(xAdjVal, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry, true);
                    }
                    helper.Parse(curChild);
                }
                else if ((a == "ln"))
                {
                    if (!(shape is PrivovanSoft.Document.Drawing.Shape))
                        continue;
                    // The outline is changed in place on the shape's existing pen; non-Shape types
                    // skip it.
                    Parse_a_ln(curChild, (shape as PrivovanSoft.Document.Drawing.Shape).Outline);
                }
                else
                {
                    // Any other child goes to Parse_drawingFill, which leaves the fill unchanged
                    // for names it does not handle.
                    Parse_drawingFill(curChild, shape.Fill);
                }
            }
            return childDelta;
        }

        /// <summary>
        /// Applies theme style references: lnRef and fillRef replace the outline or fill with
        /// clones from the reader's theme lists, then the colour given inside the reference is set
        /// on the clone when it is a solid brush. Other children of the style are ignored.
        /// </summary>
        private void Parse_s_style(XElement node, PrivovanSoft.Document.Drawing.Shape shape)
        {
            int i;
            PrivovanSoft.Document.Drawing.Brush newFill;
            IEnumerable<XElement> xItems = node.Elements();
            foreach (XElement curChild in xItems)
            {
                newFill = null;
                string a = curChild.Name.LocalName;
                if ((a == "lnRef"))
                {
                    // lnRef idx is one-based: idx 1 picks dicPens[0]; idx 0 or an idx beyond the
                    // list leaves the outline untouched.
                    i = DocXProperty.GetAttr<int>(curChild, "idx") - 1;
                    if (i >= 0 && i < dicPens.Count)
                    {
                        shape.Outline = dicPens[i].Clone();
                        newFill = shape.Outline.Fill;
                    }
                }
                else if ((a == "fillRef"))
                {
                    i = DocXProperty.GetAttr<int>(curChild, "idx");
                    // fillRef has two ranges: idx 1002 picks dicSpecialBrushes[1], idx 3 picks
                    // dicSolidBrushes[2]; idx 0 and out-of-range values change nothing.
                    if (i > 1000)
                    {
                        i -= 1001;
                        if (i >= 0 && i < dicSpecialBrushes.Count)
                        {
                            shape.Fill = dicSpecialBrushes[i].Clone(shape);
                            newFill = shape.Fill;
                        }
                    }
                    else
                    {
                        if (i > 0 && i <= dicSolidBrushes.Count)
                        {
                            shape.Fill = dicSolidBrushes[i - 1].Clone(shape);
                            newFill = shape.Fill;
                        }
                    }
                }
                else
                {
                    continue;
                }
                // Without a matching theme entry the reference's colour is not applied either.
                if (newFill == null)
                    continue;
                // The colour comes from the reference's first child and is applied only when the
                // cloned brush is solid, so picture and other brushes keep their own content.
                Color newColor = ParseColor(curChild.Elements().FirstOrDefault(), xmlns.empty, false);
                if ((newFill is PrivovanSoft.Document.Drawing.SolidColorBrush))
                {
                    (newFill as PrivovanSoft.Document.Drawing.SolidColorBrush).Color = newColor;
                }
            }
            return ;
        }

        /// <summary>
        /// Fills a Picture from a pic element: theme style first, then image, shape properties and
        /// text box settings from its children.
        /// </summary>
        private void Parse_p_pic(XElement e, PrivovanSoft.Document.Drawing.Picture pic)
        {
            // The style is applied before the loop so that explicit spPr fill and outline, read
            // later, override the theme references.
            XElement xStyle = e.Element_withoutNS(XName.Get("style", xmlns.pic.NamespaceName));
            if ((xStyle != null))
            {
                Parse_s_style(xStyle, pic);
            }
            foreach (XElement curChild in e.Elements())
            {
                string n = curChild.Name.LocalName;
                if ((n == "blipFill"))
                {
                    PrivovanSoft.Document.Drawing.ImageData img = Parse_imageData(curChild);
                    // An image that fails to load leaves the picture's current ImageData in place.
                    if ((img == null)) continue;
                    pic.ImageData = img;
                }
                else if ((n == "spPr"))
                {
                    this.Parse_spPr(curChild, pic);
                }
                else if ((n == "bodyPr"))
                {
                    // bodyPr goes through the same text box parser the VML path uses.
                    this.Parse_v_textbox(curChild, pic.Text);
                }
                else if ((n == "txbx"))
                {
                    this.Parse_txbx(curChild, pic.Text);
                }
            }
            return ;
        }
        #endregion
        #region VML_____________________________________________________

        /// <summary>
        /// Sets text anchoring, overflow, direction, wrapping, insets, autofit and rotation from a
        /// body-properties element; missing attributes fall back to the defaults written here.
        /// </summary>
        private void Parse_v_textbox(XElement e, PrivovanSoft.Document.Drawing.ShapeText text)
        {
            // Without these attributes the text is anchored at the top and overflows in both
            // directions.
            text.Anchoring = DocXProperty.GetAttr<TextAnchoringType?>(e, "v-text-anchor") ?? TextAnchoringType.Top;
            text.HorizontalOverflow = DocXProperty.GetAttr<TextHorizontalOverflowType?>(e, "horizontal-overflow") ?? TextHorizontalOverflowType.Overflow;
            text.VerticalOverflow = DocXProperty.GetAttr<TextVerticalOverflowType?>(e, "vertical-overflow") ?? TextVerticalOverflowType.Overflow;
            string direction = DocXProperty.GetAttr<string>(e, "mso-direction-alt");
            switch (direction)
            {
                case "mso-direction-alt":
                case "always":
                case "spazed":
                    text.TextDirection = TextDirection.TopToBottom;
                    break;
                case "left-to-right":
                    text.TextDirection = TextDirection.BottomToTop;
                    break;
                default:
                    text.TextDirection = TextDirection.LeftToRight;
                    break;
            }
            string wrapSt = DocXProperty.GetAttr<string>(e, "wrap");
            // Wrapping is on when wrap is absent or "square"; any other value turns it off.
            if ((string.IsNullOrEmpty(wrapSt) || wrapSt == "square"))
            {
                text.WrapText = true;
            }
            else
            {
                text.WrapText = false;
            }
            int? left = DocXProperty.GetAttr<int?>(e, "leftInset");
            // Missing insets default to 91440 EMU on left and right and 45720 EMU on top and
            // bottom, each converted to points.
            double leftInset = LengthUnitConverter.ToPoint((left ?? 91440), LengthUnit.Emu);
            int? top = DocXProperty.GetAttr<int?>(e, "topInset");
            double topInset = LengthUnitConverter.ToPoint((top ?? 45720), LengthUnit.Emu);
            int? right = DocXProperty.GetAttr<int?>(e, "rightInset");
            double rightInset = LengthUnitConverter.ToPoint((right ?? 91440), LengthUnit.Emu);
            int? bottom = DocXProperty.GetAttr<int?>(e, "bottomInset");
            double bottomInset = LengthUnitConverter.ToPoint((bottom ?? 45720), LengthUnit.Emu);
            text.Margins = new Padding(leftInset, topInset, rightInset, bottomInset);
            foreach (XElement curChild in e.Elements())
            {
                string a = curChild.Name.LocalName;
                // If both spAutoFit and noAutofit appear, the later one wins; with neither,
                // AutoFit keeps its current value.
                if ((a == "spAutoFit"))
                {
                    text.AutoFit = PrivovanSoft.Document.Drawing.ShapeAutoFit.FitShapeToText;
                }
                else if ((a == "noAutofit"))
                {
                    text.AutoFit = PrivovanSoft.Document.Drawing.ShapeAutoFit.FitTextToShape;
                }
            }
            // upright=true keeps the text level while the shape rotates, so RotateWithShape is its
            // inverse.
            text.RotateWithShape = !DocXProperty.GetAttr<bool>(e, "upright");
        }

        /// <summary>
        /// Fills a Shape from a wps element: style references first, then spPr, bodyPr and txbx in
        /// document order; other children are ignored and the child offset from Parse_spPr is not
        /// used.
        /// </summary>
        private void Parse_p_wps(XElement e, PrivovanSoft.Document.Drawing.Shape shape)
        {
            XElement xStyle = e.Element_withoutNS(XName.Get("style", xmlns.wps.NamespaceName));
            if (xStyle != null)
            {
                Parse_s_style(xStyle, shape);
            }
            foreach (XElement curChild in e.Elements())
            {
                string n = curChild.Name.LocalName;
                if ((n == "spPr"))
                {
                    Parse_spPr(curChild, shape);
                    continue;
                }
                else if ((n == "bodyPr"))
                {
                    this.Parse_v_textbox(curChild, shape.Text);
                    continue;
                }
                else if ((n == "txbx"))
                {
                    this.Parse_txbx(curChild, shape.Text);
                    continue;
                }
            }
        }

        /// <summary>
        /// Builds a group's children: grpSpPr sets the group's own transform and yields the child
        /// offset, non-visual property elements are skipped, and every other element goes through
        /// Parse_shape.
        /// </summary>
        private void Parse_gp_Shape(XElement e, PrivovanSoft.Document.Drawing.ShapeGroup shape)
        {
            PrivovanSoft.Document.Drawing.Point childDelta = default(PrivovanSoft.Document.Drawing.Point);
            ShapeBase child;
            GroupLayout layout;
            IEnumerable<XElement> xItems = e.Elements();
            foreach (XElement curChild in xItems)
            {
                string a = curChild.Name.LocalName;
                if ((a == "grpSpPr"))
                {
                    // grpSpPr has to precede the children in the XML; children parsed before it
                    // are shifted by a zero offset.
                    childDelta = this.Parse_spPr(curChild, shape);
                    continue;
                }
                if ((a == "cNvPr") || (a == "cNvGrpSpPr"))
                {
                    continue;
                }
                child = this.Parse_shape(curChild);
                // Elements that Parse_shape does not turn into a shape are dropped.
                if ((child == null)) continue;
                // The cast needs each child to carry a GroupLayout. Subtracting chOff shifts the
                // child: a child at (50, 40) with chOff (20, 10) ends at (30, 30).
                layout = (GroupLayout)child.Layout;
                PrivovanSoft.Document.Drawing.Point position = layout.Position;
                double cX = position.X - childDelta.X;
                position = layout.Position;
                layout.Position = new PrivovanSoft.Document.Drawing.Point(cX, position.Y - childDelta.Y);
                shape.ChildShapes.Add(child);
            }
            return ;
        }
        #endregion
        #endregion
    }
}
