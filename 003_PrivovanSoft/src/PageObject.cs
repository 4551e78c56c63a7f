internal sealed partial class PageObject : DictionaryObject
{
    /// <summary>
    /// Wraps an already built dictionary without any of the defaults that the public constructor
    /// sets.
    /// </summary>
    private PageObject(ChainedHashMap dictionary) : base(dictionary) { }

    /// <summary>
    /// Initializes a new instance of <see cref="PageObject" />.
    /// </summary>
    public PageObject(ChartContext document, PlotSize rectangle) : this(((ConfigSource)LeafValue.Create(ConfigSource.CreateDefault()).GetParent()).ToDictionary())
    {
        // The chained constructor has already built the default dictionary, so these argument
        // checks run after that work.
        if (document == null)
        {
            throw new System.ArgumentNullException(Messages.Get(-835461793));
        }

        // Only a zero width or height is rejected here, because either would give a degenerate box
        // and a zero scale.
        if (rectangle.GetWidth() == 0 || rectangle.GetHeight() == 0)
        {
            throw new System.ArgumentException(Messages.Get(-835698044));
        }

        ChainedHashMap metadata = PropertyAccess.GetDictionary(this);

        // Ties the new dictionary to the owning document and marks it as a form stream with form
        // type 1.
        metadata.ToKindObject().GetRoot().PropagateOwner(document);
        metadata.ToKindObject().GetHeader().SetSubtype(StreamSubtype.Form);
        metadata[PropertyKey.FormType] = AlignmentCode.FromInt(1);

        metadata[PropertyKey.ColorComponents] = AlignmentCode.FromInt(1);

        metadata[PropertyKey.Resources] = ChainedHashMap.CreateEmpty();

        // Defaults for a new object. For a 612 by 792 rectangle this gives portrait orientation, a
        // BBox of [0 0 612 792], ScaleX 612 and ScaleY 792.
        SetPortrait(true);
        SetMediaBoxRect(0d, 0d, rectangle.GetWidth(), rectangle.GetHeight());
        SetScaleX(rectangle.GetWidth());
        SetScaleY(rectangle.GetHeight());
    }

    public override ObjectType GetObjectType()
    {
        return ObjectType.GraphicsContentStream;
    }

    public Canvas GetResources()
    {
        // A missing or non-dictionary Resources entry yields ResourceSet.Empty. The cached canvas
        // is rebuilt only when its resources differ from the ones just resolved, so repeated calls
        // can return the same instance.
        var resourceMap = PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Resources, true, new ValueKind[] { ValueKind.Dictionary }) as ChainedHashMap;
        var resources = resourceMap is not null ? ResourceSet.FromDictionary(resourceMap) : ResourceSet.Empty;
        if (canvas is null || canvas.GetResources() != resources)
        {
            canvas = Canvas.Create(this, resources);
        }
        return canvas;
    }

    public bool IsPortrait()
    {
        // Orientation is stored as 1 for portrait and 2 otherwise. Any stored value other than 1
        // reads as not portrait.
        return ((AlignmentCode)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.Orientation, new ValueKind[] { ValueKind.Number })).IntValue() == 1;
    }

    public void SetPortrait(bool value)
    {
        PropertyAccess.GetDictionary(this)[PropertyKey.Orientation] = value ? AlignmentCode.FromInt(1) : AlignmentCode.FromInt(2);
    }

    public PdfRectangle GetMediaBox()
    {
        // The BBox entry must resolve to an array, which is cast to TokenArray and converted to a
        // rectangle.
        return PdfRectangle.FromArray((TokenArray)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.BBox, new ValueKind[] { ValueKind.Array }));
    }

    public void SetMediaBox(PdfRectangle value)
    {
        if (value is null)
        {
            throw new System.ArgumentNullException(Messages.Get(-835461816));
        }
        // The rectangle's storage is mapped into this object's container before it is stored under
        // BBox.
        PropertyAccess.GetDictionary(this)[PropertyKey.BBox] = ValueMapper.Map(value.GetStorage(), GetStorage().GetContainer()).GetContainerOrWrap(false);
    }

    public void SetMediaBoxRect(double l, double b, double r, double t)
    {
        // Stores the four numbers in left, bottom, right, top order, unchanged and unchecked.
        PropertyAccess.GetDictionary(this)[PropertyKey.BBox] = TokenArray.CreateFromArray(NumberValue.FromDouble(l), NumberValue.FromDouble(b), NumberValue.FromDouble(r), NumberValue.FromDouble(t));
    }

    public double GetScaleX()
    {
        return ((NumberValue)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.ScaleX, new ValueKind[] { ValueKind.Number })).ToDouble();
    }

    public void SetScaleX(double value)
    {
        // A zero scale is rejected. SetScaleY uses the same check and message.
        if (value == 0)
        {
            throw new System.ArgumentException(Messages.Get(-835690990));
        }
        PropertyAccess.GetDictionary(this)[PropertyKey.ScaleX] = NumberValue.FromDouble(value);
    }

    public double GetScaleY()
    {
        return ((NumberValue)PropertyLookup.Resolve(PropertyAccess.GetDictionary(this), PropertyKey.ScaleY, new ValueKind[] { ValueKind.Number })).ToDouble();
    }

    public void SetScaleY(double value)
    {
        if (value == 0)
        {
            throw new System.ArgumentException(Messages.Get(-835690990));
        }
        PropertyAccess.GetDictionary(this)[PropertyKey.ScaleY] = NumberValue.FromDouble(value);
    }
}
