/*
 * Supports a document and graphics layer: reading Windows Metafile streams record by record,
 * expanding linked shapes into clipped groups, converting embedded images between formats with
 * SkiaSharp, and copying and rendering shape nodes that carry a child layout, alongside a
 * justification setting, static default tables and exception builders. The metafile reader keeps
 * two flags across calls, so ReadRecord must be called in stream order: an optional placeable
 * header, then the standard header, then records whose bodies are read by record types such as the
 * pattern-brush record. A linked shape caches its resolved document by content hash and rebuilds
 * it only when the content, key or registry changes. Materializing a linked shape copies that
 * document into a group that takes the shape's place. Image conversion returns the input unchanged
 * when the format is unknown or already matches, and after several kinds of decode failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

/// <exclude/>
internal sealed class SettingsHolder : NodeBase3, ISettingsNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public SettingsHolder(DocumentContext document, string name = null)
        : base(document, KeyNames.Settings, name, ElementFlags2.Settings)
    { }
    /// <exclude/>
    public JustifyToken GetStyleSheet()
    {
        // The justification is stored as text in the property store, so reading parses it back; a
        // missing or unparsable value yields default(JustifyToken) rather than an exception.
        return StringUtil.ParseEnum<JustifyToken>(PropertyStore.GetValue(this, PropertyKeys.Justification), default(JustifyToken));
    }
    /// <exclude/>
    public void Options(JustifyToken token)
    {
        // Stores the enum's name as text, which GetStyleSheet parses back into the same token.
        PropertyStore.SetValue(this, PropertyKeys.Justification, token.ToString(), false);
    }
}

/// <exclude/>
[RecordAttribute2(RecordType = MetaRecordType.META_DIBCREATEPATTERNBRUSH, IsCompact = true)]
internal sealed class DibPatternBrushRecord : BinaryRecord6
{
    /// <summary>
    /// Brush style and color usage are each read and written as 16-bit values, cast to and from
    /// their enums.
    /// </summary>
    private BrushStyle style; // uint16
    private DibColorUsage colorUsage; // uint16
    /// <summary>
    /// The bitmap is a nested record, read and written through the record helpers rather than field
    /// by field.
    /// </summary>
    private BitmapImage bitmap;

    /// <exclude/>
    public DibPatternBrushRecord()
    { }

    /// <exclude/>
    public BrushStyle Type()
    {
        // Type() and Style(...) are the getter and setter pair for the same brush-style field.
        return style;
    }
    /// <exclude/>
    public void Style(BrushStyle value)
    {
        style = value;
    }
    /// <exclude/>
    public DibColorUsage ColorUsage()
    {
        return colorUsage;
    }
    /// <exclude/>
    public void ColorUsage(DibColorUsage value)
    {
        colorUsage = value;
    }
    /// <exclude/>
    public BitmapImage Bitmap()
    {
        return bitmap;
    }
    /// <exclude/>
    public void Bitmap(BitmapImage value)
    {
        bitmap = value;
    }
    /// <exclude/>
    public override void ReadFields(BinaryReader reader)
    {
        // Reads only the record body, because MetafileReader has already consumed the size and
        // type before calling ReadFields; the order style, color usage, bitmap must match
        // WriteFields.
        this.Style((BrushStyle)reader.ReadUInt16());
        this.ColorUsage((DibColorUsage)reader.ReadUInt16());
        this.Bitmap(BinaryReaderExtensions.ReadRecord<BitmapImage>(reader));
    }
    /// <exclude/>
    public override void WriteFields(BinaryWriter writer)
    {
        // The size is set before base.WriteFields so the header written by the base carries it; it
        // is the fixed 10 plus the nested bitmap's reported size, so it follows the current bitmap
        // on every write.
        this.Size((uint)(10 + ((VersionedRecord)this.Bitmap()).GetRecordSize()));
        base.WriteFields(writer);
        writer.Write((ushort)this.Type());
        writer.Write((ushort)this.ColorUsage());
        BinaryWriterExtensions.WriteValue<BitmapImage>(writer, this.Bitmap());
    }
    /// <exclude/>
    protected override void AppendDescription(StringBuilder writer)
    {
        base.AppendDescription(writer);
        // Appends one line per field after the base description, showing the bitmap only by its
        // record size.
        writer.AppendLine(EmbeddedStrings.GetString(-1351794267) + this.Type());
        writer.AppendLine(EmbeddedStrings.GetString(-1351794217) + this.ColorUsage());
        writer.AppendLine(EmbeddedStrings.GetString(-1351792882) + ((VersionedRecord)this.Bitmap()).GetRecordSize());
    }
}

/// <exclude/>
internal sealed class LinkedShape : StyledObject2
{
    /// <summary>
    /// Holds the referenced content; Key() exposes it only when it is a ShapeFeature and returns
    /// null otherwise.
    /// </summary>
    private DataNode source;
    /// <summary>
    /// Hash of the decoded source stream at the time cachedDocument was built, used by
    /// ResolveResult to detect changed content.
    /// </summary>
    private int cachedHash;
    private Document3 cachedDocument;

    /// <exclude/>
    internal LinkedShape(Document4 styles, DataNode dataStore = null)
        : base(styles, null)
    {
        this.source = dataStore;
    }
    /// <exclude/>
    [System.Runtime.CompilerServices.SpecialName]
    public override StateKind Refresh()
    {
        // Reports StateKind.Image unconditionally.
        return StateKind.Image;
    }
    /// <exclude/>
    [System.Runtime.CompilerServices.SpecialName]
    public override Rectangle ReadStyle()
    {
        // The source's root box is transformed by the product of the source bounds matrix and this
        // shape's own format matrix.
        return (this.Key().GetBounds() * this.GetFormat()).TransformQuad(Rectangle.FromBox(this.Key().GetRoot()));
    }
    /// <exclude/>
    public ShapeFeature Key()
    {
        return source as ShapeFeature;
    }
    /// <exclude/>
    public void Source(ShapeFeature value)
    {
        // A null source is rejected before anything is changed.
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351746135));
        }

        Refresh();
        // The new node is reassigned to this shape's layout key and wrapped by ShapeFeature.Create
        // before being stored.
        this.source = ShapeFeature.Create((PdfStreamObject)NodeKeyExtensions.AssignKeyToNode((ClonableNode)ElementExtensions2.AsYhElement(value).GetNode(), ((LayoutNode3)this).Key()));
    }
    /// <exclude/>
    public Document3 ResolveResult()
    {
        // Without a ShapeFeature source the cache is dropped and null is returned.
        if (this.Key() == null)
        {
            this.cachedDocument = null;
        }
        else
        {
            int hash;
            // The decoded stream is hashed in full on every call, so even a cache hit costs one
            // read of the source.
            using (Stream stream = ElementExtensions2.AsYhElement(this.Key()).GetNode().OpenStream(StreamMode.Decoded, StreamAccess.Read))
            {
                hash = HashCombiner.ComputeHash(stream, (int?)null);
            }

            // Style data comes from the source when it has some; otherwise it comes from the
            // options of the last Document3 among this shape's descendants. Enumerable.Last throws
            // when there are no descendants, so that fallback needs at least one.
            Registry registry = this.Key().GetStyleData() ?? ((Document3)Enumerable.Last(((LayoutNode3)this).Descendants(false))).Options();
            // The cached document is rebuilt when any of four things holds: no cache yet, a new
            // content hash, a different key on this shape, or a different registry instance,
            // compared by reference. Editing the source stream, for example, changes the hash and
            // forces a rebuild even if everything else matches.
            if (this.cachedDocument == null || hash != this.cachedHash || !base.Key().Equals(((StyledObject2)this.cachedDocument).Key()) || (object)this.cachedDocument.Options() != (object)registry)
            {
                ElementProperties properties = base.Key().GetProperties();
                // The identity transform keeps the built document in source space; Materialize and
                // CopyElements apply placement afterwards through the bounds and format matrices.
                properties.Transform = Matrix2D.Identity();
                this.cachedDocument = Document3.FromSource(this.Key(), properties, true, registry);
                this.cachedHash = hash;
            }
        }

        return this.cachedDocument;
    }

    /// <summary>
    /// Copies items into target recursively, putting transform in front of each copy's own format.
    /// Groups take the transform once and their children are copied with the identity, so a matrix
    /// is never applied twice. With flatten set, nested linked shapes are expanded instead of
    /// copied, and onCopied receives each original and copied path table.
    /// </summary>
    private void CopyElements(ElementList items, ElementList target, Matrix2D transform, bool flatten, Action<PathLengthTable, PathLengthTable> onCopied)
    {
        LinkedShape linked;
        foreach (LayoutNode3 item in items)
        {
            ChartLayout layout = item as ChartLayout;
            if (layout != null)
            {
                // The group copy takes the transform itself, so its children are copied with the
                // identity.
                ChartLayout layoutCopy = target.AddTyped<ChartLayout>(layout, null);
                layoutCopy.SetFormat(transform * layoutCopy.GetFormat());
                this.CopyElements(layout.Key(), layoutCopy.Key(), Matrix2D.Identity(), flatten, onCopied);
            }
            else
            {
                linked = item as LinkedShape;
                if (linked == null || !flatten)
                {
                    // Non-group items, and linked shapes when not flattening, are added as copies;
                    // a copy that is not a StyledObject2 is kept but not transformed.
                    StyledObject2 copy = target.AddNode(item, null) as StyledObject2;
                    if (copy != null)
                    {
                        copy.SetFormat(transform * copy.GetFormat());
                        PathLengthTable table = copy as PathLengthTable;
                        if (table != null)
                        {
                            PathLengthTable original = (PathLengthTable)item;
                            // The stroke brush and its width are read from the original and set on
                            // the copy explicitly; when the original has no brush the copy's
                            // stroke is left as added.
                            StyleBase brush = original.GetStyleAccessor().Stroke().GetBrush(out double width);
                            if (brush != null)
                            {
                                table.GetStyleAccessor().Stroke().SetBrush(brush, width);
                            }

                            if (onCopied != null)
                            {
                                // The callback fires only for path tables, after the transform and
                                // stroke have been set.
                                onCopied(original, table);
                            }
                        }
                    }
                }
                else
                {
                    // A flattened linked shape becomes a group clipped to the linked root box. Its
                    // content and clip are placed with the source bounds matrix because the group
                    // already holds the placement.
                    ChartLayout group = target.AddGroup(null);
                    group.SetStyle(linked.GetStyleAccessor());
                    group.SetFormat(transform * linked.GetFormat());
                    PathBuilder4 clip = group.Key().AddMarker(null);
                    BoundingBox box = linked.Key().GetRoot();
                    clip.AddRectangle(box.MinX(), box.MinY(), box.Width(), box.Height());
                    clip.GetStyleAccessor().Fill().SetEnabled(true);
                    ((StyledObject2)clip).SetFormat(linked.Key().GetBounds());
                    // Resolving may rebuild and cache the linked shape's document; when there is
                    // nothing to resolve, the clipped group stays empty apart from its clip.
                    Document3 linkedDocument = linked.ResolveResult();
                    if (linkedDocument != null)
                    {
                        // Recursion passes flatten as true, so linked shapes nested at any depth
                        // are expanded as well.
                        this.CopyElements(((ChartLayout)linkedDocument).Key(), group.Key(), linked.Key().GetBounds(), true, onCopied);
                    }
                }
            }
        }
    }
    /// <exclude/>
    internal ChartLayout Materialize(bool flatten, Action<PathLengthTable, PathLengthTable> onCopied)
    {
        // A shape that is not placed in any content cannot be replaced, so it throws before
        // anything is modified.
        if (this.Content() == null)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351746084));
        }

        Document3 previous = null;
        // The last Document3 descendant, if there is one, is marked dirty and its pen state
        // cleared before expansion, and it is committed only after this shape has been removed.
        if (Enumerable.LastOrDefault(((LayoutNode3)this).Descendants(false)) is Document3 last)
        {
            previous = last;
            previous.MarkDirty();
            previous.Options().GetPenState().Clear();
        }

        // The new group is created in this shape's content, with this shape passed to AddGroup,
        // and takes over its style and format so it renders in the same place.
        ChartLayout layout = this.Content().AddGroup(this);
        layout.SetStyle(this.GetStyleAccessor());
        layout.SetFormat(this.GetFormat());
        // The clip is the source's root box placed with the source bounds matrix, so the group
        // shows only the linked area.
        PathBuilder4 clip = layout.Key().AddMarker(null);

        // ReSharper disable once PossibleNullReferenceException
        BoundingBox box = this.Key().GetRoot();
        clip.AddRectangle(box.MinX(), box.MinY(), box.Width(), box.Height());
        clip.GetStyleAccessor().Fill().SetEnabled(true);
        ((StyledObject2)clip).SetFormat(this.Key().GetBounds());
        Document3 document = this.ResolveResult();
        if (document != null)
        {
            // Content is copied with the bounds matrix because the group already carries this
            // shape's format; the caller's flatten decides whether nested linked shapes are
            // expanded.
            this.CopyElements(((ChartLayout)document).Key(), layout.Key(), this.Key().GetBounds(), flatten, onCopied);
        }

        // The linked shape itself is removed, leaving the materialized group in the content.
        this.Content().Remove(this);
        // The previous document is committed unless its key is a RotatedElement, in which case it
        // stays only marked dirty.
        if (previous != null && !(previous.Key() is RotatedElement))
        {
            previous.Commit(false);
        }

        return layout;
    }
    /// <exclude/>
    public ChartLayout Descendants(bool flatten)
    {
        // Same as Materialize without a per-path callback.
        return this.Materialize(flatten, null);
    }
    /// <exclude/>
    internal override void WriteStyle(IDrawingVisitor visitor, Matrix2D transform)
    {
        // The own format is composed with the incoming transform before visiting, so the visitor
        // receives the full placement.
        transform = Matrix2D.Multiply(this.GetFormat(), transform);
        visitor.Visit(this, transform);
    }
    /// <exclude/>
    internal override LayoutNode3 CreateChild(Document4 document)
    {
        // The source node is reassigned to the target document's key, so the copy refers to a node
        // of its own document; style and format are carried over as they are.
        DataNode node = DataNode.Create((PdfStreamObject)NodeKeyExtensions.AssignKeyToNode((ClonableNode)ElementExtensions2.AsYhElement(this.source).GetNode(), document));
        LinkedShape copy = new LinkedShape(document, node);
        copy.SetStyle(GetStyleAccessor());
        copy.SetFormat(GetFormat());
        return copy;
    }
}
/// <exclude/>
internal static class DefaultSettings8
{
    /// <summary>
    /// These are mutable static fields, so assigning one changes the value every later reader sees.
    /// DefaultMap intersects three rules, each with its own fallback default, and wraps the result
    /// with AnyOfWrap; DefaultStyle is null, meaning no default style node.
    /// </summary>
    public static string DefaultName = StringTable.Entry179;
    // ReSharper disable once ConvertToConstant.Global
    public static IResolver DefaultMap = RuleSets.AnyOfWrap(RuleSets.Intersection(new IResolver[] { QueryExtensions.WithFallback(RuleSets.ElementValueRule, PropertyDefaults.PropertyDefault103), QueryExtensions.WithFallback(RuleSets.NodeRuleB, PropertyDefaults.PropertyDefault104), QueryExtensions.WithFallback(RuleSets.NodeRuleBV, PropertyDefaults.PropertyDefault105) }));
    // ReSharper disable once ConvertToConstant.Global
    public static INode DefaultStyle = null;
    // ReSharper disable once ConvertToConstant.Global
    public static DisplayMode2 DefaultMode = DisplayMode2.Block;
    public static String[] DefaultNames = new String[] { StringTable.Entry178, StringTable.Entry177, StringTable.Entry176 };
}

/// <exclude/>
internal static class FallbackSettings
{
   /// <summary>
   /// Counterpart to DefaultSettings8: a single resolver rule, a concrete default style node and
   /// DisplayMode2.None instead of Block.
   /// </summary>
   public static string FallbackName = StringTable.Entry058;
   public static string[] FallbackNames = new string[] { StringTable.Entry069, StringTable.Entry053, StringTable.Entry030 };
   // ReSharper disable once ConvertToConstant.Global
   public static IResolver FallbackMap = RuleSets.NodeRuleBU;
   // ReSharper disable once ConvertToConstant.Global
   public static INode FallbackStyle = PropertyDefaults.PropertyDefault040;
   // ReSharper disable once ConvertToConstant.Global
   public static DisplayMode2 FallbackMode = DisplayMode2.None;
}

/// <exclude/>
internal sealed class PositionSetter
{
    private PositionSetter()
    {
    }

    /// <summary>
    /// Computed once at type initialization from an embedded numeric string, parsed with the
    /// invariant culture, plus 2; a string that does not parse makes the type initializer fail.
    /// </summary>
    internal static int Offset = 2 + int.Parse(EmbeddedStrings.GetString(-1351981785), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// One validator instance is shared by every call through this static class.
    /// </summary>
    private static ProductKeyValidator validator = new ProductKeyValidator();

    internal static void ApplyDefaults(Workbook workbook)
    {

        // The validator writes into the workbook's version fields by reference, and both fields
        // are then overwritten with fixed values, so 101 and 102 are what remain.
        validator.GenerateParameters(Offset, ref workbook.majorVersion, ref workbook.minorVersion);

        workbook.majorVersion = 101;
        workbook.minorVersion = 102;
    }

    public static void Write(string key)
    {
        // Forwards the key to the shared validator.
        validator.Activate(key);
    }
}
/// <exclude/>
internal static class BitmapConverter
{
    /// <exclude/>
    public static Image ConvertFormat(this Image image, ImageFormat imageFormat, int quality)
    {
        // Unknown input and input already in the target format come back as the same instance,
        // with no copy made.
        if (image.Format() == ImageFormat.Unknown || image.Format() == imageFormat)
        {
            return image;
        }

        // SVG is rasterized to PNG at scale 1 on a transparent background with quality 100.
        if (image.Format() == ImageFormat.Svg && image.Format() != imageFormat)
        {
            Svg.Skia.SKSvg skSvg = Svg.Skia.SKSvg.CreateFromStream(image.GetStream());
            MemoryStream memoryStream1 = new MemoryStream();
            skSvg.Save(memoryStream1, SkiaSharp.SKColors.Empty, SkiaSharp.SKEncodedImageFormat.Png, 100, 1f, 1f);
            memoryStream1.Seek(0L, SeekOrigin.Begin);

            // Crop margins are percentages of the pixel size, and all-zero margins skip cropping.
            // For a left margin of 10 on a 400-pixel-wide image, left is (int)(10 / 100 * 400) =
            // 40 pixels.
            if (image.CropMargins().HasValue)
            {
                Margins margins = image.CropMargins().Value;
                if (!(margins.Left() == 0d && margins.Right() == 0d && margins.Top() == 0d && margins.Bottom() == 0d))
                {
                    // Any exception while decoding or cropping is caught and ignored, falling
                    // through to the uncropped PNG.
                    try
                    {
                        // The resolution is read first so it can be set on the cropped image.
                        SizeD? resolution = image.Resolution();
                        using (var decoded = SkiaSharp.SKBitmap.Decode(memoryStream1))
                        {
                            if (decoded != null)
                            {
                                // A missing pixel size falls back to a zero size, which gives zero
                                // crop offsets.
                                SizeD pixelSize = image.PixelSize().GetValueOrDefault();
                                int left = (int)(margins.Left() / 100d * pixelSize.Width());
                                int top = (int)(margins.Top() / 100d * pixelSize.Height());
                                int right = (int)(margins.Right() / 100d * pixelSize.Width());
                                int bottom = (int)(margins.Bottom() / 100d * pixelSize.Height());

                                using (var dst = BitmapExtensions.Crop(decoded, left, top, right, bottom))
                                using (var memoryStream2 = new MemoryStream())
                                {
                                    BitmapExtensions.SavePng(dst, memoryStream2, 100);
                                    Image cropped = Image.FromStream(memoryStream2);
                                    cropped.Resolution(resolution);
                                    return cropped;
                                }
                            }
                        }
                    }
                    catch { }
                }
            }
            // Reached when there are no margins, the margins are all zero, decoding gives null, or
            // cropping threw.
            return Image.FromStream(memoryStream1);
        }

        if (image.Format() == ImageFormat.Emf && image.Format() != imageFormat)
        {
            // EMF is parsed into records, rendered to a bitmap and encoded as PNG with the
            // requested quality.
            RecordListReader metafile = new RecordListReader();

            Stream stream = image.GetStream();
            metafile.LoadStream(stream);

            var bitmap = CanvasRenderer.Render(metafile);
            using (MemoryStream writeStream = new MemoryStream())
            {
                bitmap.Encode(writeStream, SkiaSharp.SKEncodedImageFormat.Png, quality);
                return Image.FromStream(writeStream);
            }
        }

        if (image.Format() == ImageFormat.Wmf && image.Format() != imageFormat)
        {
            // WMF goes through its own loader and renderer and likewise ends up as PNG.
            PathBuilder metafile = new PathBuilder();

            Stream stream = image.GetStream();
            metafile.LoadFromStream(stream);

            var bitmap = MetafileRenderer.RenderToBitmap(metafile);
            using (MemoryStream writeStream = new MemoryStream())
            {
                bitmap.Encode(writeStream, SkiaSharp.SKEncodedImageFormat.Png, quality);
                return Image.FromStream(writeStream);
            }
        }

        // Declared outside the try so the finally disposes it on every path, including the early
        // returns.
        SkiaSharp.SKBitmap skBitmap = null;
        try
        {
            using (MemoryStream stream = image.GetStream())
            {
                if (image.Format() == ImageFormat.Tiff)
                {
                    // A null reader, a null image, an empty size, an oversized raster or a failed
                    // read all return the input unchanged.
                    using (BufferedStreamReader tiffReader = BufferedStreamReader.Open(EmbeddedStrings.GetString(-1351912127), EmbeddedStrings.GetString(-1351896803), stream, new StreamAccessor()))
                    {
                        if (tiffReader == null)
                        {
                            return image;
                        }

                        TiffRgbaImage rgbaImage = TiffRgbaImage.Create(tiffReader, false, out _);

                        if (rgbaImage == null)
                        {
                            return image;
                        }

                        // The orientation is set before reading so the raster comes back in that
                        // order.
                        rgbaImage.SetOrientation(AnchorPoint.TOPLEFT);
                        long pixelCount = (long)rgbaImage.Height() * rgbaImage.Width();
                        // Each pixel becomes 4 bytes, so the count is capped at Array.MaxLength /
                        // 4 to keep the byte buffer a legal array. The product is taken as a long
                        // so that sizes such as 50000 by 50000, which is 2.5e9 pixels, cannot
                        // overflow int.
                        if (rgbaImage.Width() <= 0 || rgbaImage.Height() <= 0 || pixelCount > Array.MaxLength / 4)
                        {
                            return image;
                        }

                        int[] numArray = new int[pixelCount];
                        if (!rgbaImage.ReadRaster(numArray, 0, rgbaImage.Width(), rgbaImage.Height()))
                        {
                            return image;
                        }

                        using (MemoryStream memoryStream1 = new MemoryStream())
                        {
                            // Each packed pixel is split into R, G, B and A bytes in row-major
                            // order, matching Rgba8888 with unpremultiplied alpha.
                            for (int i = 0; i < rgbaImage.Height(); i++)
                            {
                                for (int j = 0; j < rgbaImage.Width(); j++)
                                {
                                    int temp = numArray[i * rgbaImage.Width() + j];
                                    memoryStream1.WriteByte((byte)BufferedStreamReader.GetRed(temp));
                                    memoryStream1.WriteByte((byte)BufferedStreamReader.GetGreen(temp));
                                    memoryStream1.WriteByte((byte)BufferedStreamReader.GetBlue(temp));
                                    memoryStream1.WriteByte((byte)BufferedStreamReader.GetAlpha(temp));
                                }
                            }
                            skBitmap = BitmapExtensions.CreateBitmapFromBytes(memoryStream1.ToArray(), rgbaImage.Width(), rgbaImage.Height(), SkiaSharp.SKColorType.Rgba8888,
                                        SkiaSharp.SKAlphaType.Unpremul);
                        }
                    }
                }
                else
                {
                    // Every other format is left to SkiaSharp's decoder; an undecodable stream
                    // returns the input unchanged.
                    skBitmap = SkiaSharp.SKBitmap.Decode(stream);

                    if (skBitmap == null)
                    {
                        return image;
                    }
                }

                using (var memoryStream = new MemoryStream())
                {
                    // Png and Jpeg honour quality; Bmp carries the source resolution as horizontal
                    // and vertical DPI when it is present.
                    switch (imageFormat)
                    {
                        case ImageFormat.Png:
                            BitmapExtensions.SavePng(skBitmap, memoryStream, quality);
                            break;
                        case ImageFormat.Jpeg:
                            BitmapExtensions.SaveJpeg(skBitmap, memoryStream, quality);
                            break;
                        case ImageFormat.Gif:
                            BitmapExtensions.SaveMultiPageTiff(new Func<SkiaSharp.SKBitmap>[] { () => skBitmap }, memoryStream, 33, true);
                            break;
                        case ImageFormat.Bmp:
                            double? dpix = null;
                            double? dpiy = null;
                        if (image.Resolution() != null)
                        {
                            dpix = image.Resolution().Value.Width();
                            dpiy = image.Resolution().Value.Height();
                        }
                        BitmapExtensions.SaveBmp(skBitmap, memoryStream, null, dpix, dpiy);
                        break;
                    }

                    // Built from the encoded bytes; skBitmap is disposed by the finally after this
                    // returns.
                    return Image.FromStream(memoryStream);
                }
            }
        }
        finally
        {
            skBitmap?.Dispose();
        }
    }

    /// <exclude/>
    public static Image ReencodeAsPng(this Image image)
    {
        // Unknown formats are returned unchanged.
        if (image.Format() == ImageFormat.Unknown)
        {
            return image;
        }

        // TIFF goes through ConvertFormat's raster reader first, so the decoder below receives PNG
        // bytes.
        if (image.Format() == ImageFormat.Tiff)
        {
            image = image.ConvertFormat(ImageFormat.Png, 100);
        }

        using (MemoryStream stream = image.GetStream())
        using (var bitmap = SkiaSharp.SKBitmap.Decode(stream))
        {
            // An undecodable image comes back unchanged.
            if (bitmap == null)
            {
                return image;
            }

            using (SkiaSharp.SKBitmap skBitmap = bitmap.Copy(SkiaSharp.SKColorType.Gray8))

            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The decoded bitmap is written as PNG at quality 100 and wrapped as a new Image.
                BitmapExtensions.SavePng(bitmap, memoryStream, 100);
                return Image.FromStream(memoryStream);
            }
        }
    }
}
/// <exclude/>
internal class DrawableShape : SceneNode2, ContainerNode4
{
    #region Private Properties

    /// <summary>
    /// Evaluated in Render against a matrix scaled to the shape size; CopyFrom rebuilds it from the
    /// source rather than sharing it.
    /// </summary>
    private ExpressionBase2 expression;
    /// <summary>
    /// Paint settings, cloned rather than shared when a shape is copied.
    /// </summary>
    private DocumentSettings settings;
    /// <summary>
    /// Child layout holding the nested elements; CreateCopy and CreateFragment copy its children
    /// only when deep is set.
    /// </summary>
    private ItemLayout layout;
    
    #endregion Private Properties

    #region Public Properties

    /// <exclude/>
    public DrawableShape(DocumentModel document, ElementFactory3 factory)
        : base(document, factory)
    {
        // New shapes start with a flow auto-fit handler, black colour at scale 1 and their own
        // child layout.
        expression = new FilteredRequestHandler(this, AutoFitKind.Flow);
        this.settings = new DocumentSettings();
        this.settings.Owner().SetColor(Color.Black);
        this.settings.SetScale(1d);
        this.layout = new ItemLayout(this);
    }

    /// <exclude/>
    [System.Runtime.CompilerServices.SpecialName]
    public override NodeKind CreateRange()
    {
        // Always NodeKind.Paragraph.
        return NodeKind.Paragraph;
    }

    /// <exclude/>
    public ExpressionBase2 Context2()
    {
        return expression;
    }
    /// <exclude/>
    internal void Style(ExpressionBase2 value)
    {
        expression = value;
    }
    /// <exclude/>
    public DocumentSettings Paint()
    {
        return settings;
    }
    /// <exclude/>
    internal void Paint(DocumentSettings value)
    {
        settings = value;
    }
    /// <exclude/>
    public ItemLayout Effects()
    {
        return layout;
    }

    #endregion Public Properties

    #region Internal Instance Methods

    /// <exclude/>
    protected override void CopyFrom(SceneNode2 source)
    {
        // The base state is copied first, then this shape's own parts; source must be a
        // DrawableShape or the cast throws.
        base.CopyFrom(source);
        DrawableShape other = (DrawableShape)source;
        this.Paint(other.Paint().CloneSettings());
        // The two expression kinds are copied differently: an ok-node is recreated from the source
        // context, while the other kind is rebuilt as an element group holding a clone of each
        // source element plus the source bounds.
        if (other.Context2().IsOkNode())
        {
            this.Context2().GetOrCreateOk((other.Context2() as FilteredRequestHandler).GetContext());
        }
        else
        {
            this.Context2().GetOrCreateEk();
            ElementGroup sourceGroup = other.Context2() as ElementGroup;
            ElementGroup targetGroup = this.Context2() as ElementGroup;
            foreach (IElementSink item in sourceGroup)
            {
                targetGroup.Add(item.Clone());
            }

            targetGroup.SetBounds(sourceGroup.GetContext());
        }

        // Variables are merged by key, so an existing entry with the same name is overwritten and
        // other entries stay.
        foreach (KeyValuePair<string, double> keyValuePair in other.Context2().GetVariables())
        {
            this.Context2().GetVariables()[keyValuePair.Key] = keyValuePair.Value;
        }

        // Layout settings are copied one by one; children are not copied here but in CreateCopy or
        // CreateFragment.
        this.Effects().SetAlignment(other.Effects().GetAlignment());
        this.Effects().SetPadding(other.Effects().GetPadding());
        this.Effects().SetBorder(other.Effects().GetBorder());
        this.Effects().SetStyle(other.Effects().GetStyle());
        this.Effects().SetAutoLayout(other.Effects().IsAutoLayout());
        this.Effects().SetDirection(other.Effects().GetDirection());
        this.Effects().SetJustification(other.Effects().GetJustification());
        this.Effects().SetEnabled(other.Effects().IsEnabled());
    }
    /// <exclude/>
    protected override void CopyFromWithContext(SceneNode2 source, ReferenceResolver resolver)
    {
        // Same steps as CopyFrom, except that the base copy receives the resolver.
        base.CopyFromWithContext(source, resolver);
        DrawableShape other = (DrawableShape)source;
        this.Paint(other.Paint().CloneSettings());
        if (other.Context2().IsOkNode())
        {
            this.Context2().GetOrCreateOk((other.Context2() as FilteredRequestHandler).GetContext());
        }
        else
        {
            this.Context2().GetOrCreateEk();
            ElementGroup sourceGroup = other.Context2() as ElementGroup;
            ElementGroup targetGroup = this.Context2() as ElementGroup;
            foreach (IElementSink item in sourceGroup)
            {
                targetGroup.Add(item.Clone());
            }

            targetGroup.SetBounds(sourceGroup.GetContext());
        }

        foreach (KeyValuePair<string, double> keyValuePair in other.Context2().GetVariables())
        {
            this.Context2().GetVariables()[keyValuePair.Key] = keyValuePair.Value;
        }

        this.Effects().SetAlignment(other.Effects().GetAlignment());
        this.Effects().SetPadding(other.Effects().GetPadding());
        this.Effects().SetBorder(other.Effects().GetBorder());
        this.Effects().SetStyle(other.Effects().GetStyle());
        this.Effects().SetAutoLayout(other.Effects().IsAutoLayout());
        this.Effects().SetDirection(other.Effects().GetDirection());
        this.Effects().SetJustification(other.Effects().GetJustification());
        this.Effects().SetEnabled(other.Effects().IsEnabled());
    }

    #endregion Internal Instance Methods

    #region TreeNode2 Members
    /// <exclude/>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        // The copy lives in the same context, with a new owner created from this one's owner.
        DrawableShape copy = new DrawableShape(((TreeNode2)this).Context2(), this.GetOwner().Create());
        copy.CopyFrom(this);
        if (deep)
        {
            // A deep copy copies each child deeply through Ancestors(true), recursing down the
            // whole tree.
            foreach (ElementNode2 child in this.Effects().GetContext())
            {
                copy.Effects().GetContext().Add(child.Ancestors(true));
            }
        }

        return copy;
    }

    /// <exclude/>
    public DrawableShape Ancestors(bool deep)
    {
        // Public form of CreateCopy, with the result typed as DrawableShape.
        return (DrawableShape)CreateCopy(deep);
    }
    /// <exclude/>
    IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
    {
        // The child layout's collection is the only child collection reported.
        return new ChildCollection2[] {this.layout.GetContext()};
    }
    /// <exclude/>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        // Unlike CreateCopy, the copy goes into the resolver's target and its children are copied
        // through the resolver too.
        DrawableShape copy = new DrawableShape(resolver.GetTarget(), this.GetOwner().Create());
        copy.CopyFromWithContext(this, resolver);
        if (deep)
        {
            foreach (ElementNode2 child in this.Effects().GetContext())
            {
                copy.Effects().GetContext().Add((ElementNode2) child.CreateFragment(resolver, true));
            }
        }

        return copy;
    }
    /// <exclude/>
    internal override void Render(RenderContext context, PaintState state, SizeD size, AffineMatrix matrix)
    {
        // Cloned so the translate and painting below do not change the caller's matrix.
        matrix = matrix.Clone();
        ReferencePair pair = null;
        NodeWrapper arranged = null;
        if (!IsRoot())
        {
            // A nested shape is placed relative to its parent group's extent, falling back to the
            // default extent when the extent is 0 by 0.
            SizeD bw1 = GetParentGroup().Extent();
            SizeD bw2 = bw1.Width() == 0 && bw1.Height() == 0 ? GetParentGroup().DefaultExtent() : GetParentGroup().Extent();
            pair = (ReferencePair)this.GetOwner();
            // Offset and size are scaled by size divided by the group extent, and a zero extent
            // dimension gives 0. With a 100 by 50 extent and a 200 by 100 size, a cache point of
            // (25, 10) translates by (50, 20), and a secondary size of 40 by 20 becomes 80 by 40.
            matrix.Translate((bw2.Width() == 0 ? 0d : size.Width() * pair.Cache().X() / bw2.Width()),
                    (bw2.Height() == 0 ? 0d : size.Height() * pair.Cache().Y() / bw2.Height()));
            size = new SizeD(bw2.Width() == 0 ? 0d : size.Width() * pair.GetSecondary().Width() / bw2.Width(),
                        bw2.Height() == 0 ? 0d : size.Height() * pair.GetSecondary().Height() / bw2.Height());
        }
        else
        {
            // Only the root opens an element in the context, and only the root adds its bounds at
            // the end.
            context.BeginElement(this);
        }

        if (this.Effects().GetContext().Count > 0)
        {
            // Children are measured only when present, and measuring may change size through ref
            // before anything is painted.
            arranged = this.Effects().Measure(state, ref size);
        }

        // Kept before Paint(matrix, ...) so the second paint pass and the child arrangement use
        // the matrix as it was.
        AffineMatrix original = matrix.Clone();
        this.Paint(matrix, size, true, true);
        AffineMatrix scaled = matrix.Clone();
        // The expression is evaluated in unit coordinates, so its matrix is scaled by the shape
        // size.
        scaled.Scale(size.Width(), size.Height());
        this.Context2().Evaluate(context, scaled, false);
        if (arranged != null)
        {
            // When the layout is enabled, the shape is painted a second time with the original
            // matrix and the last flag false before the children are arranged.
            if (this.Effects().IsEnabled())
            {
                this.Paint(original, size, true, false);
            }

            this.Effects().Arrange(context, state, arranged, size, original);
        }

        if (IsRoot())
        {
            // The root reports bounds from the origin to the final size, which measuring may have
            // changed.
            context.AddBounds(new Bounds(0d, 0d, size.Width(), size.Height()), matrix);
        }
    }

    #endregion TreeNode2 Members
}
/// <exclude/>
internal sealed class MetafileReader : IDisposable
{
    /// <summary>
    /// Dispose closes this stream through the reader.
    /// </summary>
    private readonly Stream input;
    private BinaryReader reader;
    /// <summary>
    /// Progress flags: headerRead is set by the first ReadRecord call, and bodyRead once the
    /// standard header has been returned.
    /// </summary>
    private bool headerRead;
    private bool bodyRead;
    
    /// <exclude/>
    public MetafileReader(Stream input)
    {
        this.input = input;
        this.reader = new BinaryReader(input);
    }
    /// <exclude/>
    public bool HeaderRead()
    {
        return this.headerRead;
    }
    /// <exclude/>
    protected void HeaderRead(bool value)
    {
        this.headerRead = value;
    }
    /// <exclude/>
    public bool BodyRead()
    {
        return this.bodyRead;
    }
    /// <exclude/>
    protected void BodyRead(bool value)
    {
        this.bodyRead = value;
    }
    /// <exclude/>
    public bool AtEnd()
    {
        // Needs a stream that supports Length and Position.
        return this.input.Length == this.input.Position;
    }
    /// <exclude/>
    public BinaryRecord4 ReadRecord()
    {
        // The first call decides the layout from four bytes: either the standard header starts
        // right away or a placeable header must come first, and anything else throws.
        if (!this.HeaderRead())
        {
            this.HeaderRead(true);
            byte[] numArray = this.reader.ReadBytes(4);
            if (numArray[0] == 1 && numArray[1] == 0 && numArray[2] == 9 && numArray[3] == 0)
            {
                // Both flags are set, so the next call reads records directly; ReadTail reads the
                // rest of a header whose first four bytes are already consumed.
                this.BodyRead(true);
                MetafileHeader header = new MetafileHeader();
                header.ReadTail(this.reader);
                return header;
            }

            if (numArray[0] != 215 || numArray[1] != 205 || numArray[2] != 198 || numArray[3] != 154)
            {
                throw new RenderException(EmbeddedStrings.GetString(-1351791415));
            }

            // After a placeable header the standard header still follows, and the next call
            // returns it.
            PlaceableHeader placeable = new PlaceableHeader();
            placeable.ReadFields(this.reader);

            return placeable;
        }

        if (!this.BodyRead())
        {
            this.BodyRead(true);
            MetafileHeader header = new MetafileHeader();
            header.ReadFields(this.reader);
            return header;
        }

        // Each record starts with a 32-bit size counted in 16-bit words, then a 16-bit type; the
        // start position is kept to measure how much ReadFields consumed.
        long position = this.reader.BaseStream.Position;
        uint num = this.reader.ReadUInt32();
        MetaRecordType type = (MetaRecordType)this.reader.ReadUInt16();
        BinaryRecord6 record = EmfRecordFactory.CreateByKey(type) as BinaryRecord6;
        if (record == null)
        {
            // Unknown types still become records that carry their type, so reading can continue
            // past them.
            record = new UnknownRecord();
            record.Type(type);
        }

        record.RecordSize(num);
        record.ReadFields(this.reader);
        // The bytes read so far include the size and type. The unread rest of the declared size is
        // skipped, clamped to the end of the stream. A size of 8 words is 16 bytes, so if 10 were
        // consumed, 6 are skipped; a record that read more than its declared size gives a negative
        // value and nothing is skipped.
        long num1 = this.reader.BaseStream.Position - position;
        long num2 = 2L * num - num1;
        long remaining = this.reader.BaseStream.Length - this.reader.BaseStream.Position;
        if (num2 > remaining)
        {
            num2 = remaining;
        }

        if (num2 > (long)0)
        {
            BinaryReaderExtensions.Skip(this.reader, (int)num2);
        }

        return record;
    }
    /// <exclude/>
    public void Dispose()
    {
        // BinaryReader.Close also closes the underlying stream; a second Dispose does nothing.
        if (this.reader != null)
        {
            this.reader.Close();
            this.reader = null;
        }
    }
}

/// <exclude/>
internal static class ExceptionFactory
{
    /// <summary>
    /// Each builder returns the exception without throwing it. args[0] is the parameter name and
    /// args[1] the actual value, and the whole array goes to string.Format so the template can
    /// refer to any element.
    /// </summary>
    public static ArgumentOutOfRangeException OutOfRangeIndexed(object[] args)
    {
        return new ArgumentOutOfRangeException((string) args[0], args[1],
                                               string.Format(EmbeddedStrings.GetString(-1351751729), args));
    }

    public static ArgumentOutOfRangeException OutOfRangeCount(object[] args)
    {
        return new ArgumentOutOfRangeException((string) args[0], args[1],
                                               string.Format(EmbeddedStrings.GetString(-1351752169), args));
    }

    public static ArgumentOutOfRangeException OutOfRangeLength(object[] args)
    {
        return new ArgumentOutOfRangeException((string) args[0], args[1],
                                               string.Format(EmbeddedStrings.GetString(-1351752143), args));
    }

    public static ArgumentOutOfRangeException OutOfRangeVariadic(object[] args)
    {
        // Three arguments use one template; longer arrays get a list message built by hand.
        if (args.Length == 3)
        {
            return new ArgumentOutOfRangeException((string) args[0], args[1],
                                                   string.Format(EmbeddedStrings.GetString(-1351752065), args));
        }

        // Elements from index 2 up to the second-to-last are joined with a separator, then the
        // last one is appended between two fixed pieces. With five arguments the list holds
        // args[2] and args[3], and args[4] comes last.
        StringBuilder stringBuilder1 = new StringBuilder(EmbeddedStrings.GetString(-1351752093));
        for (int index = 2; index < args.Length - 1; ++index)
        {
            if (index > 2)
            {
                stringBuilder1.Append(EmbeddedStrings.GetString(-1352013694));
            }

            stringBuilder1.Append(args[index]);
        }

        stringBuilder1.Append(EmbeddedStrings.GetString(-1352013632))
                      .Append(args[args.Length - 1])
                      .Append(EmbeddedStrings.GetString(-1352013666));
        return new ArgumentOutOfRangeException((string) args[0], args[1], stringBuilder1.ToString());
    }

    public static ArgumentOutOfRangeException OutOfRangeOffset(object[] args)
    {
        return new ArgumentOutOfRangeException((string) args[0], args[1],
                                               string.Format(EmbeddedStrings.GetString(-1351752053), args));
    }

    public static ArgumentOutOfRangeException OutOfRangeCapacity(object[] args)
    {
        return new ArgumentOutOfRangeException((string) args[0], args[1],
                                               string.Format(EmbeddedStrings.GetString(-1351752032), args));
    }

    public static ArgumentOutOfRangeException OutOfRangeValue(object[] args)
    {
        // The parameter name is a fixed string here, and args[0] is the actual value.
        return new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751955), args[0],
                                               EmbeddedStrings.GetString(-1351751967));
    }

    public static ArgumentOutOfRangeException OutOfRangeLimit(object[] args)
    {
        return new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751955), args[0],
                                               EmbeddedStrings.GetString(-1351753422));
    }

    public static NotSupportedException NotSupportedDefault()
    {
        return new NotSupportedException(EmbeddedStrings.GetString(-1351753369));
    }

    public static InvalidOperationException InvalidStateFormatted(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351753266), args));
    }

    public static InvalidOperationException InvalidStateDefault()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351753226));
    }

    public static ArgumentException ArgumentDefault()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753677));
    }

    public static ArgumentException ArgumentEmpty()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753614));
    }

    public static ArgumentException ArgumentNull()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753585));
    }

    public static ArgumentException ArgumentInvalid()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753558));
    }

    /// <summary>
    /// The message is fixed, and args[0] is used only as the parameter name.
    /// </summary>
    public static ArgumentException ArgumentWithName(object[] args)
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753519),
                                     (string) args[0]);
    }

    public static ArgumentException ArgumentUnsupported()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351752931));
    }

    public static ArgumentException ArgumentFormattedWithName(object[] args)
    {
        // Formats the message from all the arguments and also uses args[0] as the parameter name.
        return new ArgumentException(string.Format(EmbeddedStrings.GetString(-1351752872), args),
                                     (string) args[0]);
    }

    public static InvalidOperationException InvalidOperationFormatted(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351752806), args));
    }

    public static InvalidOperationException InvalidOperationFormattedAlt(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351752786), args));
    }

    public static InvalidOperationException InvalidOperationEnumerating()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351752759));
    }

    public static ArgumentException ArgumentMismatch()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753210));
    }

    public static ArgumentException ArgumentOutOfOrder()
    {
        return new ArgumentException(EmbeddedStrings.GetString(-1351753175));
    }

    public static NotSupportedException NotSupportedFormatted(object[] args)
    {
        return new NotSupportedException(string.Format(EmbeddedStrings.GetString(-1351753146), args));
    }

    public static ArgumentException ArgumentFormatted(object[] args)
    {
        // Same message template as InvalidStateFormatted, raised as an ArgumentException.
        return new ArgumentException(string.Format(EmbeddedStrings.GetString(-1351753266), args));
    }

    public static ArgumentException ArgumentFormattedAlt(object[] args)
    {
        return new ArgumentException(string.Format(EmbeddedStrings.GetString(-1351753034), args));
    }

    public static InvalidOperationException InvalidOperationCollection(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351753010), args));
    }

    public static InvalidOperationException InvalidOperationVersion(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351752977), args));
    }

    public static InvalidOperationException InvalidOperationJoined(object[] args)
    {
        // Two arguments use one template; otherwise args[0] opens the message and args[1] through
        // the second-to-last are listed before the last one, as in OutOfRangeVariadic.
        if (args.Length == 2)
        {
            return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351750400), args));
        }

        StringBuilder stringBuilder4 = new StringBuilder(args[0] + EmbeddedStrings.GetString(-1351750357));
        for (int index = 1; index < args.Length - 1; ++index)
        {
            if (index > 1)
            {
                stringBuilder4.Append(EmbeddedStrings.GetString(-1352013694));
            }

            stringBuilder4.Append(args[index]);
        }

        stringBuilder4.Append(EmbeddedStrings.GetString(-1352013632))
                      .Append(args[args.Length - 1])
                      .Append(EmbeddedStrings.GetString(-1352013666));
        return new InvalidOperationException(stringBuilder4.ToString());
    }

    public static InvalidOperationException InvalidOperationFormattedThird(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351750309), args));
    }

    public static InvalidOperationException InvalidOperationFormattedFourth(object[] args)
    {
        return new InvalidOperationException(string.Format(EmbeddedStrings.GetString(-1351750281), args));
    }

    public static InvalidOperationException InvalidOperationEmpty()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351750265));
    }

    public static InvalidOperationException InvalidOperationNotStarted()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351750233));
    }

    public static InvalidOperationException InvalidOperationEnded()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351750619));
    }

    public static InvalidOperationException InvalidOperationReset()
    {
        return new InvalidOperationException(EmbeddedStrings.GetString(-1351750548));
    }
}
