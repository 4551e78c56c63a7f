/*
 * Collects several independent pieces of a document and drawing library. A metadata control
 * forwards event-handler registration and string properties to shared handler and property stores.
 * Extension methods turn the library's matrices, rectangles, paths, colours, brushes and picture
 * formats into SkiaSharp objects. Three record classes fill their fields when ReadFields is called
 * with a reader positioned at the record's data. An annotation node reads and writes entries of
 * its underlying dictionary directly, including a list of free number ranges, and two static
 * classes hold default names and bindings for pair and text values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using Color = PrivovanSoft.Document.Color;

/// <summary>
/// Control flagged as metadata; it keeps no state of its own and sends every call to the base
/// class's handler list or to PropertyStore.
/// </summary>
internal sealed class MetadataWrapper : ControlBase, IDocumentPart, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, IMetadataHolder {
    /// <summary>
    /// Every instance gets the same converter, CurveDefaults.Converter, and ElementFlags.Metadata;
    /// only the context and the optional name differ.
    /// </summary>
    public MetadataWrapper(ContainerContext context, string name = null) : base(context, CurveDefaults.Converter, name, ElementFlags.Metadata) { }

    /// <summary>
    /// Each Add/Remove pair targets one EventKind and always passes false as the third argument, so
    /// adding and removing stay symmetric. A handler removed under a different kind is not
    /// detached.
    /// </summary>
    public void AddDataChangedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataChanged, handler, false); }
    public void RemoveDataChangedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataChanged, handler, false); }
    public void AddDataLoadedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataLoaded, handler, false); }
    public void RemoveDataLoadedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataLoaded, handler, false); }
    public void AddDataClosedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataClosed, handler, false); }
    public void RemoveDataClosedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataClosed, handler, false); }
    public void AddDataOpenedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataOpened, handler, false); }
    public void RemoveDataOpenedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataOpened, handler, false); }
    public void AddDataResizedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataResized, handler, false); }
    public void RemoveDataResizedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataResized, handler, false); }
    public void AddDataFocusedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataFocused, handler, false); }
    public void RemoveDataFocusedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataFocused, handler, false); }
    public void AddDataBlurredHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataBlurred, handler, false); }
    public void RemoveDataBlurredHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataBlurred, handler, false); }
    public void AddDataClickedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataClicked, handler, false); }
    public void RemoveDataClickedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataClicked, handler, false); }
    public void AddDataDraggedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataDragged, handler, false); }
    public void RemoveDataDraggedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataDragged, handler, false); }
    public void AddDataDroppedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataDropped, handler, false); }
    public void RemoveDataDroppedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataDropped, handler, false); }
    public void AddDataScrolledHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataScrolled, handler, false); }
    public void RemoveDataScrolledHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataScrolled, handler, false); }
    public void AddDataPaintedHandler(EventHandlerArgs handler) { AddHandler(EventKind.DataPainted, handler, false); }
    public void RemoveDataPaintedHandler(EventHandlerArgs handler) { RemoveHandler(EventKind.DataPainted, handler, false); }

    /// <summary>
    /// Each property is a getter/setter pair over one FieldKey in PropertyStore, with no validation
    /// or caching here. A value set is read back by the matching getter through the store.
    /// </summary>
    public string Title() { return PropertyStore.GetValue(this, FieldKey.Title); }
    public void Title(string value) { PropertyStore.SetValue(this, FieldKey.Title, value, false); }
    public string Author() { return PropertyStore.GetValue(this, FieldKey.Author); }
    public void Author(string value) { PropertyStore.SetValue(this, FieldKey.Author, value, false); }
    public string Subject() { return PropertyStore.GetValue(this, FieldKey.Subject); }
    public void Subject(string value) { PropertyStore.SetValue(this, FieldKey.Subject, value, false); }
    public string Keywords() { return PropertyStore.GetValue(this, FieldKey.Keywords); }
    public void Keywords(string value) { PropertyStore.SetValue(this, FieldKey.Keywords, value, false); }
    public string Creator() { return PropertyStore.GetValue(this, FieldKey.Creator); }
    public void Creator(string value) { PropertyStore.SetValue(this, FieldKey.Creator, value, false); }
    public string Producer() { return PropertyStore.GetValue(this, FieldKey.Producer); }
    public void Producer(string value) { PropertyStore.SetValue(this, FieldKey.Producer, value, false); }
}

/// <summary>
/// Extension methods that map the library's geometry and paint types onto SkiaSharp, converting
/// double coordinates to float.
/// </summary>
internal static class SkiaConversions2 {
    /// <summary>
    /// Reads the six matrix entries in column order: index 0 and 1 become scaleX and skewY, 2 and 3
    /// become skewX and scaleY, and 4 and 5 become the translation. The perspective row is fixed at
    /// 0, 0, 1, so the result is always affine.
    /// </summary>
    public static SKMatrix ToSkMatrix(this Matrix matrix) { return new SKMatrix((float)matrix[0], (float)matrix[2], (float)matrix[4], (float)matrix[1], (float)matrix[3], (float)matrix[5], 0f, 0f, 1f); }

    /// <summary>
    /// Keeps edge coordinates as they are (left, top, right, bottom) rather than origin plus size,
    /// so the result depends on the rectangle's own Right and Bottom.
    /// </summary>
    public static SKRect ToSkRect(this Rectangle rectangle) { return new SKRect((float)rectangle.Left, (float)rectangle.Top, (float)rectangle.Right, (float)rectangle.Bottom); }

    /// <summary>
    /// Replays the path elements in order into a new SKPath and tracks the pen position in current.
    /// ArcTo needs it because arcs are stored without a start point.
    /// </summary>
    public static SKPath ToSkPath(this CustomPath customPath) {
        SKPath path = new SKPath();
        // Starts at the origin, so an arc before any MoveTo is placed relative to (0, 0).
        Point current = new Point(0d, 0d);
        foreach (PathElement element in customPath) {
            switch (element.ElementType) {
                case PathElementType.MoveTo:
                    current = ((PathMoveTo)element).Point;
                    path.MoveTo((float)current.X, (float)current.Y);
                    break;
                case PathElementType.LineTo: {
                    Point lineEnd = ((PathLineTo)element).Point;
                    path.LineTo((float)lineEnd.X, (float)lineEnd.Y);
                    current = lineEnd;
                    break;
                }
                // Close does not update current, so a later arc starts from the last point that
                // was drawn.
                case PathElementType.Close:
                    path.Close();
                    break;
                case PathElementType.ArcTo: {
                    PathArcTo arc = (PathArcTo)element;
                    // The arc is generated as Bezier points in its own coordinate frame. The first
                    // point is the start and each following group of three is control 1, control 2
                    // and end.
                    Point[] points = ArcConverter.ToBezierPoints(arc.ArcWidthRadius, arc.ArcHeightRadius, arc.ArcStartAngle, arc.ArcSwingAngle);
                    if (points.Length != 0) {
                        Matrix offset = new Matrix();
                        // Shifts every generated point so that the first one lands on the current
                        // pen position. Example: if points[0] is (10, 0) and current is (50, 20),
                        // the offset is (40, 20).
                        offset.Translate(-points[0].X + current.X, -points[0].Y + current.Y);
                        points = offset.Transform(points);
                        // Steps through the points three at a time from index 1. Seven points give
                        // cubics from indices 1–3 and 4–6, and the pen ends at point 6. An empty
                        // result adds nothing.
                        for (int i = 1; i < points.Length; i += 3) {
                            path.CubicTo((float)points[i].X, (float)points[i].Y, (float)points[i + 1].X, (float)points[i + 1].Y, (float)points[i + 2].X, (float)points[i + 2].Y);
                            current = points[i + 2];
                        }
                    }
                    break;
                }
                case PathElementType.CubicBezierTo: {
                    PathCubicBezierTo cubic = (PathCubicBezierTo)element;
                    Point control1 = cubic.ControlPoint1;
                    Point control2 = cubic.ControlPoint2;
                    Point cubicEnd = cubic.EndPoint;
                    path.CubicTo((float)control1.X, (float)control1.Y, (float)control2.X, (float)control2.Y, (float)cubicEnd.X, (float)cubicEnd.Y);
                    current = cubicEnd;
                    break;
                }
                case PathElementType.QuadBezierTo: {
                    PathQuadBezierTo quad = (PathQuadBezierTo)element;
                    Point control = quad.ControlPoint;
                    Point quadEnd = quad.EndPoint;
                    path.QuadTo((float)control.X, (float)control.Y, (float)quadEnd.X, (float)quadEnd.Y);
                    current = quadEnd;
                    break;
                }
            }
        }
        return path;
    }

    /// <summary>
    /// Builds a polyline from the first point through each next one, closing it only when closed is
    /// true. An empty array gives an empty path with no MoveTo.
    /// </summary>
    public static SKPath ToSkPolyPath(this Point[] points, bool closed) { SKPath path = new SKPath(); if (points.Length != 0) { path.MoveTo((float)points[0].X, (float)points[0].Y); for (int i = 1; i < points.Length; i++) { path.LineTo((float)points[i].X, (float)points[i].Y); } if (closed) { path.Close(); } } return path; }

    /// <summary>
    /// An empty or auto colour is replaced by fallback before conversion. The fallback is used as
    /// given, even if it is itself empty or auto.
    /// </summary>
    public static SKColor ToSkColor(this Color color, Color fallback) { color = color.IsEmpty || color.IsAuto ? fallback : color; return new SKColor(color.R, color.G, color.B, color.A); }

    /// <summary>
    /// Returns a new SKPaint that the caller must dispose. A solid brush sets the colour, a picture
    /// brush with a known format sets a bitmap shader, and anything else gets a transparent colour.
    /// </summary>
    public static SKPaint ToSkPaint(this Brush brush, Color fallback) {
        SKPaint paint = new SKPaint();
        if (brush is SolidColorBrush solid) { paint.Color = ToSkColor(solid.Color, fallback); return paint; }
        PictureFillBrush pictureBrush = brush as PictureFillBrush;
        if (pictureBrush != null && pictureBrush.ImageData.Format != PictureFormat.Unknown) {
            ImageData image = pictureBrush.ImageData;
            // TIFF images are converted to PNG at quality 100 before decoding, so the Skia decoder
            // only receives the converted data.
            if (image.Format == PictureFormat.Tiff) { image = ImageExtensions.ConvertFormat(image, PictureFormat.Png, 100); }
            using (MemoryStream stream = image.GetStream()) {
                // A zero-length stream skips the shader and falls through to the transparent
                // colour below, as do non-picture brushes and unknown formats.
                if (stream.Length != 0) { paint.Shader = SKShader.CreateBitmap(SKBitmap.Decode(stream)); return paint; }
            }
        }
        // SKColor.Empty is fully transparent, so painting with this paint draws nothing visible.
        paint.Color = SKColor.Empty;
        return paint;
    }

    /// <summary>
    /// Only PNG, JPEG, BMP and GIF have an encoder mapping. Every other format returns null, which
    /// callers must check before encoding.
    /// </summary>
    public static SKEncodedImageFormat? ToEncodedImageFormat(this PictureFormat format) {
        switch (format) {
            case PictureFormat.Png: return SKEncodedImageFormat.Png;
            case PictureFormat.Jpeg: return SKEncodedImageFormat.Jpeg;
            case PictureFormat.Bmp: return SKEncodedImageFormat.Bmp;
            case PictureFormat.Gif: return SKEncodedImageFormat.Gif;
            default: return default(SKEncodedImageFormat?);
        }
    }
}

/// <summary>
/// Holds the fields of a DIB stretch-blit metafile record. The same type reads both a short form
/// without a bitmap and a full form with one.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_DIBSTRETCHBLT, HasBitmap = true)]
internal sealed class StretchBltRecord3 : RecordBase {
    private RasterOperation rasterOperation;
    private short destinationX;
    private short destinationY;
    private short sourceWidth;
    private short sourceHeight;
    private short sourceX;
    private short sourceY;
    private short width;
    private short height;
    private BitmapSource palette;
    private PixelBitmapDecoder info;

    public StretchBltRecord3() { }
    public RasterOperation RasterOperation() { return rasterOperation; }
    public void RasterOperation(RasterOperation value) { rasterOperation = value; }
    public short DestinationX() { return destinationX; }
    public void DestinationX(short value) { destinationX = value; }
    public short DestinationY() { return destinationY; }
    public void DestinationY(short value) { destinationY = value; }
    public short SourceWidth() { return sourceWidth; }
    public void SourceWidth(short value) { sourceWidth = value; }
    public short SourceHeight() { return sourceHeight; }
    public void SourceHeight(short value) { sourceHeight = value; }
    public short SourceX() { return sourceX; }
    public void SourceX(short value) { sourceX = value; }
    public short SourceY() { return sourceY; }
    public void SourceY(short value) { sourceY = value; }
    public short Width() { return width; }
    public void Width(short value) { width = value; }
    public short Height() { return height; }
    public void Height(short value) { height = value; }
    public BitmapSource Palette() { return palette; }
    public void Palette(BitmapSource value) { palette = value; }
    public PixelBitmapDecoder Info() { return info; }
    public void Info(PixelBitmapDecoder value) { info = value; }

    public override void ReadFields(BinaryReader reader) {
        // A record size of exactly 24 selects the short form. That form has no destination
        // position, has an extra 16-bit word after the source height, and has no bitmap.
        bool compact = RecordSize() == 24u;
        RasterOperation((RasterOperation)reader.ReadUInt32());
        if (!compact) { DestinationX(reader.ReadInt16()); DestinationY(reader.ReadInt16()); }
        SourceWidth(reader.ReadInt16());
        SourceHeight(reader.ReadInt16());
        // The extra word in the short form is read and discarded so that the following fields stay
        // aligned.
        if (compact) { reader.ReadInt16(); }
        SourceX(reader.ReadInt16());
        SourceY(reader.ReadInt16());
        Width(reader.ReadInt16());
        Height(reader.ReadInt16());
        // Only the full form reads a bitmap. The decoder is built from it right away, so Info is
        // null whenever Palette was not read.
        if (!compact) { Palette(ReaderHelper.Read<BitmapSource>(reader)); Info(new PixelBitmapDecoder(Palette())); }
    }
}

/// <summary>
/// Colour record made of red, green and blue bytes followed by one reserved byte.
/// </summary>
[FieldSize(Size = 12)]
internal sealed class RgbColorRecord : BinaryRecordBase {
    private byte red;
    private byte green;
    private byte blue;

    public RgbColorRecord() { }
    public byte Red() { return red; }
    public void Red(byte value) { red = value; }
    public byte Green() { return green; }
    public void Green(byte value) { green = value; }
    public byte Blue() { return blue; }
    public void Blue(byte value) { blue = value; }
    /// <summary>
    /// Reserved always reports 0, whatever byte was read from the stream.
    /// </summary>
    public byte Reserved() { return 0; }

    /// <summary>
    /// Reads four bytes in red, green, blue order and drops the fourth, so the reader ends up past
    /// the whole colour entry.
    /// </summary>
    public override void ReadFields(BinaryReader reader) { Red(reader.ReadByte()); Green(reader.ReadByte()); Blue(reader.ReadByte()); reader.ReadByte(); }
}

internal sealed partial class DocumentAnnotation : LazyNode {
    private readonly AnnotationCache cache;

    /// <summary>
    /// Wraps an existing dictionary. The helper lists are created here once and share this
    /// annotation as their owner.
    /// </summary>
    private DocumentAnnotation(CurveContext source) {
        dictionary = source;
        ((IDataScope)dictionary).SetOwner(this);
        cache = new AnnotationCache(this);
        colorSpec = new ColorSpecInfo(this);
        actions = new ActionList(this);
        // Both lists get a factory instead of a dictionary, so the state dictionary is looked up
        // or created only when a list asks for it.
        dictionaries = new DictionaryList(new Func<bool, TaggedEntry>(GetDictionaryEntry));
        popups = new NamedEntryList(new Func<bool, TaggedEntry>(GetPopupEntry));
    }

    internal override IDataScope GetLazyValue() { return dictionary; }

    public AnnotationCache Cache() { return cache; }
    public ActionList Actions() { return actions; }
    public NamedEntryList Popups() { return popups; }
    public DictionaryList Dictionaries() { return dictionaries; }

    /// <summary>
    /// The dictionary stores a destination only as a string key. The object is found in the owner's
    /// destination table.
    /// </summary>
    public NamedDestination Destination() {
        ObjectNode key = (ObjectNode)DictionaryAccess.GetValue(dictionary, CurveProperties.Destination, true, new DataTag[] { DataTag.String });
        // Returns null when the key is missing, when there is no owner, or when the owner's root
        // is a different object, so a destination is only resolved for the annotation that is the
        // root.
        if (key == null || ((ContextHost)dictionary).GetOwner() == null || (object)((ContextHost)dictionary).GetOwner().GetRoot() != (object)this) { return null; }
        NamedDestination destination;
        if (((ContextHost)dictionary).GetOwner().GetDestinations().TryGetValue(key, out destination)) { return destination; }
        return null;
    }

    /// <summary>
    /// Passing null removes the key. Any other destination must already be registered with the
    /// owner, because only its key is written.
    /// </summary>
    public void Destination(NamedDestination destination) {
        if (destination == null) { dictionary.Remove(CurveProperties.Destination); return; }
        KeyValuePair<ObjectNode, NamedDestination> match;
        if (((ContextHost)dictionary).GetOwner() == null) {
            match = default(KeyValuePair<ObjectNode, NamedDestination>);
        } else {
            // Matches by reference on the destination object, not by equality, so an equal copy
            // that is not in the table will not be found.
            match = Enumerable.FirstOrDefault<KeyValuePair<ObjectNode, NamedDestination>>(((ContextHost)dictionary).GetOwner().GetDestinations(), pair => (object)pair.Value == (object)destination);
        }
        // A default pair has a null key and value, so no match, or no owner at all, ends in an
        // ArgumentException before anything is written.
        if (match.Equals(default(KeyValuePair<ObjectNode, NamedDestination>))) { throw new ArgumentException(StringTable.Get(-1807017175)); }
        dictionary[CurveProperties.Destination] = match.Key;
    }

    public ColorSpecInfo ColorSpec() { return colorSpec; }

    /// <summary>
    /// Reads the highlight name from the nested options dictionary. A missing dictionary or name
    /// gives null, and any name other than None, Push or Outline is reported as Invert.
    /// </summary>
    public HighlightMode? Highlight() {
        CurveContext options = (CurveContext)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.HighlightOptions, true, new DataTag[] { DataTag.Dictionary });
        if (options != null) {
            CurveProperties mode = DictionaryAccess.GetValue(options, CurveProperties.HighlightKey, true, new DataTag[] { DataTag.Name }) as CurveProperties;
            if (mode != null) {
                if (CurveProperties.None.Equals(mode)) { return HighlightMode.None; }
                if (CurveProperties.Push.Equals(mode)) { return HighlightMode.Push; }
                if (CurveProperties.Outline.Equals(mode)) { return HighlightMode.Outline; }
                return HighlightMode.Invert;
            }
        }
        return default(HighlightMode?);
    }

    /// <summary>
    /// Writes the highlight name into the options dictionary, creating the dictionary when a value
    /// other than Invert is set for the first time.
    /// </summary>
    public void Highlight(HighlightMode? mode) {
        CurveContext options = (CurveContext)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.HighlightOptions, true, new DataTag[] { DataTag.Dictionary });
        // Null and Invert both remove the name. The whole options dictionary is dropped once it
        // also has no opacity entry, so an empty one is never left behind.
        if (!mode.HasValue || mode.Value == HighlightMode.Invert) {
            if (options != null) {
                options.Remove(CurveProperties.HighlightKey);
                if (!options.ContainsKey(CurveProperties.OpacityKey)) { NodeResolver.GetDictionary(this).Remove(CurveProperties.HighlightOptions); }
            }
            return;
        }
        if (options == null) {
            options = CurveContext.CreateNew();
            NodeResolver.GetDictionary(this)[CurveProperties.HighlightOptions] = options.AsValue(true);
        }
        switch (mode.Value) {
            case HighlightMode.None: options[CurveProperties.HighlightKey] = CurveProperties.None; return;
            case HighlightMode.Push: options[CurveProperties.HighlightKey] = CurveProperties.Push; return;
            // Outline, and any enum value not handled above, is stored as the Outline name.
            default: options[CurveProperties.HighlightKey] = CurveProperties.Outline; return;
        }
    }

    /// <summary>
    /// Returns the stored number as a double, or null when either the options dictionary or the
    /// opacity entry is missing or not a number.
    /// </summary>
    public double? Opacity() {
        CurveContext options = (CurveContext)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.HighlightOptions, true, new DataTag[] { DataTag.Dictionary });
        if (options != null) {
            FillSpec value = DictionaryAccess.GetValue(options, CurveProperties.OpacityKey, true, new DataTag[] { DataTag.Number }) as FillSpec;
            if (value != null) { return value.ToDouble(); }
        }
        return default(double?);
    }

    /// <summary>
    /// Shares the options dictionary with Highlight. Clearing one entry removes the dictionary only
    /// when the other entry is also gone.
    /// </summary>
    public void Opacity(double? opacity) {
        CurveContext options = (CurveContext)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.HighlightOptions, true, new DataTag[] { DataTag.Dictionary });
        if (!opacity.HasValue) {
            if (options != null) {
                options.Remove(CurveProperties.OpacityKey);
                if (!options.ContainsKey(CurveProperties.HighlightKey)) { NodeResolver.GetDictionary(this).Remove(CurveProperties.HighlightOptions); }
            }
            return;
        }
        // Accepts 0 to 100 inclusive. For example, 100 is stored, while 100.5 or −1 throws before
        // the dictionary is changed.
        if (opacity.Value < 0d || opacity.Value > 100d) { throw ErrorFactory.OutOfRange(new object[] { StringTable.Get(-1806740202), opacity, 0, 100 }); }
        if (options == null) {
            options = CurveContext.CreateNew();
            NodeResolver.GetDictionary(this)[CurveProperties.HighlightOptions] = options.AsValue(true);
        }
        options[CurveProperties.OpacityKey] = FillSpec.FromDouble(opacity.Value);
    }

    /// <summary>
    /// Reads the top-level name first. ClosedArrow and None map directly, Custom looks deeper, and
    /// anything else, including a missing name, gives Default.
    /// </summary>
    public LineEndingStyle LineEnding() {
        CurveProperties style = (CurveProperties)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.LineEndingKey, true, new DataTag[] { DataTag.Name });
        if (CurveProperties.ClosedArrow.Equals(style)) { return LineEndingStyle.ClosedArrow; }
        if (CurveProperties.None.Equals(style)) { return LineEndingStyle.None; }
        if (CurveProperties.Custom.Equals(style)) {
            CurveContext options = DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.LineEndingOptions, true, new DataTag[] { DataTag.Dictionary }) as CurveContext;
            if (options != null) {
                CurvePoint value = DictionaryAccess.GetValue(options, CurveProperties.StyleKey, true, new DataTag[] { DataTag.Name, DataTag.Array });
                CurveProperties name = value as CurveProperties;
                CurveProperties selected;
                // When the style entry is an array, its first name item is used. Non-name items
                // are skipped, and an array without names leaves selected null.
                if (name == null) {
                    ItemKey array = value as ItemKey;
                    selected = array != null ? Enumerable.FirstOrDefault<CurveProperties>(Enumerable.OfType<CurveProperties>((IEnumerable)array)) : null;
                } else {
                    selected = name;
                }
                style = selected;
                // Inside the custom options, the Destination name stands for Default, matching
                // what the setter writes at the top level for Default.
                if (CurveProperties.Destination.Equals(style)) { return LineEndingStyle.Default; }
                if (CurveProperties.ClosedArrow.Equals(style)) { return LineEndingStyle.ClosedArrow; }
                if (CurveProperties.None.Equals(style)) { return LineEndingStyle.None; }
                if (CurveProperties.Square.Equals(style)) { return LineEndingStyle.Square; }
                if (CurveProperties.Circle.Equals(style)) { return LineEndingStyle.Circle; }
                if (CurveProperties.OpenArrow.Equals(style)) { return LineEndingStyle.OpenArrow; }
                if (CurveProperties.Butt.Equals(style)) { return LineEndingStyle.Butt; }
            }
            // A Custom marker with no options, or with a style name not listed above, is reported
            // as Custom.
            return LineEndingStyle.Custom;
        }
        return LineEndingStyle.Default;
    }

    /// <summary>
    /// The three simple styles are written as a top-level name and clear the custom options. The
    /// rest write Custom and, except plain Custom, a style name inside the options.
    /// </summary>
    public void LineEnding(LineEndingStyle style) {
        if (style == LineEndingStyle.Default) {
            // Default is stored as the Destination name, not by removing the key, so the entry is
            // always present after this setter runs.
            NodeResolver.GetDictionary(this)[CurveProperties.LineEndingKey] = CurveProperties.Destination;
            NodeResolver.GetDictionary(this).Remove(CurveProperties.LineEndingOptions);
            return;
        }
        if (style == LineEndingStyle.ClosedArrow) {
            NodeResolver.GetDictionary(this)[CurveProperties.LineEndingKey] = CurveProperties.ClosedArrow;
            NodeResolver.GetDictionary(this).Remove(CurveProperties.LineEndingOptions);
            return;
        }
        if (style == LineEndingStyle.None) {
            NodeResolver.GetDictionary(this)[CurveProperties.LineEndingKey] = CurveProperties.None;
            NodeResolver.GetDictionary(this).Remove(CurveProperties.LineEndingOptions);
            return;
        }
        // The Custom marker is written before the style name, so Square round-trips as the Custom
        // marker plus a Square style entry.
        NodeResolver.GetDictionary(this)[CurveProperties.LineEndingKey] = CurveProperties.Custom;
        if (style == LineEndingStyle.Custom) {
            NodeResolver.GetDictionary(this).Remove(CurveProperties.LineEndingOptions);
            return;
        }
        CurveContext options = (CurveContext)DictionaryAccess.GetValue(NodeResolver.GetDictionary(this), CurveProperties.LineEndingOptions, true, new DataTag[] { DataTag.Dictionary });
        if (options == null) {
            options = CurveContext.CreateNew();
            NodeResolver.GetDictionary(this)[CurveProperties.LineEndingOptions] = options.AsValue(true);
        }
        // Enum values not listed leave the options dictionary as it was, apart from creating it
        // when it was missing.
        switch (style) {
            case LineEndingStyle.Square: options[CurveProperties.StyleKey] = CurveProperties.Square; return;
            case LineEndingStyle.Circle: options[CurveProperties.StyleKey] = CurveProperties.Circle; return;
            case LineEndingStyle.OpenArrow: options[CurveProperties.StyleKey] = CurveProperties.OpenArrow; return;
            case LineEndingStyle.Butt: options[CurveProperties.StyleKey] = CurveProperties.Butt; return;
        }
    }

    /// <summary>
    /// May return null when no state entry exists. The sequence methods below index it without
    /// checking.
    /// </summary>
    internal CurveContext StateDictionary() { return (CurveContext)DictionaryAccess.GetValue(dictionary, CurveProperties.StateKey, true, new DataTag[] { DataTag.Dictionary }); }

    /// <summary>
    /// The ranges array holds pairs [start, end] of free numbers. The lowest start is handed out
    /// and removed from its range.
    /// </summary>
    internal int NextSequence() {
        CurveContext state = StateDictionary();
        ItemKey ranges = DictionaryAccess.GetValue(state, CurveProperties.RangesKey, true, new DataTag[] { DataTag.Array }) as ItemKey;
        // A missing array or one with fewer than two items is reset to the single range 1 to
        // 2147483646.
        if (ranges == null || ranges.Count < 2) {
            ranges = ItemKey.Create<EmphasisKind>(new EmphasisKind[] { EmphasisKind.FromInt(1), EmphasisKind.FromInt(2147483646) });
            state[CurveProperties.RangesKey] = ranges;
        }
        int next = ArrayAccess.GetItem<EmphasisKind>(ranges, 0, EmphasisKind.Default).ToInt();
        // With [1, 2147483646] this returns 1 and leaves [2, 2147483646]. With [5, 5, 9, 20] it
        // returns 5, drops the used-up pair and leaves [9, 20].
        if (next + 1 <= ArrayAccess.GetItem<EmphasisKind>(ranges, 1, EmphasisKind.Default).ToInt()) {
            ranges[0] = EmphasisKind.FromInt(next + 1);
        } else {
            ranges.RemoveAt(0);
            ranges.RemoveAt(0);
        }
        return next;
    }

    /// <summary>
    /// Returns a number to the free ranges, either by widening a neighbouring range or by adding a
    /// one-number range.
    /// </summary>
    internal void ReleaseSequence(int number) {
        CurveContext state = StateDictionary();
        ItemKey ranges = DictionaryAccess.GetValue(state, CurveProperties.RangesKey, true, new DataTag[] { DataTag.Array }) as ItemKey;
        // A missing or too-short array is reset to the full range and the released number is not
        // recorded separately.
        if (ranges == null || ranges.Count < 2) {
            ranges = ItemKey.Create<EmphasisKind>(new EmphasisKind[] { EmphasisKind.FromInt(1), EmphasisKind.FromInt(2147483646) });
            state[CurveProperties.RangesKey] = ranges;
            return;
        }
        int insertAt = -1;
        // Rounds an odd count down, so a trailing unpaired item is never read as a range start.
        int pairCount = ranges.Count / 2 * 2;
        for (int index = 0; index < pairCount; index += 2) {
            int start = ArrayAccess.GetItem<EmphasisKind>(ranges, index, EmphasisKind.Default).ToInt();
            int end = ArrayAccess.GetItem<EmphasisKind>(ranges, index + 1, EmphasisKind.Default).ToInt();
            // A number already inside a range is left alone. A number just below a start or just
            // above an end extends that range. Example: releasing 4 into [5, 9] gives [4, 9].
            if (number >= start && number <= end) { return; }
            if (number + 1 == start) { ranges[index] = EmphasisKind.FromInt(number); return; }
            if (number - 1 == end) { ranges[index + 1] = EmphasisKind.FromInt(number); return; }
            // Remembers a pair whose start lies above the number as the insertion point. The loop
            // keeps going, so a later such pair replaces an earlier one.
            if (number < start) { insertAt = index; }
        }
        // With no such pair the new range goes at the end. Two inserts of the same value at one
        // index create the pair [n, n]. For example, releasing 2 into [5, 9] gives [2, 2, 5, 9].
        insertAt = insertAt < 0 ? pairCount : insertAt;
        ranges.Insert(insertAt, EmphasisKind.FromInt(number));
        ranges.Insert(insertAt, EmphasisKind.FromInt(number));
    }

    /// <summary>
    /// Gets the annotation for a dictionary through the resolver and passes a factory that wraps
    /// source in a new annotation.
    /// </summary>
    internal static DocumentAnnotation FromDictionary(CurveContext source) { return NodeResolver.GetOrCreate<DocumentAnnotation>(source, () => new DocumentAnnotation(source)); }

    /// <summary>
    /// A new state dictionary holds a default kind, an empty type and the full free range 1 to
    /// 2147483646, and is sealed before it is returned.
    /// </summary>
    private static CurveContext CreateStateDictionary() {
        CurveContext state = CurveContext.CreateNew();
        state[CurveProperties.KindKey] = EmphasisKind.Default;
        state[CurveProperties.TypeKey] = ObjectNode.Empty;
        state[CurveProperties.RangesKey] = ItemKey.Create<EmphasisKind>(new EmphasisKind[] { EmphasisKind.FromInt(1), EmphasisKind.FromInt(2147483646) });
        state.Seal();
        return state;
    }

    /// <summary>
    /// Builds a root dictionary that refers to a fresh state dictionary, seals it, and registers
    /// eight standard actions.
    /// </summary>
    internal static DocumentAnnotation CreateDefaultAnnotation() {
        CurveContext root = CurveContext.CreateNew();
        root[CurveProperties.StateKey] = ((ContextHost)CreateStateDictionary()).ToReference();
        root.Seal();
        DocumentAnnotation annotation = FromDictionary(root);
        // The order values 0 to 7 follow the order of insertion. Polygon gets no SetHidden call,
        // and Stamp gets neither SetHidden nor SetLocked, so those flags keep whatever Add gave
        // them.
        ActionEntry entry = annotation.Actions().Add(ActionKind.Highlight, StringTable.Get(-1807017107)).Value;
        entry.SetLabel(StringTable.Get(-1806893917)); entry.SetOrder(0); entry.SetHidden(false); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Circle, StringTable.Get(-1807017612)).Value;
        entry.SetLabel(StringTable.Get(-1807017612)); entry.SetOrder(1); entry.SetHidden(false); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Polygon, StringTable.Get(-1806893718)).Value;
        entry.SetLabel(StringTable.Get(-1807017122)); entry.SetOrder(2); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Stamp, StringTable.Get(-1806895594)).Value;
        entry.SetLabel(StringTable.Get(-1806895594)); entry.SetOrder(3);
        entry = annotation.Actions().Add(ActionKind.Line, StringTable.Get(-1806906311)).Value;
        entry.SetLabel(StringTable.Get(-1807017137)); entry.SetOrder(4); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Ink, StringTable.Get(-1807017151)).Value;
        entry.SetLabel(StringTable.Get(-1806893518)); entry.SetOrder(5); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Text, StringTable.Get(-1806903378)).Value;
        entry.SetLabel(StringTable.Get(-1807017297)); entry.SetOrder(6); entry.SetLocked(true);
        entry = annotation.Actions().Add(ActionKind.Link, StringTable.Get(-1806906200)).Value;
        entry.SetLabel(StringTable.Get(-1807017316)); entry.SetOrder(7); entry.SetLocked(true);
        return annotation;
    }

    /// <summary>
    /// Factory for the dictionary list. With create false it returns null when there is no state.
    /// Otherwise it creates the state dictionary and stores a reference to it under the state key.
    /// </summary>
    private TaggedEntry GetDictionaryEntry(bool create) {
        CurveContext state = StateDictionary();
        if (state == null) {
            if (!create) { return null; }
            state = CreateStateDictionary();
            dictionary[CurveProperties.StateKey] = ((ContextHost)state).ToReference();
        }
        return TaggedEntry.Wrap(state);
    }

    /// <summary>
    /// Does the same as GetDictionaryEntry, so both lists wrap the same state dictionary and
    /// whichever runs first creates it for both.
    /// </summary>
    private TaggedEntry GetPopupEntry(bool create) {
        CurveContext state = StateDictionary();
        if (state == null) {
            if (!create) { return null; }
            state = CreateStateDictionary();
            dictionary[CurveProperties.StateKey] = ((ContextHost)state).ToReference();
        }
        return TaggedEntry.Wrap(state);
    }
}

/// <summary>
/// Holds the two scale ratios, numerator over denominator for x and for y, of an EMF
/// viewport-extent scaling record. The 16 bytes read here plus the 8-byte EMF record header make up
/// the declared 24.
/// </summary>
[EmfRecord(RecordType = EmfRecordType.EMR_SCALEVIEWPORTEXTEX, ByteSize = 24u)]
internal sealed class ViewportScaleRecord : EmfRecordBase {
    private int scaleXNumerator;
    private int scaleXDenominator;
    private int scaleYNumerator;
    private int scaleYDenominator;

    public ViewportScaleRecord() { }
    public int ScaleXNumerator() { return scaleXNumerator; }
    public void ScaleXNumerator(int value) { scaleXNumerator = value; }
    public int ScaleXDenominator() { return scaleXDenominator; }
    public void ScaleXDenominator(int value) { scaleXDenominator = value; }
    public int ScaleYNumerator() { return scaleYNumerator; }
    public void ScaleYNumerator(int value) { scaleYNumerator = value; }
    public int ScaleYDenominator() { return scaleYDenominator; }
    public void ScaleYDenominator(int value) { scaleYDenominator = value; }

    /// <summary>
    /// Fields are read in stream order, x numerator then x denominator, then the same for y. No
    /// check for zero denominators is made here.
    /// </summary>
    public override void ReadFields(BinaryReader reader) { ScaleXNumerator(reader.ReadInt32()); ScaleXDenominator(reader.ReadInt32()); ScaleYNumerator(reader.ReadInt32()); ScaleYDenominator(reader.ReadInt32()); }
}

/// <summary>
/// Default name, aliases and converter for a value made of two parts. The fallback is null.
/// </summary>
internal static class ResourceDefaults5 {
    public static readonly string DefaultName = ResourceKeys.PairName;
    public static readonly string[] DefaultNames = new string[] { ResourceKeys.PairAlias, ResourceKeys.PairShortAlias };
    public static readonly Binding Converter = new PairConverter();
    public static readonly INode Fallback = null;
    public static readonly ElementKind3 DefaultSize = ElementKind3.Pair;

    private sealed class PairConverter : CombinerBase, Binding {
        /// <summary>
        /// Parses two values in a row with the standard binding, and Resolve passes the cursor
        /// straight to it.
        /// </summary>
        private static readonly Binding inner = ColorDefaults.Sequence(new Binding[] { ColorDefaults.Standard, ColorDefaults.Standard });

        public PairConverter() { }

        public INode Resolve(CharCursor cursor) { return inner.Resolve(cursor); }

        /// <summary>
        /// Expects at least two parts and stores them in reverse order. For example, parts [a, b]
        /// become a pair holding [b, a].
        /// </summary>
        public INode Combine(INode[] parts) {
            INode first = parts[0];
            INode second = parts[1];
            // A pair is built when either part is non-null, so one of its items can be null. Only
            // two null parts give null.
            if (second != null || first != null) { return new ComponentPair(new INode[] { second, first }, null); }
            return null;
        }

        public INode[] Split(INode node) {
            ComponentPair pair = node as ComponentPair;
            // Swaps the stored items back, so splitting a combined [a, b] yields [a, b]. The pair
            // must hold at least two items.
            if (pair != null) { return new INode[] { pair.Items()[1], pair.Items()[0] }; }
            // A node that is not a pair cannot be split and gives null instead of an array.
            return null;
        }
    }
}

/// <summary>
/// Text defaults: one alias, a converter built from the text rule, and the empty catalogue entry as
/// fallback. The fields are public and not readonly, so other code can replace them.
/// </summary>
internal static class TextDefaults {
    public static string DefaultLabel = ResourceKeys.TextName;
    public static string[] DefaultLabels = new string[] { ResourceKeys.TextAlias };
    public static Binding DefaultConverter = RuleBuilder.Build(ColorDefaults.Text);
    public static INode DefaultFallback = Catalog.Empty;
    public static ElementKind3 DefaultSize = ElementKind3.None;
}
