using System;

/// <summary>
/// Tiling pattern with a rectangular cell.
/// </summary>
internal sealed class RectangleShape : ColorPattern
{
    private ContentWriter cachedGeometry;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dictionary">Pattern dictionary.</param>
    private RectangleShape(ChainedDictionary dictionary) :
        base(dictionary)
    {}

    /// <summary>
    /// Create pattern for document.
    /// </summary>
    /// <param name="context">Document context.</param>
    /// <param name="size">Size of the pattern cell.</param>
    public RectangleShape(CopyContext context, PdfSize size) :
        this(((StreamObject)ObjectRegistry.Register(StreamObject.Create()).GetKind()).GetDictionary())
    {
        // Some checks.
        if (context == null)
        {
            throw new ArgumentNullException(ResourceStrings.Get(1309147780));
        }
        // Only zero is rejected; negative sizes pass and end up as a negative bounding box and
        // negative steps.
        if (size.GetWidth() == 0d || size.GetHeight() == 0d)
        {
            throw new ArgumentException(ResourceStrings.Get(1309430014));
        }

        // Make necessary initializations.
        ChainedDictionary created = PdfConverter.Dictionary(this);
        ((PdfStreamable)created.AsRecord()).GetContainer().SetContext(context);
        created.AsRecord().GetSettings().SetCompression(CompressionMode.Flate);
        // Pattern type 1 marks a tiling pattern, and tiling type 1 keeps a constant spacing
        // between cells.
        created[PdfNames.PatternType] = PdfInteger.Create(1);
        created[PdfNames.TilingType] = PdfInteger.Create(1);
        // An empty resource dictionary is set up so that the cell content has somewhere to put its
        // fonts and images.
        created[PdfNames.Resources] = ChainedDictionary.CreateDefault();
        SetVisible(true);
        // By default the cell box runs from the origin to the size, and the steps match it, so 20
        // by 10 gives a box of 0 0 20 10 with steps 20 and 10 and no gaps between cells.
        SetBounds(0d, 0d, size.GetWidth(), size.GetHeight());
        SetWidth(size.GetWidth());
        SetHeight(size.GetHeight());
    }

    /// <inheritdoc />
    public override PatternKind GetPatternKind()
    {
        return PatternKind.Tiling;
    }

    /// <summary>
    /// Content of the pattern cell.
    /// </summary>
    /// <returns>Method result.</returns>
    public ContentWriter GetGeometry()
    {
        var dictionary = PdfDictionaryHelper.Element(PdfConverter.Dictionary(this), PdfNames.Resources, true, new[] { PdfTypeKind.Dictionary }) as ChainedDictionary;
        var resources = dictionary != null ? ResourceSet.Wrap(dictionary) : ResourceSet.Empty;
        // The cached writer is rebuilt only when the resources object it holds is no longer the
        // current one.
        if (cachedGeometry == null || !ReferenceEquals(cachedGeometry.GetResources(), resources))
        {
            cachedGeometry = ContentWriter.Create(this, resources);
        }
        return cachedGeometry;
    }

    /// <summary>
    /// Whether the pattern paints its own colors.
    /// </summary>
    /// <returns>Method result.</returns>
    public bool IsVisible()
    {
        // Paint type 1 means the pattern brings its own colors; 2 means the color comes from where
        // the pattern is used.
        return ((PdfInteger)PdfDictionaryHelper.Element(PdfConverter.Dictionary(this), PdfNames.PaintType, new[] { PdfTypeKind.Number })).GetValue() == 1;
    }

    /// <summary>
    /// Set whether the pattern paints its own colors.
    /// </summary>
    /// <param name="visible">Value to set.</param>
    public void SetVisible(bool visible)
    {
        PdfConverter.Dictionary(this)[PdfNames.PaintType] = visible ? PdfInteger.Create(1) : PdfInteger.Create(2);
    }

    /// <summary>
    /// Bounding box of the pattern cell.
    /// </summary>
    /// <returns>Method result.</returns>
    public PointArray GetPoints()
    {
        return PointArray.Wrap((ElementList)PdfDictionaryHelper.Element(PdfConverter.Dictionary(this), PdfNames.BBox, new[] { PdfTypeKind.Array }));
    }

    /// <summary>
    /// Set bounding box of the pattern cell.
    /// </summary>
    /// <param name="points">Bounding box.</param>
    public void SetPoints(PointArray points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(ResourceStrings.Get(1309147807));
        }
        // The box is copied into this pattern's document context and stored directly, not as an
        // indirect object.
        PdfConverter.Dictionary(this)[PdfNames.BBox] = ContentResourceLoader.Copy((PdfStreamable)((IPdfElement)points).Parent(), ((PdfStreamable)((IPdfElement)this).Parent()).GetContext()).GetIndirect(false);
    }

    /// <summary>
    /// Set bounding box of the pattern cell.
    /// </summary>
    /// <param name="left">Left coordinate.</param>
    /// <param name="bottom">Bottom coordinate.</param>
    /// <param name="right">Right coordinate.</param>
    /// <param name="top">Top coordinate.</param>
    public void SetBounds(double left, double bottom, double right, double top)
    {
        PdfConverter.Dictionary(this)[PdfNames.BBox] = ElementList.FromArray(new[]
        {
            PdfNumber.Create(left),
            PdfNumber.Create(bottom),
            PdfNumber.Create(right),
            PdfNumber.Create(top)
        });
    }

    /// <summary>
    /// Horizontal step between cells.
    /// </summary>
    /// <returns>Method result.</returns>
    public double GetWidth()
    {
        return ((PdfNumber)PdfDictionaryHelper.Element(PdfConverter.Dictionary(this), PdfNames.XStep, new[] { PdfTypeKind.Number })).GetValue();
    }

    /// <summary>
    /// Set horizontal step between cells.
    /// </summary>
    /// <param name="width">Value to set.</param>
    public void SetWidth(double width)
    {
        // A zero step would put every cell in the same place, so zero is refused; a negative step
        // is allowed.
        if (width == 0d)
        {
            throw new ArgumentException(ResourceStrings.Get(1309429100));
        }
        PdfConverter.Dictionary(this)[PdfNames.XStep] = PdfNumber.Create(width);
    }

    /// <summary>
    /// Vertical step between cells.
    /// </summary>
    /// <returns>Method result.</returns>
    public double GetHeight()
    {
        return ((PdfNumber)PdfDictionaryHelper.Element(PdfConverter.Dictionary(this), PdfNames.YStep, new[] { PdfTypeKind.Number })).GetValue();
    }

    /// <summary>
    /// Set vertical step between cells.
    /// </summary>
    /// <param name="height">Value to set.</param>
    public void SetHeight(double height)
    {
        if (height == 0d)
        {
            throw new ArgumentException(ResourceStrings.Get(1309429100));
        }
        PdfConverter.Dictionary(this)[PdfNames.YStep] = PdfNumber.Create(height);
    }

    /// <summary>
    /// Wrap existing pattern.
    /// </summary>
    /// <param name="dictionary">Dictionary to wrap.</param>
    /// <returns>Method result.</returns>
    internal static RectangleShape Wrap(ChainedDictionary dictionary)
    {
        // The same dictionary always maps back to one shared wrapper instance.
        return PdfConverter.GetOrCreate<RectangleShape>(dictionary, () => new RectangleShape(dictionary));
    }
}
