/*
 * Reads the drawing parts of a Word package (shape transforms, geometry, outlines, fills, pictures
 * and polygon paths) into the document model's drawing objects. ParseShapeChildren is the entry
 * point for a shape's property element: it sends xfrm to ParseShapeTransform, ln to ParseOutline,
 * geometry elements to the geometry helpers, and every other child to ParseFill. ParseOutline also
 * passes unrecognised children to ParseFill, and ParseFill sends blipFill to ReadPicture.
 * ReadPicture depends on documentPart and loadOptions already being set, and it appends to
 * preservedRelationshipIds. The constructor only creates empty collections, so the package, parts
 * and options must be assigned before any picture is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using SkiaSharp;

internal sealed partial class DocxReader : DocumentLoaderBase
{
  /// <summary>
  /// ReadPicture reads EmbedExternalImages and PreserveUnsupportedFeatures from this field, and the
  /// constructor leaves it null, so it must be set before any blipFill is parsed.
  /// </summary>
  private PrivovanSoft.Document.DocxLoadOptions loadOptions;

  private PrivovanSoft.Document.DocumentCore document;

  private Package package;

  // The folder of the file being read; null when the stream is not a file.
  private string documentFolder;

  private PackagePart mainPart;

  /// <summary>
  /// ReadPicture resolves every relationship id against this part; while it is null, no picture
  /// relationship is followed and ReadPicture yields no image.
  /// </summary>
  private PackagePart documentPart;

  private bool isInitialized;

  private NumberFormatInfo numberFormat;

  /// <summary>
  /// ReadPicture appends one entry for each picture relationship it resolves when
  /// PreserveUnsupportedFeatures is on; because this is a list, the same id can appear more than
  /// once.
  /// </summary>
  private List<string> preservedRelationshipIds;

  private Dictionary<string, string> bookmarkMap;

  private string currentListId;

  private Dictionary<string, PrivovanSoft.Document.HeaderFooter> headerFooters;

  private Dictionary<string, PrivovanSoft.Document.Style> styles;

  private Dictionary<string, PrivovanSoft.Document.ListStyle> listStyles;

  private Dictionary<string, PrivovanSoft.Document.ListFormat> listFormats;

  private PrivovanSoft.Document.ListStyle listStyle;

  private Dictionary<string, PrivovanSoft.Document.Note> footnotes;

  private Dictionary<string, PrivovanSoft.Document.Note> endnotes;

  private Dictionary<string, PrivovanSoft.Document.Comment> comments;

  private string defaultAsciiFont;

  private string defaultEastAsiaFont;

  private string cachedText;

  private string defaultAsciiThemeFont;

  private string sourceName;

  private string defaultComplexThemeFont;

  private CultureInfo culture3;

  private CultureInfo culture2;

  private CultureInfo culture;

  private Dictionary<CultureInfo, string> fontNamesByCulture;

  private Dictionary<CultureInfo, string> cultureDisplayNameByCulture;

  private Dictionary<ThemeColorKey, PrivovanSoft.Document.Color> themeColors;

  private List<PrivovanSoft.Document.Drawing.Brush> fillBrushes;

  private List<PrivovanSoft.Document.Drawing.Brush> brushes;

  private List<PrivovanSoft.Document.Drawing.Pen> pens;

  /// <summary>
  /// Set to -1 by the constructor before any revision is read.
  /// </summary>
  private int activeRevisionId;

  private PrivovanSoft.Document.RevisionGroup activeRevisionGroup;

  private Dictionary<string, PrivovanSoft.Document.RevisionGroup> revisionGroups;

  private Dictionary<string, XElement> elementCache;
    /// <summary>
    /// Creates every lookup table and list empty, so later code can add to them without null
    /// checks; it also assigns a new stack of block collections to r. Package, parts, document and
    /// loadOptions stay unset here.
    /// </summary>
    public DocxReader() {
        elementCache = new Dictionary<string, XElement>();
        this.numberFormat = new NumberFormatInfo();
        // The decimal separator comes from the string table instead of the current culture, so
        // number formatting does not change with the machine's locale.
        this.numberFormat.NumberDecimalSeparator = StringTable.Z(-1806760746);
        this.bookmarkMap = new Dictionary<string, string>();
        this.currentListId = null;
        this.preservedRelationshipIds = new List<string>();
        this.headerFooters = new Dictionary<string, PrivovanSoft.Document.HeaderFooter>();
        this.styles = new Dictionary<string, PrivovanSoft.Document.Style>();
        this.listStyles = new Dictionary<string, PrivovanSoft.Document.ListStyle>();
        this.listFormats = new Dictionary<string, PrivovanSoft.Document.ListFormat>();
        this.listStyle = null;
        this.footnotes = new Dictionary<string, PrivovanSoft.Document.Note>();
        this.endnotes = new Dictionary<string, PrivovanSoft.Document.Note>();
        this.comments = new Dictionary<string, PrivovanSoft.Document.Comment>();
        this.pens = new List<PrivovanSoft.Document.Drawing.Pen>();
        this.fillBrushes = new List<PrivovanSoft.Document.Drawing.Brush>();
        this.brushes = new List<PrivovanSoft.Document.Drawing.Brush>();
        this.themeColors = new Dictionary<ThemeColorKey, PrivovanSoft.Document.Color>();
        this.fontNamesByCulture = new Dictionary<CultureInfo, string>();
        this.cultureDisplayNameByCulture = new Dictionary<CultureInfo, string>();
        this.r = new Stack<PrivovanSoft.Document.BlockCollection>();
        this.activeRevisionId = -1;
        this.revisionGroups = new Dictionary<string, RevisionGroup>();
        this.activeRevisionGroup = null;
    }

  /// <summary>
  /// Succeeds only when both coordinate attributes are present and parse as integers; each is
  /// divided by 2268.0, so x=4536, y=1134 gives the point (2.0, 0.5). On failure it returns false
  /// and point keeps its default value.
  /// </summary>
  private bool ParsePoint(XElement element, out PrivovanSoft.Document.Drawing.Point point)
  {
    point = new PrivovanSoft.Document.Drawing.Point();
    string cp1 = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806815685)), cp2 = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806856137));
    // A missing or empty attribute fails before parsing is tried, so the int.TryParse calls never
    // see an empty string.
    if (string.IsNullOrEmpty(cp1) || string.IsNullOrEmpty(cp2))
      return false;
    int result1 = 0, result2 = 0;
    if (!int.TryParse(cp1, out result1) || !int.TryParse(cp2, out result2))
      return false;
    point = new PrivovanSoft.Document.Drawing.Point((double) result1 / 2268.0, (double) result2 / 2268.0);
    return true;
  }

  /// <summary>
  /// Builds a closed polygon from path commands: moveTo starts the list again, lnTo appends, and
  /// any other element is ignored. As a result, only the last subpath is kept. For moveTo A, lnTo
  /// B, lnTo C the result is [A, B, C, A].
  /// </summary>
  private PrivovanSoft.Document.Drawing.Point[] ParsePolygonPoints(XElement element)
  {
    List<PrivovanSoft.Document.Drawing.Point> objList = new List<PrivovanSoft.Document.Drawing.Point>();
    foreach (XElement child in element.Elements())
    {
      string localName = child.Name.LocalName;
      // The nested tests let an lnTo fall through to the append after the if/else, while a moveTo
      // is handled in the else branch and every other name is skipped.
      if (!(localName == "moveTo"))
      {
        if (!(localName == "lnTo"))
          continue;
      }
      else
      {
        PrivovanSoft.Document.Drawing.Point start;
        if (!this.ParsePoint(child, out start))
          continue;
        // Clearing here drops any earlier subpath, so a path with two moveTo commands returns only
        // the points after the second one.
        objList.Clear();
        objList.Add(start);
        continue;
      }
      PrivovanSoft.Document.Drawing.Point next;
      if (this.ParsePoint(child, out next))
        objList.Add(next);
    }
    // Two points cannot enclose an area, so fewer than three parsed points gives null; points that
    // failed to parse are not counted.
    if (objList.Count < 3)
      return null;
    // The path is closed only when it is still open, so a path that already ends on its start
    // point does not get a duplicate closing point.
    if (objList[0] != objList[objList.Count - 1])
      objList.Add(new PrivovanSoft.Document.Drawing.Point(objList[0].X, objList[0].Y));
    return objList.ToArray();
  }

  /// <summary>
  /// Walks a picture element's children. blipFill supplies the image through a relationship id,
  /// tile and stretch choose the fill mode (the last one wins, and Stretch is the default), and
  /// srcRect records a crop. The loaded image is then checked for a known format, given the fill
  /// mode and cropped if any crop side is non-zero.
  /// </summary>
  private PrivovanSoft.Document.Drawing.ImageData ReadPicture(XElement element)
  {
    PrivovanSoft.Document.Drawing.ImageData imageData = null;
    PrivovanSoft.Document.Drawing.PictureFillMode fillMode = PrivovanSoft.Document.Drawing.PictureFillMode.Stretch;
    Padding? nullable1 = new Padding?();
    foreach (XElement element1 in element.Elements())
    {
      switch (element1.Name.LocalName)
      {
        case "blipFill":
          // The first search is nested: blip, then its ext children, then their name children
          // carrying a link or embed attribute. Every match that loads replaces the previous
          // imageData, so the last one wins.
          foreach (XElement element2 in element1.Elements())
          {
            if (element2.Name.LocalName == "blip")
            {
              foreach (XElement extension in element2.Elements())
              {
                if (extension.Name.LocalName != "ext")
                  continue;
                foreach (XElement element3 in extension.Elements())
                {
                  if (element3.Name.LocalName == "name")
                  {
                    // The link attribute is read first; embed is used only when link is missing or
                    // empty.
                    string s = ValueConverter.ReadAttribute<string>(element3, WordNamespaces.gjg, "link");
                    if (string.IsNullOrEmpty(s))
                    {
                      s = ValueConverter.ReadAttribute<string>(element3, WordNamespaces.gjg, "embed");
                      if (string.IsNullOrEmpty(s))
                        continue;
                    }
                    // When there is no documentPart, or the id is not a relationship of that part,
                    // this name element is skipped and the search goes on.
                    if (this.documentPart != null)
                    {
                      if (this.documentPart.RelationshipExists(s))
                      {
                        PackageRelationship relationship = this.documentPart.GetRelationship(s);
                        // An internal target is read from the package through ResolvePart. An
                        // absolute file URI is loaded from its local path, and a thrown exception
                        // leaves imageData as it was. Any other external target loads nothing.
                        if (relationship.TargetMode == TargetMode.Internal)
                        {
                          using (Stream stream = this.ResolvePart(relationship.TargetUri).GetStream())
                            imageData = PrivovanSoft.Document.Drawing.ImageData.Z(stream);
                        }
                        else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
                        {
                          try
                          {
                            imageData = PrivovanSoft.Document.Drawing.ImageData.Z(relationship.TargetUri.LocalPath, !this.loadOptions.EmbedExternalImages);
                          }
                          catch
                          {
                          }
                        }
                        if (imageData != null)
                        {
                          // A child color-effect element (biLevel, duotone, clrChange, clrRepl or
                          // grayscl) makes the loaded image go through ImageExtensions.ToPng.
                          if (element3.Elements().Any<XElement>((Func<XElement, bool>) (u => u.Name.LocalName == "biLevel" || u.Name.LocalName == "duotone" || u.Name.LocalName == "clrChange" || u.Name.LocalName == "clrRepl" || u.Name.LocalName == "grayscl")))
                            imageData = ImageExtensions.ToPng(imageData);
                        }
                        // The id is recorded once it is resolved as a relationship, whether or not
                        // an image was loaded from it.
                        if (this.loadOptions.PreserveUnsupportedFeatures)
                          this.preservedRelationshipIds.Add(s);
                      }
                      else
                        continue;
                    }
                    else
                      continue;
                  }
                }
              }
              continue;
            }
            continue;
          }
          // Fallback used when the nested search found nothing: the link or embed attribute is
          // read directly from the blipFill element and resolved the same way. Whatever the
          // outcome, the switch then ends with break.
          if (imageData == null)
          {
            string s = ValueConverter.ReadAttribute<string>(element1, WordNamespaces.gjg, "link");
            if (string.IsNullOrEmpty(s))
            {
              s = ValueConverter.ReadAttribute<string>(element1, WordNamespaces.gjg, "embed");
              if (string.IsNullOrEmpty(s))
                continue;
            }
            if (this.documentPart != null)
            {
              if (this.documentPart.RelationshipExists(s))
              {
                PackageRelationship relationship = this.documentPart.GetRelationship(s);
                if (relationship.TargetMode == TargetMode.Internal)
                {
                  using (Stream stream = this.ResolvePart(relationship.TargetUri).GetStream())
                    imageData = PrivovanSoft.Document.Drawing.ImageData.Z(stream);
                }
                else if (relationship.TargetUri.IsAbsoluteUri && relationship.TargetUri.IsFile)
                {
                  try
                  {
                    imageData = PrivovanSoft.Document.Drawing.ImageData.Z(relationship.TargetUri.LocalPath, !this.loadOptions.EmbedExternalImages);
                  }
                  catch
                  {
                  }
                }
                if (imageData != null)
                {
                  if (element1.Elements().Any<XElement>((Func<XElement, bool>) (u => u.Name.LocalName == "biLevel" || u.Name.LocalName == "duotone" || u.Name.LocalName == "clrChange" || u.Name.LocalName == "clrRepl" || u.Name.LocalName == "grayscl")))
                    imageData = ImageExtensions.ToPng(imageData);
                }
                // Both paths break out of the switch; the only difference is whether the id is
                // recorded first.
                if (!this.loadOptions.PreserveUnsupportedFeatures)
                  break;
                this.preservedRelationshipIds.Add(s);
                break;
              }
              break;
            }
            break;
          }
          break;
        case "tile":
          fillMode = PrivovanSoft.Document.Drawing.PictureFillMode.Tile;
          break;
        case "stretch":
          fillMode = PrivovanSoft.Document.Drawing.PictureFillMode.Stretch;
          break;
        case "srcRect":
          // Missing crop attributes count as 0. Padding takes its arguments in the order left,
          // top, right, bottom, unlike the l, r, t, b order in which they are read here.
          double left = (double) ValueConverter.ReadAttributeByName<MeasureValue?>(element1, "l").GetValueOrDefault((MeasureValue) 0);
          double right = (double) ValueConverter.ReadAttributeByName<MeasureValue?>(element1, "r").GetValueOrDefault((MeasureValue) 0);
          double top = (double) ValueConverter.ReadAttributeByName<MeasureValue?>(element1, "t").GetValueOrDefault((MeasureValue) 0);
          double bottom = (double) ValueConverter.ReadAttributeByName<MeasureValue?>(element1, "b").GetValueOrDefault((MeasureValue) 0);
          nullable1 = new Padding?(new Padding(left, top, right, bottom));
          // continue and break have the same effect here, because nothing in the loop follows the
          // switch.
          continue;
        default:
          continue;
      }
    }
    if (imageData != null)
    {
      // An image whose format cannot be recognised is dropped entirely, so the caller sees null
      // exactly as if nothing had loaded.
      if (imageData.Format == PrivovanSoft.Document.Drawing.PictureFormat.Unknown)
        return null;
      imageData.FillMode = fillMode;
      // A crop whose four sides are all zero is treated as no crop at all.
      if (nullable1.HasValue && (nullable1.Value.Left != 0.0 || nullable1.Value.Right != 0.0 || nullable1.Value.Top != 0.0 || nullable1.Value.Bottom != 0.0))
      {
        try
        {
          // The value taken from the original image before any re-encoding is kept in size1 and
          // handed to the cropped image at the end.
          PrivovanSoft.Document.Drawing.Size? size1 = imageData.u();
          // SVG stores the crop as Padding but still goes on to the bitmap path; if SkiaSharp
          // cannot decode it, SKBitmap.Decode returns null and the SVG is returned with only the
          // Padding set.
          if (imageData.Format == PrivovanSoft.Document.Drawing.PictureFormat.Svg)
            imageData.Padding = nullable1;
          // TIFF is re-encoded as PNG at quality 100 before decoding, and it stays PNG even if the
          // crop fails later.
          if (imageData.Format == PrivovanSoft.Document.Drawing.PictureFormat.Tiff)
            imageData = ImageExtensions.ConvertFormat(imageData, PrivovanSoft.Document.Drawing.PictureFormat.Png, 100);
          // WMF and EMF are not cropped pixel by pixel: the crop is stored as Padding and the
          // image is returned at once.
          if (imageData.Format == PrivovanSoft.Document.Drawing.PictureFormat.Wmf || imageData.Format == PrivovanSoft.Document.Drawing.PictureFormat.Emf)
          {
            imageData.Padding = nullable1;
            return imageData;
          }
          using (Stream stream = imageData.GetStream())
          {
            using (SKBitmap skBitmap = SKBitmap.Decode(stream))
            {
              if (skBitmap != null)
              {
                PrivovanSoft.Document.Drawing.Size size2 = imageData.Z().GetValueOrDefault();
                SKBitmap skBitmap1 = skBitmap;
                Padding padding = nullable1.Value;
                // Each crop side is a percentage of the image size, truncated to an integer; Left
                // = 10 with a width of 400 gives 40 pixels.
                int l_r = (int) (padding.Left / 100.0 * size2.Width);
                padding = nullable1.Value;
                int t_r = (int) (padding.Top / 100.0 * size2.Height);
                padding = nullable1.Value;
                int r_r = (int) (padding.Right / 100.0 * size2.Width);
                padding = nullable1.Value;
                int b_r = (int) (padding.Bottom / 100.0 * size2.Height);
                using (SKBitmap skBitmap2 = BitmapEncoder.Z(skBitmap1, l_r, t_r, r_r, b_r))
                {
                  using (MemoryStream memoryStream = new MemoryStream())
                  {
                    // The cropped bitmap is written at quality 100 and replaces imageData with a
                    // new image built from that stream.
                    BitmapEncoder.u(skBitmap2, memoryStream, 100);
                    imageData = PrivovanSoft.Document.Drawing.ImageData.Z((Stream) memoryStream);
                    imageData.u(size1);
                  }
                }
              }
            }
          }
        }
        catch
        {
        }
      }
    }
    return imageData;
  }

  /// <summary>
  /// Writes the fill described by one element into the given brush and returns the brush the setter
  /// gives back. Names it does not handle return the brush unchanged, which lets ParseOutline and
  /// ParseShapeChildren pass every leftover child element here.
  /// </summary>
  private PrivovanSoft.Document.Drawing.Brush ParseFill(
    XElement element,
    PrivovanSoft.Document.Drawing.Brush brush)
  {
    switch (element.Name.LocalName)
    {
      case "solidFill":
        XElement element1 = element.Elements().FirstOrDefault<XElement>();
        // The first child is taken as the colour element; a solidFill with no child becomes a
        // solid brush with Color.Empty.
        return element1 == null ? brush.SetSolid(PrivovanSoft.Document.Color.Empty) : brush.SetSolid(this.ParseColor(element1, WordNamespaces.g, false));
      case "blipFill":
        PrivovanSoft.Document.Drawing.ImageData imageData = this.ReadPicture(element);
        // A blipFill whose picture fails to load or has an unknown format empties the brush
        // instead of leaving an older fill in place.
        return imageData == null ? brush.SetEmpty() : brush.Z(imageData);
      case "gradFill":
        Dictionary<int, PrivovanSoft.Document.Color> pos_colors = new Dictionary<int, PrivovanSoft.Document.Color>();
        PrivovanSoft.Document.Drawing.GradientColorBrush gradientColorBrush1 = brush.SetGradient(pos_colors);
        gradientColorBrush1.RotWithShape = ValueConverter.ReadAttributeByName<int>(element, "rotWithShape") == 1;
        gradientColorBrush1.Flip = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.FlipOrientation>(element, "flip");
        foreach (XElement element2 in element.Elements())
        {
          switch (element2.Name.LocalName)
          {
            case "gsLst":
              foreach (XElement element3 in element2.Elements())
              {
                if (element3.Name.LocalName == "gs")
                {
                  // Stop positions are divided by 1000 using integer division, so pos 50000
                  // becomes key 50. Two stops that map to the same key overwrite each other, and
                  // the later one wins.
                  int key = ValueConverter.ReadAttributeByName<int>(element3, "pos") / 1000;
                  PrivovanSoft.Document.Color color = this.ParseColor(element3.Elements().FirstOrDefault<XElement>(), WordNamespaces.g, false);
                  gradientColorBrush1.Colors[key] = color;
                }
              }
              continue;
            case "lin":
              gradientColorBrush1.Path = PrivovanSoft.Document.Drawing.GradientPath.Line;
              // Integer division by 60000 truncates the angle: 5400000 gives 90, while 2730000
              // gives 45, not 45.5.
              gradientColorBrush1.Angle = ValueConverter.ReadAttributeByName<int>(element2, "ang") / 60000;
              gradientColorBrush1.Scaled = ValueConverter.ReadAttributeByName<int>(element2, "scaled") == 1;
              continue;
            case "path":
              gradientColorBrush1.Path = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.GradientPath>(element2, "path");
              continue;
            case "tileRect":
              // Each edge is divided by 1000. When all four are zero, Tile is left as it was.
              int num1 = ValueConverter.ReadAttributeByName<int>(element2, "l") / 1000;
              int num2 = ValueConverter.ReadAttributeByName<int>(element2, "t") / 1000;
              int num3 = ValueConverter.ReadAttributeByName<int>(element2, "r") / 1000;
              int num4 = ValueConverter.ReadAttributeByName<int>(element2, "b") / 1000;
              if (num1 != 0 || num2 != 0 || num3 != 0 || num4 != 0)
              {
                gradientColorBrush1.Tile = new PrivovanSoft.Document.Drawing.Rectangle((double) num1, (double) num2, (double) num3, (double) num4);
                continue;
              }
              continue;
            default:
              continue;
          }
        }
        // A gradient needs at least two distinct stop keys; with fewer, the brush is emptied, and
        // the same brush object is returned either way.
        if (gradientColorBrush1.Colors.Count < 2)
          brush.SetEmpty();
        return brush;
      case "noFill":
        return brush.SetEmpty();
      // Two more element names, read from the string table, also produce an empty brush.
      case string name when name == StringTable.Z(-1806845722) || name == StringTable.Z(-1806845737):
        return brush.SetEmpty();
      default:
        return brush;
    }
  }

  /// <summary>
  /// Updates the pen in place from an outline element. Attributes or children that are absent leave
  /// the pen's current values alone. The width is converted from EMU, so w=12700 gives 1 pt.
  /// </summary>
  private void ParseOutline(XElement element, PrivovanSoft.Document.Drawing.Pen pen)
  {
    int? nullable1 = ValueConverter.ReadAttributeByName<int?>(element, "w");
    if (nullable1.HasValue)
      pen.Width = LengthUnitConverter.ToPoints((double) nullable1.Value, LengthUnit.Emu);
    PrivovanSoft.Document.Drawing.LineCapStyle? nullable2 = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineCapStyle?>(element, "cap");
    if (nullable2.HasValue)
      pen.CapStyle = nullable2.GetValueOrDefault();
    foreach (XElement child in element.Elements())
    {
      switch (child.Name.LocalName)
      {
        case "prstDash":
          // A prstDash without a readable value falls back to Solid.
          pen.DashStyle = ValueConverter.ReadDefaultAttribute<PrivovanSoft.Document.Drawing.LineDashStyle?>(child).GetValueOrDefault(PrivovanSoft.Document.Drawing.LineDashStyle.Solid);
          continue;
        case "custDash":
          // Custom dash patterns are not read; the line becomes Solid.
          pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.Solid;
          continue;
        case "round":
          pen.JoinStyle = PrivovanSoft.Document.Drawing.LineJoinStyle.Round;
          continue;
        case "bevel":
          pen.JoinStyle = PrivovanSoft.Document.Drawing.LineJoinStyle.Bevel;
          continue;
        case "miter":
          pen.JoinStyle = PrivovanSoft.Document.Drawing.LineJoinStyle.Miter;
          continue;
        case "headEnd":
          // A missing type means no line end, and a missing width or length means Medium.
          pen.HeadEnd = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndType?>(child, "type").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndType.None);
          pen.HeadEndWidth = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndLength?>(child, "w").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndLength.Medium);
          pen.HeadEndLength = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndLength?>(child, "len").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndLength.Medium);
          continue;
        case "tailEnd":
          pen.TailEnd = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndType?>(child, "type").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndType.None);
          pen.TailEndWidth = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndLength?>(child, "w").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndLength.Medium);
          pen.TailEndLength = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.LineEndLength?>(child, "len").GetValueOrDefault(PrivovanSoft.Document.Drawing.LineEndLength.Medium);
          continue;
        default:
          // Any other child, such as solidFill, gradFill or noFill, is handed to ParseFill on the
          // pen's fill; unknown names leave it unchanged.
          this.ParseFill(child, pen.Fill);
          continue;
      }
    }
  }

  /// <summary>
  /// Fills in rotation, flip, position and size on the shape and returns the child-coordinate
  /// offset, which is read only for shape groups. Other shapes always get (0, 0). When off or ext
  /// is present, shape.Layout must be a GroupLayout, because the as-cast is dereferenced without a
  /// null check.
  /// </summary>
  private PrivovanSoft.Document.Drawing.Point ParseShapeTransform(
    XElement element,
    PrivovanSoft.Document.Drawing.ShapeBase shape)
  {
    // Rotation is divided by 60000.0 as a double, so fractions are kept: 5400000 gives 90.0 and
    // 2730000 gives 45.5.
    shape.Rotation = (double) ValueConverter.ReadAttributeByName<int>(element, "rot") / 60000.0;
    // The flags are combined with flipH as 1 and flipV as 2, so both set gives FlipOrientation
    // value 3 and neither gives 0.
    int num1 = ValueConverter.ReadAttributeByName<bool>(element, "flipH") ? 1 : 0;
    bool flag = ValueConverter.ReadAttributeByName<bool>(element, "flipV");
    int num2 = flag ? 2 : 0;
    shape.FlipOrientation = (PrivovanSoft.Document.Drawing.FlipOrientation) (num1 + num2);
    PrivovanSoft.Document.Drawing.Point point1 = new PrivovanSoft.Document.Drawing.Point(0.0, 0.0);
    foreach (XElement child in element.Elements())
    {
      string localName = child.Name.LocalName;
      switch (localName)
      {
        case "off":
          // Offsets and extents are converted from EMU to points; x=12700 becomes 1 pt.
          double x1 = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "x"), LengthUnit.Emu);
          double y1 = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "y"), LengthUnit.Emu);
          (shape.Layout as PrivovanSoft.Document.Drawing.GroupLayout).Position = new PrivovanSoft.Document.Drawing.Point(x1, y1);
          continue;
        case "ext":
          double width = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "cx"), LengthUnit.Emu);
          double height = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "cy"), LengthUnit.Emu);
          (shape.Layout as PrivovanSoft.Document.Drawing.GroupLayout).Size = new PrivovanSoft.Document.Drawing.Size(width, height);
          continue;
        case "chOff":
          // chOff and chExt are ignored unless the shape is a group.
          if (shape is PrivovanSoft.Document.Drawing.ShapeGroup)
          {
            double x2 = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "x"), LengthUnit.Emu);
            double y2 = LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "y"), LengthUnit.Emu);
            point1 = new PrivovanSoft.Document.Drawing.Point(x2, y2);
            continue;
          }
          continue;
        case "chExt":
          if (shape is PrivovanSoft.Document.Drawing.ShapeGroup)
          {
            (shape as PrivovanSoft.Document.Drawing.ShapeGroup).ChildSize = new PrivovanSoft.Document.Drawing.Size(LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "cx"), LengthUnit.Emu), LengthUnitConverter.ToPoints((double) ValueConverter.ReadAttributeByName<int>(child, "cy"), LengthUnit.Emu));
            continue;
          }
          continue;
        default:
          continue;
      }
    }
    return point1;
  }

  /// <summary>
  /// Sends each child of a shape's property element to the matching reader and returns the child
  /// offset from the last xfrm, or (0, 0) when there is none. Geometry and outline are applied only
  /// to Shape instances, while fills apply to any ShapeBase.
  /// </summary>
  private PrivovanSoft.Document.Drawing.Point ParseShapeChildren(XElement element, PrivovanSoft.Document.Drawing.ShapeBase shape)
  {
    PrivovanSoft.Document.Drawing.Point point = new PrivovanSoft.Document.Drawing.Point(0.0, 0.0);
    foreach (XElement element1 in element.Elements())
    {
      switch (element1.Name.LocalName)
      {
        case "xfrm":
          point = this.ParseShapeTransform(element1, shape);
          break;
        case "prstGeom":
          if (shape is PrivovanSoft.Document.Drawing.Shape)
          {
            // A prstGeom without a readable prst attribute falls back to Figure.Line. The preset
            // is set and its geometry built before the avLst values are read, so the adjust values
            // are applied on top of the preset.
            PrivovanSoft.Document.Drawing.Figure presetValue = ValueConverter.ReadAttributeByName<PrivovanSoft.Document.Drawing.Figure?>(element1, "prst").GetValueOrDefault(PrivovanSoft.Document.Drawing.Figure.Line);
            (shape as PrivovanSoft.Document.Drawing.Shape).Geometry.SetPreset(presetValue);
            PresetShapes.ApplyGeometryPreset(presetValue, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry);
            XElement element2 = XmlHelper.jhz(element1, XName.Get("avLst", WordNamespaces.k.NamespaceName));
            if (element2 != null)
            {
              GeometryReader.ReadAdjustValues(element2, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry, true);
              break;
            }
            break;
          }
          break;
        case "custGeom":
          if (shape is PrivovanSoft.Document.Drawing.Shape)
          {
            // For custom geometry, the adjust values from avLst are read into the geometry before
            // ReadGeometry parses the path content of custGeom.
            GeometryReader geometryReader = new GeometryReader((shape as PrivovanSoft.Document.Drawing.Shape).Geometry.SetCustom());
            XElement element3 = XmlHelper.jhz(element1, XName.Get("avLst", WordNamespaces.k.NamespaceName));
            if (element3 != null)
              GeometryReader.ReadAdjustValues(element3, (shape as PrivovanSoft.Document.Drawing.Shape).Geometry, true);
            geometryReader.ReadGeometry(element1);
            break;
          }
          break;
        case "ln":
          if (shape is PrivovanSoft.Document.Drawing.Shape)
          {
            this.ParseOutline(element1, (shape as PrivovanSoft.Document.Drawing.Shape).Outline);
            break;
          }
          break;
        default:
          // Every other child goes to ParseFill on the shape's fill, so a fill element sets it and
          // unknown names leave it unchanged.
          this.ParseFill(element1, shape.Fill);
          break;
      }
    }
    return point;
  }
}
