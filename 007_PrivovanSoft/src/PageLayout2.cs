internal sealed partial class PageLayout2 : ValueNode2
{
    /// <summary>
    /// Wraps an existing dictionary node without writing to it; FromNode reaches this constructor
    /// through the lambda it passes to ElementExtensions2.GetOrCreate.
    /// </summary>
    private PageLayout2(HashDictionary node)
          : base(node)
    {
    }

    /// <summary>
    /// Starts from a new empty stream object and takes its dictionary as the backing node, then
    /// fills in the entries below. Only an exact zero width or height is rejected, so negative
    /// sizes pass. For size 612 x 792, SetMediaBox stores [0, 0, 612, 792], SetZoom gets 612 and
    /// SetWidth gets 792.
    /// </summary>
    public PageLayout2(Document4 document, Size2D2 size)
          : this(((PdfStreamObject)(object)LazyNode.Create(PdfStreamObject.CreateEmpty()).CanMerge()).GetDictionary())
    {
        if (document == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351749393));
        }

        if (size.Width() == 0.0 || size.Height() == 0.0)
        {
            throw new global::System.ArgumentException(EmbeddedStrings.GetString(-1352031156));
        }

        HashDictionary dictionary = ElementExtensions2.AsYhElement((DeferredBase)this);
        ((ClonableNode)dictionary.GetEmpty()).GetEmpty().ApplyValue(document);
        dictionary.GetEmpty().GetFilters().Z((FilterType)5);
        dictionary[Symbol.Iy] = IntegerValue.Create(1);
        dictionary[Symbol.hw] = IntegerValue.Create(1);
        // An empty dictionary under VR makes GetRoot build its registry from this node through
        // Registry.Create instead of using the shared Registry.Instance.
        dictionary[Symbol.VR] = HashDictionary.CreateDefault();
        // Stores 1 under Uy, which IsLandscape reads back as true.
        this.SetLandscape(true);
        this.SetMediaBox(0.0, 0.0, size.Width(), size.Height());
        // SetZoom and SetWidth reject zero, but the size check above already guarantees nonzero
        // values here, so these calls cannot throw for that reason.
        this.SetZoom(size.Width());
        this.SetWidth(size.Height());
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override kf Kind()
    {
        return (kf)0;
    }

    /// <summary>
    /// Reads VR as a dictionary. When VR is absent or of another kind, the shared Registry.Instance
    /// is used. The Document3 is cached and rebuilt only when the cached layout's Options() is not
    /// the same instance as the registry just obtained.
    /// </summary>
    public Document3 GetRoot()
    {
        Registry registry;
        if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.VR, true, new ValueKind[]
        {
            ValueKind.Dictionary,
        }) is HashDictionary resources))
        {
            registry = Registry.Instance;
        }
        else
        {
            registry = Registry.Create(resources);
        }
        if (this.cachedLayout == null || !object.ReferenceEquals(this.cachedLayout.Options(), registry))
        {
            this.cachedLayout = Document3.FromRecord(this, registry);
        }
        return this.cachedLayout;
    }

    public bool IsLandscape()
    {
        // Only the value 1 counts as landscape, so the 2 that SetLandscape(false) writes, and any
        // other number, give false.
        IntegerValue value = (IntegerValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.Uy, new ValueKind[] { ValueKind.Number });
        return value.GetEmpty() == 1;
    }

    public void SetLandscape(bool landscape)
    {
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.Uy] = (landscape ? IntegerValue.Create(1) : IntegerValue.Create(2));
    }

    public BoundingBox GetBoundaries()
    {
        // Reads the same eh entry that SetMediaBox writes, so boundaries and the media box are one
        // stored array.
        return BoundingBox.FromHandle((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.eh, new ValueKind[] { ValueKind.Array }));
    }

    public void SetBoundaries(BoundingBox boundaries)
    {
        if (boundaries == null)
        {
            throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351749406));
        }

        // The boundaries' node gets a key assigned against this layout's node, after
        // ValidateWritable on that node. It is then marked not read-only and stored under eh,
        // replacing whatever SetMediaBox wrote.
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.eh] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)((DeferredBase)boundaries).GetOrCreateResult(), ((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable()).WithReadOnly(false);
    }

    /// <param name="left">The left coordinate.</param>
    /// <param name="bottom">The lower coordinate.</param>
    /// <param name="right">The right coordinate.</param>
    /// <param name="top">The upper coordinate.</param>
    public void SetMediaBox(double left, double bottom, double right, double top)
    {
        // The array keeps the order left, bottom, right, top, which GetBoundaries reads back
        // through BoundingBox.FromHandle.
        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.eh] = NodeList2.FromArray<NumericValue>(new NumericValue[] { NumericValue.FromDouble(left), NumericValue.FromDouble(bottom), NumericValue.FromDouble(right), NumericValue.FromDouble(top) });
    }

    public double GetZoom()
    {
        NumericValue value = (NumericValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.nd, new ValueKind[] { ValueKind.Number });
        return value.GetEmpty();
    }

    public void SetZoom(double value)
    {
        // Only an exact zero is refused; negative and fractional values are stored unchanged.
        if (value == 0.0)
        {
            throw new global::System.ArgumentException(EmbeddedStrings.GetString(-1352025634));
        }

        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.nd] = NumericValue.FromDouble(value);
    }

    public double GetWidth()
    {
        NumericValue value = (NumericValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement((DeferredBase)this), Symbol.rd, new ValueKind[] { ValueKind.Number });
        return value.GetEmpty();
    }

    public void SetWidth(double value)
    {
        // Same rule as SetZoom: zero throws and any other value is written as a number under rd.
        if (value == 0.0)
        {
            throw new global::System.ArgumentException(EmbeddedStrings.GetString(-1352025634));
        }

        ElementExtensions2.AsYhElement((DeferredBase)this)[Symbol.rd] = NumericValue.FromDouble(value);
    }

    internal static PageLayout2 FromNode(HashDictionary node)
    {
        return ElementExtensions2.GetOrCreate<PageLayout2>((TreeNodeBase)node, () => new PageLayout2(node));
    }
}
