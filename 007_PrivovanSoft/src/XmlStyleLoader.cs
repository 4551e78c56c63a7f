/*
 * Builds scene objects (groups, drawable shapes and pictures) from shape elements of a
 * package-based XML document. CreateShape picks the object type from the element's local name, and
 * ReadGroupItems calls it again for nested groups. Each shape's child elements go to readers for
 * position and geometry (ReadGroupTransform, ReadTransform), outline (ReadTextProperties), fill
 * (ReadShape), text body layout (ReadPageSetup) and style references (ReadSlideReferences). Images
 * and hyperlinks are resolved through relationship ids on currentPart, so that field must point at
 * the part whose XML is being read. The style lists charts, definedNames and pendingItems are only
 * read here, so they must be populated before references to them can resolve.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using SkiaSharp;

internal sealed partial class XmlStyleLoader : ParserBase
{
    /// <summary>
    /// Settings consulted while loading images: IsActive2 controls the second argument of
    /// Image.Load for linked files, and IsVisible decides whether relationship ids are recorded in
    /// deletedRelationIds.
    /// </summary>
    private TextOptions options;
    /// <summary>
    /// Document passed to every ShapeGroup, DrawableShape and ContainerElement4 that CreateShape
    /// constructs.
    /// </summary>
    private DocumentModel document;
    private Package package;
    private PackagePart documentPart;
    /// <summary>
    /// Part whose relationships are used to turn relationship ids into image and hyperlink targets;
    /// ReadImage skips ids it cannot resolve here, and it must be set before shapes are read.
    /// </summary>
    private PackagePart currentPart;
    private bool hasChanges;
    /// <summary>
    /// Number format whose decimal separator is replaced in the constructor; it starts from
    /// culture-independent defaults.
    /// </summary>
    private NumberFormatInfo numberFormat;
    /// <summary>
    /// Relationship ids of images that ReadImage resolved while options.IsVisible() was true; an id
    /// is added once per image element read, so repeats are possible.
    /// </summary>
    private List<string> deletedRelationIds;
    private Dictionary<string, string> anchorNames;
    private string basePath;
    private Dictionary<string, ItemGroup2> blockTemplates;
    private Dictionary<string, Binding> bulletStyles;
    private Dictionary<string, GradedSet> baseTemplates;
    private Dictionary<string, IndexedSlot> groupsByName;
    private GradedSet context;
    private Dictionary<string, ContainerElement2> clipsByName;
    private Dictionary<string, ContainerElement2> chartsByName;
    private Dictionary<string, ScopeNode> attachments;
    private string currentName;
    private string baseName;
    private string keyName;
    private string altLabelDefault;
    private string pendingText;
    private string altLabelOther;
    private CultureInfo culture;
    private CultureInfo fallbackCulture;
    private CultureInfo defaultCulture;
    private Dictionary<CultureInfo, string> cultureNames;
    private Dictionary<CultureInfo, string> altLabelsByCulture;
    private Dictionary<CalendarMonth, Color> colorMap;
    private List<ChainBuilder> definedNames;
    private List<ChainBuilder> pendingItems;
    /// <summary>
    /// Settings entries looked up by ReadSlideReferences through a 1-based index taken from a
    /// reference element.
    /// </summary>
    private List<DocumentSettings> charts;
    /// <summary>
    /// Starts at -1 in the constructor.
    /// </summary>
    private int nextId;
    private CharacterRun activeField;
    private Dictionary<string, CharacterRun> entriesByName;
    private Dictionary<string, XElement> elementCache;

    /// <summary>
    /// Starts every lookup table and list empty, with context and activeField null, so a new loader
    /// holds no state from earlier loads.
    /// </summary>
    public XmlStyleLoader()
    {
        elementCache = new Dictionary<string, XElement>();
        numberFormat = new NumberFormatInfo();
        // Only the decimal separator is replaced; all other members of this NumberFormatInfo keep
        // their invariant defaults.
        numberFormat.NumberDecimalSeparator = EmbeddedStrings.GetString(-1352013666);

        anchorNames = new Dictionary<string, string>();
        basePath = null;
        deletedRelationIds = new List<string>();

        blockTemplates = new Dictionary<string, ItemGroup2>();
        bulletStyles = new Dictionary<string, Binding>();
        baseTemplates = new Dictionary<string, GradedSet>();
        groupsByName = new Dictionary<string, IndexedSlot>();
        context = null;
        clipsByName = new Dictionary<string, ContainerElement2>();
        chartsByName = new Dictionary<string, ContainerElement2>();
        attachments = new Dictionary<string, ScopeNode>();

        charts = new List<DocumentSettings>();
        definedNames = new List<ChainBuilder>();
        pendingItems = new List<ChainBuilder>();
        colorMap = new Dictionary<CalendarMonth, Color>();
        cultureNames = new Dictionary<CultureInfo, string>();
        altLabelsByCulture = new Dictionary<CultureInfo, string>();

        // Declared elsewhere in this partial class; it starts empty here.
        scopeStack = new Stack<ScopeList>();
        nextId = -1;
        entriesByName = new Dictionary<string, CharacterRun>();
        activeField = null;
    }

    /// <summary>
    /// Reads two integer attributes into a point and divides each by 2268; both attributes are
    /// required. A missing, empty or non-integer value returns false with result_point left at its
    /// default. Example: attribute values 4536 and 2268 give the point (2, 1).
    /// </summary>
    private bool TryParsePoint(
        XElement input_main_element,
        out Point2D result_point)
    {
        result_point = default(Point2D);

        string width_pc_str = XmlAttributeConverter.ReadAttributeByName<string>(input_main_element,
            EmbeddedStrings.GetString(-1352088955));
        string height_pc_str = XmlAttributeConverter.ReadAttributeByName<string>(input_main_element,
            EmbeddedStrings.GetString(-1351912703));

        if (string.IsNullOrEmpty(width_pc_str) || string.IsNullOrEmpty(height_pc_str))
        {
            return false;
        }

        int width_pc_int = 0;
        int height_pc_int = 0;

        if (false == int.TryParse(width_pc_str, out width_pc_int) ||
            false == int.TryParse(height_pc_str, out height_pc_int))
        {
            return false;
        }

        result_point = new Point2D(
            width_pc_int / 2268d, height_pc_int / 2268d);
        return true;
    }

    /// <summary>
    /// Collects a closed outline from two kinds of child elements: the first kind starts a new
    /// point list, the second appends to it. Children whose point cannot be parsed, and children of
    /// any other name, are skipped. Returns null when fewer than three points remain; otherwise the
    /// list is closed by repeating its first point if the last point differs.
    /// </summary>
    private Point2D[] ReadPolygonPoints(
        XElement main_element_with_point_sequence)
    {
        List<Point2D> array_of_points = new List<Point2D>();

        foreach (XElement one_point_element in main_element_with_point_sequence.Elements())
        {
            string point_element_name = one_point_element.Name.LocalName;

            if (point_element_name == EmbeddedStrings.GetString(-1352012633))
            {
                Point2D start_point = default(Point2D);

                if (false == TryParsePoint(one_point_element, out start_point))
                {
                    continue;
                }

                // Clearing here means a later start element discards every point gathered before
                // it, so only the last run of points is returned.
                array_of_points.Clear();
                array_of_points.Add(start_point);
            }
            else if (point_element_name == EmbeddedStrings.GetString(-1351921544))
            {
                Point2D next_point;
                if (false == TryParsePoint(
                    one_point_element, out next_point))
                {
                    continue;
                }

                array_of_points.Add(next_point);
            }
        }

        // Three points are needed to form an area; with 0, 1 or 2 points the caller gets null
        // instead of an array.
        if (array_of_points.Count < 3)
        {
            return null;
        }

        // Example: start (0,0), then (1,0) and (1,1) give four points, the last being a copy of
        // (0,0); if the input already ends at (0,0), nothing is added.
        if (array_of_points[0] != array_of_points[array_of_points.Count - 1])
        {
            array_of_points.Add(new Point2D(array_of_points[0].GetX(), array_of_points[0].GetY()));
        }

        return array_of_points.ToArray();
    }

    /// <summary>
    /// Loads the image referenced by an element, plus its fill mode and crop, and returns null when
    /// no image loads or its format is unknown. Relationship ids are first looked for three levels
    /// down a fixed chain of child names, then on the child element itself, in the style namespace
    /// under two attribute names. Internal targets are read from the package; absolute file targets
    /// are loaded from disk. A matching crop child with any non-zero margin makes the image be
    /// decoded, cropped and re-encoded as PNG.
    /// </summary>
    private Image ReadImage(
        XElement main_fbp_element_with_actual_image_data_and_its_pak_suffix_format_with_path_component_name)
    {

        Image destination = null;
        // Stretch is the default; later matching children switch the mode between Tile and
        // Stretch, and the last one read wins.
        ImageState source_of_Image_resolution_dpi = ImageState.Stretch;
        Margins? crop_margins = default(Margins?);

        foreach (XElement element_of_path_to_image_data in
            main_fbp_element_with_actual_image_data_and_its_pak_suffix_format_with_path_component_name.Elements())
        {
            string element_name = element_of_path_to_image_data.Name.LocalName;

            if (element_name == EmbeddedStrings.GetString(-1351921555))
            {
                foreach (XElement one_shape_properties_element in element_of_path_to_image_data.Elements())
                {
                    if (EmbeddedStrings.GetString(-1351921518) == one_shape_properties_element.Name.LocalName)
                    {
                        foreach (XElement one_private_64_element in one_shape_properties_element.Elements())
                        {
                            if (EmbeddedStrings.GetString(-1351921529) == one_private_64_element.Name.LocalName)
                            {
                                foreach (XElement element_of_image_data in one_private_64_element.Elements())
                                {
                                    if (EmbeddedStrings.GetString(-1351921475) == element_of_image_data.Name.LocalName)
                                    {
                                        // The first attribute name is preferred; the second is
                                        // read only when the first is missing or empty, and with
                                        // neither present this element is skipped.
                                        string rId_PackageRelationship = XmlAttributeConverter.ReadAttribute<string>(
                                            element_of_image_data, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352015595));

                                        if (string.IsNullOrEmpty(rId_PackageRelationship))
                                        {
                                            rId_PackageRelationship = XmlAttributeConverter.ReadAttribute<string>(
                                                element_of_image_data, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352020127));
                                            if (string.IsNullOrEmpty(rId_PackageRelationship))
                                            {
                                                continue;
                                            }
                                        }

                                        if (currentPart != null)
                                        {
                                            // An id unknown to currentPart is ignored instead of
                                            // letting GetRelationship throw.
                                            if (true == currentPart.RelationshipExists(rId_PackageRelationship))
                                            {
                                                PackageRelationship knownRelationship = currentPart.GetRelationship(rId_PackageRelationship);

                                                if (knownRelationship.TargetMode == TargetMode.Internal)
                                                {
                                                    using (Stream data_of_raster_image_file_from_package = FindPackagePart(knownRelationship.TargetUri).GetStream())
                                                    {
                                                        destination = Image.Load(data_of_raster_image_file_from_package);
                                                    }
                                                }
                                                else if (knownRelationship.TargetUri.IsAbsoluteUri && knownRelationship.TargetUri.IsFile)
                                                {
                                                    // A file that cannot be opened or decoded is skipped
                                                    // here, so destination keeps the value it had before
                                                    // this attempt.
                                                    try
                                                    {
                                                        destination = Image.Load(knownRelationship.TargetUri.LocalPath,
                                                            !options.IsActive2());
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }

                                                if (destination != null)
                                                {
                                                    // When the image element has a child of this name,
                                                    // the loaded image is passed through
                                                    // BitmapConverter.ReencodeAsPng before use.
                                                    if (element_of_image_data.Elements().Any(tr => tr.Name.LocalName == EmbeddedStrings.GetString(-1352018577)))
                                                    {
                                                        destination = BitmapConverter.ReencodeAsPng(destination);
                                                    }
                                                }

                                                // The id is recorded even when loading produced no
                                                // image, because this check does not depend on
                                                // destination.
                                                if (options.IsVisible())
                                                {
                                                    deletedRelationIds.Add(rId_PackageRelationship);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                // if embed image not found, then try to read link.
                if (destination != null)
                {
                    // A nested reference that produced an image takes precedence; the attributes
                    // on the element itself are read only when it did not.
                    continue;
                }

                // Same two-attribute lookup as for the nested element, applied to this child
                // directly.
                string rId_PackageRelationship_2 = XmlAttributeConverter.ReadAttribute<string>(
                    element_of_path_to_image_data, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352015595));

                if (string.IsNullOrEmpty(rId_PackageRelationship_2))
                {
                    rId_PackageRelationship_2 = XmlAttributeConverter.ReadAttribute<string>(
                        element_of_path_to_image_data, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352020127));
                    if (string.IsNullOrEmpty(rId_PackageRelationship_2))
                    {
                        continue;
                    }
                }

                if (currentPart == null ||
                    false == currentPart.RelationshipExists(rId_PackageRelationship_2))
                {
                    continue;
                }

                PackageRelationship knownRelationship_2 =
                    currentPart.GetRelationship(
                        rId_PackageRelationship_2);

                if (knownRelationship_2.TargetMode == TargetMode.Internal)
                {
                    using (Stream data_of_raster_image_file_from_package
                           = FindPackagePart(knownRelationship_2.TargetUri).GetStream())
                    {
                        destination = Image.Load(data_of_raster_image_file_from_package);
                    }
                }
                else if (knownRelationship_2.TargetUri.IsAbsoluteUri && knownRelationship_2.TargetUri.IsFile)
                {
                    try
                    {
                        destination = Image.Load(knownRelationship_2.TargetUri.LocalPath,
                            !options.IsActive2());
                    }
                    catch
                    {

                    }
                }


                if (destination != null)
                {
                    if (element_of_path_to_image_data.Elements().Any(tr => tr.Name.LocalName == EmbeddedStrings.GetString(-1352018577)))
                    {
                        destination = BitmapConverter.ReencodeAsPng(destination);
                    }
                }

                // As in the nested branch, the id is recorded only when options.IsVisible() holds,
                // whether or not an image loaded.
                if (false == options.IsVisible())
                {
                    continue;
                }
                deletedRelationIds.Add(rId_PackageRelationship_2);
            }
            else if (element_name == EmbeddedStrings.GetString(-1352093950))
            {
                source_of_Image_resolution_dpi = ImageState.Tile;
            }
            else if (element_name == EmbeddedStrings.GetString(-1352009214))
            {
                source_of_Image_resolution_dpi = ImageState.Stretch;
            }
            else if (element_name == EmbeddedStrings.GetString(-1351921568))
            {
                // Each of the four crop attributes becomes 0 when it is missing, so a crop element
                // with no attributes yields all-zero margins, which later leave the image
                // uncropped.
                DimensionValue? crop_value = XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(
                    element_of_path_to_image_data, EmbeddedStrings.GetString(-1351910491));
                double? crop_left = (double)crop_value.GetValueOrDefault((DimensionValue)0);

                crop_value = XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(
                    element_of_path_to_image_data, EmbeddedStrings.GetString(-1352133684));
                double? crop_top = (double)crop_value.GetValueOrDefault((DimensionValue)0);

                crop_value = XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(
                    element_of_path_to_image_data, EmbeddedStrings.GetString(-1351896803));
                double? crop_right = (double)crop_value.GetValueOrDefault((DimensionValue)0);

                crop_value = XmlAttributeConverter.ReadAttributeByName<DimensionValue?>(
                    element_of_path_to_image_data, EmbeddedStrings.GetString(-1352034401));
                double? crop_bottom = (double)crop_value.GetValueOrDefault((DimensionValue)0);

                crop_margins = new Margins(crop_left, crop_top, crop_right, crop_bottom);
            }
        }

        if (destination == null)
        {
            // No element produced an image, so null is returned and the mode and crop are dropped.
            return destination;
        }

        // Images whose format is not recognized are discarded, returning null.
        if (destination.GetFormat() == ImageFormat.Unknown)
        {
            return null;
        }

        destination.SetState(source_of_Image_resolution_dpi);

        if (false == crop_margins.HasValue)
        {
            return destination;
        }

        Margins margins = crop_margins.Value;
        // All-zero margins would not change the pixels, so the image is returned without decoding.
        if (margins.GetLeft() == 0d && margins.GetRight() == 0d &&
            margins.GetTop() == 0d && margins.GetBottom() == 0d)
        {
            return destination;
        }

        // Any failure while cropping is swallowed, and destination stays at whatever value it had
        // when the failure happened, possibly the PNG converted from TIFF.
        try
        {
            // The size before cropping is kept so it can be set again on the cropped image,
            // leaving its display size unchanged.
            SizeD? original_size = destination.GetSize();

            if (destination.GetFormat() == ImageFormat.Svg)
            {
                // SVG images get the margins through SetCrop as well; the pixel crop below still
                // runs for them and takes effect only if SKBitmap.Decode returns a bitmap.
                destination.SetCrop(new Margins(margins.GetLeft(), margins.GetTop(), margins.GetRight(), margins.GetBottom()));
            }

            if (destination.GetFormat() == ImageFormat.Tiff)
            {
                // TIFF data is converted to PNG first, so SKBitmap.Decode receives a PNG stream.
                destination = BitmapConverter.ConvertFormat(destination, ImageFormat.Png, 100);
            }

            using (MemoryStream image_data = destination.GetData())
            using (SKBitmap source_bitmap = SKBitmap.Decode(image_data))
            {
                // If the data cannot be decoded to a bitmap, destination is returned without the
                // pixel crop.
                if (source_bitmap != null)
                {
                    SizeD pixel_size = destination.GetPixelSize().GetValueOrDefault();

                    // Margins are read as percentages of the pixel size and truncated toward zero.
                    // Example: a left margin of 10 on an image 500 pixels wide removes 50 pixels;
                    // 12.5 on 333 pixels gives 41.625, so 41 are removed.
                    int crop_left_pixels = (int)(margins.GetLeft() / 100d * pixel_size.GetWidth());
                    int crop_top_pixels = (int)(margins.GetTop() / 100d * pixel_size.GetHeight());
                    int crop_right_pixels = (int)(margins.GetRight() / 100d * pixel_size.GetWidth());
                    int crop_bottom_pixels = (int)(margins.GetBottom() / 100d * pixel_size.GetHeight());

                    using (SKBitmap cropped_bitmap = BitmapExtensions.Crop(source_bitmap,
                        crop_left_pixels, crop_top_pixels, crop_right_pixels, crop_bottom_pixels))
                    using (MemoryStream cropped_data = new MemoryStream())
                    {
                        // The cropped pixels are saved as PNG and loaded as a new Image, so the
                        // returned image is PNG whatever the source format was.
                        BitmapExtensions.SavePng(cropped_bitmap, cropped_data, 100);
                        destination = Image.Load(cropped_data);
                        destination.SetSize(original_size);
                    }
                }
            }
        }
        catch
        {
        }

        return destination;
    }

    /// <summary>
    /// Applies a fill element to a style builder chosen by the element's local name and returns the
    /// builder to use next. A color fill forks with the parsed color of its first child, or with
    /// Color.Empty when there is none. An image fill attaches the image from ReadImage, or just
    /// forks when none loads. Four further names only fork, and any other name returns the builder
    /// unchanged.
    /// </summary>
    private ChainBuilder ReadShape(XElement fill_element, ChainBuilder fill_builder)
    {
        string fill_name = fill_element.Name.LocalName;

        if (fill_name == EmbeddedStrings.GetString(-1351921489))
        {
            XElement color_element = fill_element.Elements().FirstOrDefault();
            if (color_element == null)
            {
                return fill_builder.ForkWith(Color.Empty);
            }

            return fill_builder.ForkWith(ParseColorValue(color_element, XmlNamespaces.EmptyNamespace, false));
        }

        if (fill_name == EmbeddedStrings.GetString(-1351921441))
        {
            Image fill_image = ReadImage(fill_element);
            if (fill_image == null)
            {
                return fill_builder.Fork();
            }

            return fill_builder.Attach(fill_image);
        }

        if (fill_name == EmbeddedStrings.GetString(-1351921458) ||
            fill_name == EmbeddedStrings.GetString(-1351921469) ||
            fill_name == EmbeddedStrings.GetString(-1351921422) ||
            fill_name == EmbeddedStrings.GetString(-1351921435))
        {
            return fill_builder.Fork();
        }

        return fill_builder;
    }

    /// <summary>
    /// Copies outline settings from an element into line_settings: a width attribute converted from
    /// EMU to points, a cap attribute, and one setting per recognized child. Later children
    /// overwrite earlier ones that call the same setter, so for example the last join element read
    /// decides the zoom mode.
    /// </summary>
    private void ReadTextProperties(XElement line_element, DocumentSettings line_settings)
    {
        int? line_width = XmlAttributeConverter.ReadAttributeByName<int?>(line_element, EmbeddedStrings.GetString(-1351912079));
        if (line_width.HasValue)
        {
            line_settings.SetScale(UnitConverter2.ToPoints(line_width.Value, UnitKind.Emu));
        }

        KkKind? line_cap = XmlAttributeConverter.ReadAttributeByName<KkKind?>(line_element, EmbeddedStrings.GetString(-1351920873));
        if (line_cap.HasValue)
        {
            line_settings.SetFooterStyle(line_cap.GetValueOrDefault(default(KkKind)));
        }

        foreach (XElement line_child in line_element.Elements())
        {
            string child_name = line_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1351920883))
            {
                // A dash child whose value is missing or cannot be read becomes Solid.
                line_settings.SetHeaderStyle(XmlAttributeConverter.ReadUnqualifiedValue<DashStyle?>(line_child).GetValueOrDefault(DashStyle.Solid));
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920836))
            {
                line_settings.SetHeaderStyle(DashStyle.Solid);
            }
            else if (child_name == EmbeddedStrings.GetString(-1352008756))
            {
                // Three child names map to the Round, Bevel and Miter join values; the element
                // contents are not read.
                line_settings.SetZoomMode(GlowEffect.Round);
            }
            else if (child_name == EmbeddedStrings.GetString(-1352009412))
            {
                line_settings.SetZoomMode(GlowEffect.Bevel);
            }
            else if (child_name == EmbeddedStrings.GetString(-1352009464))
            {
                line_settings.SetZoomMode(GlowEffect.Miter);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920849))
            {
                // Each of these two children fills three settings; a missing attribute becomes
                // Alignment4.None or JkKind.Medium.
                line_settings.SetAlignment(XmlAttributeConverter.ReadAttributeByName<Alignment4?>(
                    line_child, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault(Alignment4.None));
                line_settings.SetLeftMargin(XmlAttributeConverter.ReadAttributeByName<JkKind?>(
                    line_child, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(JkKind.Medium));
                line_settings.SetRightMargin(XmlAttributeConverter.ReadAttributeByName<JkKind?>(
                    line_child, EmbeddedStrings.GetString(-1351920813)).GetValueOrDefault(JkKind.Medium));
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920863))
            {
                line_settings.SetTopMargin(XmlAttributeConverter.ReadAttributeByName<Alignment4?>(
                    line_child, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault(Alignment4.None));
                line_settings.SetBottomMargin(XmlAttributeConverter.ReadAttributeByName<JkKind?>(
                    line_child, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(JkKind.Medium));
                line_settings.SetGutter(XmlAttributeConverter.ReadAttributeByName<JkKind?>(
                    line_child, EmbeddedStrings.GetString(-1351920813)).GetValueOrDefault(JkKind.Medium));
            }
            else
            {
                // Children not matched above are treated as fills of the builder that owns these
                // settings.
                ReadShape(line_child, line_settings.Owner());
            }
        }
    }

    /// <summary>
    /// Applies rotation, flip, offset and size from a transform element to a shape and returns the
    /// group child offset, which is (0,0) when none is given. Offsets and sizes are read as EMU and
    /// converted to points. The child offset and child extent are used only when the shape is a
    /// ShapeGroup.
    /// </summary>
    private Point2D ReadTransform(XElement transform_element, SceneNode2 shape)
    {
        // The integer rotation is divided by 60000; for example 5400000 becomes 90.
        shape.SetRotation(XmlAttributeConverter.ReadAttributeByName<int>(transform_element, EmbeddedStrings.GetString(-1351920823)) / 60000d);

        int flip_horizontal = XmlAttributeConverter.ReadAttributeByName<bool>(transform_element, EmbeddedStrings.GetString(-1351920769)) ? 1 : 0;
        int flip_vertical = XmlAttributeConverter.ReadAttributeByName<bool>(transform_element, EmbeddedStrings.GetString(-1351920781)) ? 2 : 0;
        // The flip flags are summed as bits: horizontal adds 1 and vertical adds 2, so both set
        // gives FlipMode value 3 and neither gives 0.
        shape.SetFlip((FlipMode)(flip_horizontal + flip_vertical));

        Point2D child_offset = new Point2D(0d, 0d);

        foreach (XElement transform_child in transform_element.Elements())
        {
            string child_name = transform_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1352009839))
            {
                double offset_x = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1352088955)), UnitKind.Emu);
                double offset_y = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1351912703)), UnitKind.Emu);
                (shape.GetOwner() as ReferencePair).SetReference(new Point2D(offset_x, offset_y));
            }
            else if (child_name == EmbeddedStrings.GetString(-1351921529))
            {
                double extent_width = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1351920753)), UnitKind.Emu);
                double extent_height = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1352010289)), UnitKind.Emu);
                (shape.GetOwner() as ReferencePair).Source(new SizeD(extent_width, extent_height));
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920793))
            {
                if (false == (shape is ShapeGroup))
                {
                    // Only groups have a child coordinate space, so other shapes skip this element
                    // and keep the (0,0) offset.
                    continue;
                }

                double child_offset_x = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1352088955)), UnitKind.Emu);
                double child_offset_y = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1351912703)), UnitKind.Emu);
                child_offset = new Point2D(child_offset_x, child_offset_y);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920741))
            {
                ShapeGroup shape_group = shape as ShapeGroup;
                if (shape_group != null)
                {
                    double child_extent_width = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1351920753)), UnitKind.Emu);
                    double child_extent_height = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int>(transform_child, EmbeddedStrings.GetString(-1352010289)), UnitKind.Emu);
                    shape_group.Bounds(new SizeD(child_extent_width, child_extent_height));
                }
            }
        }

        // ReadGroupItems subtracts this offset from each child's position.
        return child_offset;
    }

    /// <summary>
    /// Reads a shape-properties element: transform, preset or custom geometry, outline and fill.
    /// Geometry and outline are applied only to DrawableShape instances; other children are passed
    /// to ReadShape with the shape's transform builder. Returns the child offset from the transform
    /// child, or (0,0) when there is none.
    /// </summary>
    private Point2D ReadGroupTransform(XElement properties_element, SceneNode2 shape)
    {
        Point2D child_offset = new Point2D(0d, 0d);

        foreach (XElement properties_child in properties_element.Elements())
        {
            string child_name = properties_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1351920764))
            {
                child_offset = ReadTransform(properties_child, shape);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920709))
            {
                DrawableShape drawable_shape = shape as DrawableShape;
                if (drawable_shape == null)
                {
                    continue;
                }

                // A missing preset attribute falls back to Rectangle; the preset is stored and any
                // override from ShapeGeometryPresets is applied before the adjust values are
                // loaded.
                AutoFitKind preset_geometry = XmlAttributeConverter.ReadAttributeByName<AutoFitKind?>(
                    properties_child, EmbeddedStrings.GetString(-1351920686)).GetValueOrDefault(AutoFitKind.Rectangle);
                drawable_shape.Context2().SetPreset(preset_geometry);
                ShapeGeometryPresets.TryApplyOverride(preset_geometry, drawable_shape.Context2());

                // The adjust-values element is looked up by name in the draw namespace; without it
                // the preset keeps its own values.
                XElement adjust_values_element = XmlElementExtensions.FirstElementByLocalName(properties_child,
                    XName.Get(EmbeddedStrings.GetString(-1351920695), XmlNamespaces.DrawNamespace.NamespaceName));
                if (adjust_values_element == null)
                {
                    continue;
                }

                ParameterXmlLoader.LoadConstants(adjust_values_element, drawable_shape.Context2(), true);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920726))
            {
                DrawableShape drawable_shape = shape as DrawableShape;
                if (drawable_shape == null)
                {
                    continue;
                }

                // The loader is built over the shape's existing parameters; adjust constants are
                // loaded before Load reads the rest of the custom geometry element.
                ParameterXmlLoader geometry_loader = new ParameterXmlLoader(drawable_shape.Context2().GetParameters());
                XElement adjust_values_element = XmlElementExtensions.FirstElementByLocalName(properties_child,
                    XName.Get(EmbeddedStrings.GetString(-1351920695), XmlNamespaces.DrawNamespace.NamespaceName));
                if (adjust_values_element != null)
                {
                    ParameterXmlLoader.LoadConstants(adjust_values_element, drawable_shape.Context2(), true);
                }

                geometry_loader.Load(properties_child);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920675))
            {
                DrawableShape drawable_shape = shape as DrawableShape;
                if (drawable_shape == null)
                {
                    continue;
                }

                // Outline settings go into the settings returned by Paint().
                ReadTextProperties(properties_child, drawable_shape.Paint());
            }
            else
            {
                ReadShape(properties_child, shape.GetTransform());
            }
        }

        return child_offset;
    }

    /// <summary>
    /// Fills a picture element: style references first, then the image, shape properties, body
    /// layout, a named block, and a hyperlink target. Because the style element is processed before
    /// the loop, explicit properties read in the loop are applied after the referenced styles.
    /// </summary>
    private void ReadShapeContent(XElement picture_element, ContainerElement4 picture)
    {
        XElement style_element = XmlElementExtensions.FirstElementByLocalName(picture_element,
            XName.Get(EmbeddedStrings.GetString(-1352025733), XmlNamespaces.LinkNamespace.NamespaceName));
        if (style_element != null)
        {
            ReadSlideReferences(style_element, picture);
        }

        foreach (XElement picture_child in picture_element.Elements())
        {
            string child_name = picture_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1351921441))
            {
                Image picture_image = ReadImage(picture_child);
                // A picture whose image cannot be loaded keeps its previous content.
                if (picture_image == null)
                {
                    continue;
                }

                picture.Content(picture_image);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920643))
            {
                ReadGroupTransform(picture_child, picture);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920656))
            {
                ReadPageSetup(picture_child, picture.Effects());
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920667))
            {
                ReadNamedBlock(picture_child, picture.Effects());
            }
            else if (child_name == EmbeddedStrings.GetString(-1351921128))
            {
                // The hyperlink id is found two levels down under fixed child names and read from
                // a draw-namespace attribute; its relationship target becomes the picture's URI.
                foreach (XElement properties_element in picture_child.Elements())
                {
                    if (properties_element.Name.LocalName == EmbeddedStrings.GetString(-1351921142))
                    {
                        foreach (XElement link_element in properties_element.Elements())
                        {
                            if (link_element.Name.LocalName == EmbeddedStrings.GetString(-1351921090))
                            {
                                string link_relationship_id = XmlAttributeConverter.ReadAttribute<string>(
                                    link_element, XmlNamespaces.DrawNamespace, EmbeddedStrings.GetString(-1352025579));
                                if (link_relationship_id != null)
                                {
                                    PackageRelationship link_relationship = currentPart.GetRelationship(link_relationship_id);
                                    picture.SetUri(link_relationship.TargetUri);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies text body layout from an element into layout: three enum attributes that fall back to
    /// their enum defaults, a text direction, auto layout, padding, justification and an enabled
    /// flag.
    /// </summary>
    private void ReadPageSetup(XElement body_properties_element, ItemLayout layout)
    {
        layout.SetAlignment(XmlAttributeConverter.ReadAttributeByName<Alignment7?>(
            body_properties_element, EmbeddedStrings.GetString(-1351921105)).GetValueOrDefault(default(Alignment7)));
        layout.SetBorder(XmlAttributeConverter.ReadAttributeByName<AnchorMode?>(
            body_properties_element, EmbeddedStrings.GetString(-1351921120)).GetValueOrDefault(default(AnchorMode)));
        layout.SetStyle(XmlAttributeConverter.ReadAttributeByName<EwKind?>(
            body_properties_element, EmbeddedStrings.GetString(-1351921073)).GetValueOrDefault(default(EwKind)));

        string vertical_text = XmlAttributeConverter.ReadAttributeByName<string>(body_properties_element, EmbeddedStrings.GetString(-1351921030));
        // Three values select Vertical, one selects Vertical270, and anything else, a missing
        // attribute included, gives Horizontal.
        if (vertical_text == EmbeddedStrings.GetString(-1351921030) ||
            vertical_text == EmbeddedStrings.GetString(-1351921039) ||
            vertical_text == EmbeddedStrings.GetString(-1351921054))
        {
            layout.SetDirection(FontWeight2.Vertical);
        }
        else if (vertical_text == EmbeddedStrings.GetString(-1351921010))
        {
            layout.SetDirection(FontWeight2.Vertical270);
        }
        else
        {
            layout.SetDirection(FontWeight2.Horizontal);
        }

        string wrap_text = XmlAttributeConverter.ReadAttributeByName<string>(body_properties_element, EmbeddedStrings.GetString(-1352008138));
        // A missing or empty wrap attribute counts the same as the matching value and turns auto
        // layout on; any other value turns it off.
        if (string.IsNullOrEmpty(wrap_text) || wrap_text == EmbeddedStrings.GetString(-1352015251))
        {
            layout.SetAutoLayout(true);
        }
        else
        {
            layout.SetAutoLayout(false);
        }

        // Missing insets default to 91440 EMU for left and right and 45720 EMU for top and bottom,
        // so the default vertical padding is half the horizontal one.
        double left_inset = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int?>(
            body_properties_element, EmbeddedStrings.GetString(-1351921024)).GetValueOrDefault(91440), UnitKind.Emu);
        double top_inset = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int?>(
            body_properties_element, EmbeddedStrings.GetString(-1351920969)).GetValueOrDefault(45720), UnitKind.Emu);
        double right_inset = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int?>(
            body_properties_element, EmbeddedStrings.GetString(-1351920982)).GetValueOrDefault(91440), UnitKind.Emu);
        double bottom_inset = UnitConverter2.ToPoints(XmlAttributeConverter.ReadAttributeByName<int?>(
            body_properties_element, EmbeddedStrings.GetString(-1351920991)).GetValueOrDefault(45720), UnitKind.Emu);
        layout.SetPadding(new Margins(left_inset, top_inset, right_inset, bottom_inset));

        foreach (XElement body_properties_child in body_properties_element.Elements())
        {
            string child_name = body_properties_child.Name.LocalName;

            // Two child names select ResizeShape or ShrinkText; when both appear the later one
            // wins, and with neither present the justification is left unchanged.
            if (child_name == EmbeddedStrings.GetString(-1351920940))
            {
                layout.SetJustification(Justification.ResizeShape);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920956))
            {
                layout.SetJustification(Justification.ShrinkText);
            }
        }

        // Enabled is the negation of a boolean attribute.
        layout.SetEnabled(!XmlAttributeConverter.ReadAttributeByName<bool>(body_properties_element, EmbeddedStrings.GetString(-1351920910)));
    }

    /// <summary>
    /// Applies style references from a style element to a shape: a line reference replaces the
    /// shape's paint with an entry from charts, and a fill reference replaces its transform builder
    /// with a child of an entry from definedNames or pendingItems. An index out of range leaves the
    /// shape unchanged. Reference elements of any other name are skipped.
    /// </summary>
    private void ReadSlideReferences(XElement style_element, DrawableShape shape)
    {
        foreach (XElement reference_element in style_element.Elements())
        {
            ChainBuilder referenced_builder = null;
            string reference_name = reference_element.Name.LocalName;

            if (reference_name == EmbeddedStrings.GetString(-1351920924))
            {
                // The index attribute is 1-based; subtracting 1 makes 0 mean no reference, and it
                // fails the range check.
                int line_index = XmlAttributeConverter.ReadAttributeByName<int>(reference_element, EmbeddedStrings.GetString(-1351918326)) - 1;
                if (line_index >= 0 && line_index < charts.Count)
                {
                    shape.Paint(charts[line_index].CloneSettings());
                    referenced_builder = shape.Paint().Owner();
                }
            }
            else if (reference_name == EmbeddedStrings.GetString(-1351918312))
            {
                int fill_index = XmlAttributeConverter.ReadAttributeByName<int>(reference_element, EmbeddedStrings.GetString(-1351918326));
                // Indexes above 1000 select pendingItems with an offset of 1001, so 1001 is
                // pendingItems[0] and 1003 is pendingItems[2]; indexes from 1 to 1000 select
                // definedNames[index - 1], and 0 or a negative value selects nothing.
                if (fill_index > 1000)
                {
                    fill_index -= 1001;
                    if (fill_index >= 0 && fill_index < pendingItems.Count)
                    {
                        shape.SetTransform(pendingItems[fill_index].CreateChild(shape));
                        referenced_builder = shape.GetTransform();
                    }
                }
                else if (fill_index > 0 && fill_index <= definedNames.Count)
                {
                    shape.SetTransform(definedNames[fill_index - 1].CreateChild(shape));
                    referenced_builder = shape.GetTransform();
                }
            }
            else
            {
                continue;
            }

            // The reference's first child is parsed as a color and forked into the new builder,
            // but only when that builder is a NestedStyleState.
            if (referenced_builder != null)
            {
                Color reference_color = ParseColorValue(reference_element.Elements().FirstOrDefault(), XmlNamespaces.EmptyNamespace, false);
                NestedStyleState nested_state = referenced_builder as NestedStyleState;
                if (nested_state != null)
                {
                    nested_state.ForkWith(reference_color);
                }
            }
        }
    }

    /// <summary>
    /// Reads a drawable shape element: style references from the markup namespace first, then shape
    /// properties, body layout and a named block. Other child names are ignored.
    /// </summary>
    private void ReadShapeChildren(XElement shape_element, DrawableShape shape)
    {
        XElement style_element = XmlElementExtensions.FirstElementByLocalName(shape_element,
            XName.Get(EmbeddedStrings.GetString(-1352025733), XmlNamespaces.MarkupNamespace.NamespaceName));
        if (style_element != null)
        {
            ReadSlideReferences(style_element, shape);
        }

        foreach (XElement shape_child in shape_element.Elements())
        {
            string child_name = shape_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1351920643))
            {
                ReadGroupTransform(shape_child, shape);
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920656))
            {
                ReadPageSetup(shape_child, shape.Effects());
            }
            else if (child_name == EmbeddedStrings.GetString(-1351920667))
            {
                ReadNamedBlock(shape_child, shape.Effects());
            }
        }
    }

    /// <summary>
    /// Reads a group's children in document order: the group-properties child gives the child
    /// offset, two other names are skipped, and every other child is built by CreateShape. Each
    /// built child's position is reduced by the current child offset. Only children after the
    /// group-properties element are shifted by its offset; children before it use (0,0).
    /// </summary>
    private void ReadGroupItems(XElement group_element, ShapeGroup shape_group)
    {
        Point2D child_offset = new Point2D(0d, 0d);

        foreach (XElement group_child in group_element.Elements())
        {
            string child_name = group_child.Name.LocalName;

            if (child_name == EmbeddedStrings.GetString(-1351918336))
            {
                child_offset = ReadGroupTransform(group_child, shape_group);
                continue;
            }

            if (child_name == EmbeddedStrings.GetString(-1351918286) ||
                child_name == EmbeddedStrings.GetString(-1351921142))
            {
                continue;
            }

            SceneNode2 child_shape = CreateShape(group_child);
            if (child_shape != null)
            {
                ReferencePair child_reference = (ReferencePair)child_shape.GetOwner();
                Point2D child_position = child_reference.Cache();
                // Example: a child positioned at (120, 80) in a group with child offset (100, 50)
                // is stored at (20, 30).
                child_reference.SetReference(new Point2D(
                    child_position.GetX() - child_offset.GetX(),
                    child_position.GetY() - child_offset.GetY()));
                shape_group.Children().Add(child_shape);
            }
        }
    }

    /// <summary>
    /// Creates a scene object from an element's local name: two names give a ShapeGroup with its
    /// items read recursively, two give a DrawableShape, and one gives a ContainerElement4 picture.
    /// Any other name returns null, which ReadGroupItems skips. Each object starts with a default
    /// position and size until its transform child is read.
    /// </summary>
    private SceneNode2 CreateShape(XElement shape_element)
    {
        string shape_name = shape_element.Name.LocalName;

        if (shape_name == EmbeddedStrings.GetString(-1351918301) ||
            shape_name == EmbeddedStrings.GetString(-1351918247))
        {
            ShapeGroup shape_group = new ShapeGroup(document, new ReferencePair(default(Point2D), default(SizeD)));
            ReadGroupItems(shape_element, shape_group);
            return shape_group;
        }

        if (shape_name == EmbeddedStrings.GetString(-1351918259) ||
            shape_name == EmbeddedStrings.GetString(-1351918269))
        {
            DrawableShape drawable_shape = new DrawableShape(document, new ReferencePair(default(Point2D), default(SizeD)));
            // The paint's owner builder is forked before the children are read, so style
            // references and outline settings apply to that fork.
            drawable_shape.Paint().Owner().Fork();
            ReadShapeChildren(shape_element, drawable_shape);
            return drawable_shape;
        }

        if (shape_name == EmbeddedStrings.GetString(-1351918216))
        {
            ContainerElement4 picture = new ContainerElement4(document, new ReferencePair(default(Point2D), default(SizeD)));
            ReadShapeContent(shape_element, picture);
            return picture;
        }

        return null;
    }
}
