/*
 * Wraps a dictionary-backed node with a media box, a scale stored under Symbol.VU and a rotation.
 * From these it derives the scaled size and the placement matrix. It caches a Document3 view for
 * each resolved resource Registry. ExportTo turns the element into a ShapeFeature in another
 * Document4 by merging its content streams and placing child appearances. Duplicate builds a fresh
 * dictionary in a target document from selected resolved entries and cloned children. Both methods
 * first commit the cached view when the owner is not suspended and lists this element among its
 * pages, so pending view edits reach the copied data.
 */
using System;
using System.IO;
using System.Linq;

internal sealed partial class RotatedElement : SceneNode {
    /// <summary>
    /// Built lazily by GetCachedView, rebuilt whenever the resolved Registry differs, and cleared
    /// by ResetCachedView.
    /// </summary>
    private Document3? cachedView;

    /// <summary>
    /// The three callbacks let DictionaryList find, create or remove the Symbol.yA array on demand
    /// instead of holding it eagerly.
    /// </summary>
    private RotatedElement(HashDictionary node) : base(node) {
        this.contentData = new ChildList2(this);
        this.resourceCache = new DictionaryList(new Func<NodeList2?>(this.FindEntryList), new Func<TreeNodeBase>(this.CreateEntryList), new Action(this.RemoveEntryList));
    }

    /// <summary>
    /// Despite its name, this returns the child list that ExportTo and Duplicate iterate.
    /// </summary>
    public ChildList2 GetParent() {
        return this.contentData;
    }

    public DictionaryList GetResourceCache() {
        return this.resourceCache;
    }

    public Size2D2 GetScaledSize() {
        BoundingBox box = base.GetMediaBox();
        double scale = this.GetScale();
        // C# % keeps the sign, so -90 % 360 is -90, which the next step turns into 270; 450
        // becomes 90.
        int rotation = this.GetRotation() % 360;
        if (rotation < 0) {
            rotation += 360;
        }
        switch (rotation) {
        case 0:
        case 180: {
            return new Size2D2(box.Width() * scale, box.Height() * scale);
        }
        // Covers 90, 270 and any other remaining value by swapping the axes. Example: a 600 by 800
        // box at scale 2 and rotation 90 gives 1600 by 1200.
        default:
            return new Size2D2(box.Height() * scale, box.Width() * scale);
        }
    }

    public Matrix2D GetTransformMatrix() {
        BoundingBox box = base.GetMediaBox();
        double scale = this.GetScale();
        int rotation = this.GetRotation() % 360;
        if (rotation < 0) {
            rotation += 360;
        }
        // Each case moves the box so that its corner lands at the origin after scaling and
        // rotation. Example: in the default case, scale 2 with a box minimum of (10, 20) gives
        // translation terms -20 and -40.
        switch (rotation) {
        case 90: {
            return new Matrix2D(0d, -scale, scale, 0d, -box.MinY() * scale, box.MaxX() * scale);
        }
        case 180: {
            return new Matrix2D(-scale, 0d, 0d, -scale, box.MaxX() * scale, box.MaxY() * scale);
        }
        case 270: {
            return new Matrix2D(0d, scale, -scale, 0d, box.MaxY() * scale, -box.MinX() * scale);
        }
        default:
            return new Matrix2D(scale, 0d, 0d, scale, -box.MinX() * scale, -box.MinY() * scale);
        }
    }

    public double GetScale() {
        // A missing Symbol.VU entry reads as 1.
        return DictionaryChain.GetValueOrDefault<NumericValue>(ElementExtensions2.AsYhElement(this), Symbol.VU, NumericValue.FromDouble(1d)).GetEmpty();
    }

    public void SetScale(double scale) {
        // Zero and negative values throw. Values already stored in the dictionary are not checked
        // by GetScale.
        if (scale <= 0d) {
            throw ExceptionFactory.OutOfRangeOffset(new object[] { EmbeddedStrings.GetString(-1352025634), scale, 0 });
        }
        ElementExtensions2.AsYhElement(this)[Symbol.VU] = NumericValue.FromDouble(scale);
    }

    public Document3 GetCachedView() {
        Registry registry = this.ResolveFrame();
        // The view is rebuilt when none exists or when the registry it was built with is not the
        // one resolved now, so resource changes up the chain get a fresh view.
        if (this.cachedView == null || this.cachedView.Options() != registry) {
            this.cachedView = Document3.FromPart(this, registry);
        }

        return this.cachedView;
    }

    internal void ResetCachedView() {
        this.cachedView = null;
    }

    internal Registry ResolveFrame() {
        // The first dictionary found under Symbol.VR along the WalkParents chain wins. When none
        // is found, the shared Registry.Instance is used.
        HashDictionary? resources = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(this), true)
            .Select(static (HashDictionary node) => DictionaryChain.GetResolvedValue(node, Symbol.VR, true, [ValueKind.Dictionary]))
            .OfType<HashDictionary>()
            .FirstOrDefault();
        if (resources == null) {
            return Registry.Instance;
        }

        return Registry.Create(resources);
    }

    public ShapeFeature ExportTo(Document4 target) {
        Document4 owner = ((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable();
        // When the owner's writer currently points at this element, u is called on it before
        // anything is read.
        if ((object?)owner.GetWriter()?.Z().mes() == this) {
            owner.GetWriter().u();
        }

        if (!owner.IsSuspended() && owner.GetPages().Contains(this)) {
            this.GetCachedView().Commit(false);
        }

        BoundingBox mediaBox = base.GetMediaBox();

        // The size uses the unscaled media box, while the bounds matrix carries both the scale and
        // the rotation.
        ShapeFeature result = new ShapeFeature(target, new Size2D2(mediaBox.Width(), mediaBox.Height()));
        result.SetBounds(this.GetTransformMatrix());
        HashDictionary resources = ElementExtensions2.AsYhElement(this.ResolveFrame());
        ElementExtensions2.AsYhElement(result)[Symbol.VR] = NodeKeyExtensions.AssignKeyToNode(resources, target);

        VisitableNode? contents = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.z9, true, [ValueKind.Stream, ValueKind.Array]);
        // For an array, each part whose CanMerge result is a stream is read from its start and
        // appended in order. The merged bytes are then written once under a FlateDecode-only
        // filter list. When contents are neither an array nor a stream, the result keeps its empty
        // stream.
        if (contents is NodeList2 parts) {
            MemoryStream memoryStream = new MemoryStream();
            foreach (PdfStreamObject item in parts.Select(static (VisitableNode part) => part.CanMerge())
                .OfType<PdfStreamObject>()) {
                using Stream stream = item.OpenStream(StreamMode.Read, StreamAccess.Default);
                // Rewinding makes a stream that was already read copy in full.
                stream.Seek(0L, SeekOrigin.Begin);
                stream.CopyTo(memoryStream);
            }

            PdfStreamObject output = ElementExtensions2.AsYhElement(result).GetEmpty();
            output.GetFilters().Clear();
            output.GetFilters().Z(FilterType.FlateDecode);
            using Stream outputStream = output.OpenStream(StreamMode.Write, StreamAccess.Default);
            // The buffer is rewound after being filled, otherwise CopyTo would copy nothing.
            memoryStream.Seek(0L, SeekOrigin.Begin);
            memoryStream.CopyTo(outputStream);
        } else if (contents is PdfStreamObject single) {
            PdfStreamObject output = ElementExtensions2.AsYhElement(result).GetEmpty();
            output.GetFilters().Clear();
            output.GetFilters().Z(FilterType.FlateDecode);
            using Stream inputStream = single.OpenStream(StreamMode.Read, StreamAccess.Default);
            using Stream outputStream = output.OpenStream(StreamMode.Write, StreamAccess.Default);
            inputStream.CopyTo(outputStream);
        }

        // Each child that has an appearance is drawn through its own layout, translated to the
        // child's bounds. Children without one are skipped, and the view is committed once after
        // the loop.
        if (this.GetParent().Count > 0) {
            Document3 view = result.GetStyle();
            view.MarkDirty();
            foreach (ClonedObject child in this.GetParent()) {
                ShapeFeature? appearance = child.Z().jul();
                if (appearance == null) {
                    continue;
                }

                ChartLayout layout = ((ChartLayout)view).Key().kvw((LayoutNode3?)null);
                BoundingBox bounds = child.meq();
                // Example: a child whose bounds start at (50, 100) is placed by an unscaled
                // translation of 50, 100.
                layout.Z(new Matrix2D(1d, 0d, 0d, 1d, bounds.MinX(), bounds.MinY()));
                layout.Key().Z(appearance, (LayoutNode3?)null);
            }

            view.Commit(false);
        }

        return result;
    }

    internal static RotatedElement CreateFromNode(HashDictionary node) {
        // The lambda builds a new element only when GetOrCreate calls for one for this node.
        return ElementExtensions2.GetOrCreate<RotatedElement>(node, () => new RotatedElement(node));
    }

    internal override SceneNode Duplicate(Document4 target, bool inheritResources = true) {
        HashDictionary source = ElementExtensions2.AsYhElement(this);
        Document4 owner = ((ClonableNode)source).ValidateWritable();
        if (!owner.IsSuspended() && owner.GetPages().Contains(this)) {
            this.GetCachedView().Commit(false);
        }

        HashDictionary copy = HashDictionary.CreateDefault();
        copy.GetFrameOrDefault();
        ((ClonableNode)copy).GetEmpty().ApplyValue(target);
        // The copy gets the same type entry that CreateDefault writes.
        copy[Symbol.IU] = Symbol.zL;
        RotatedElement element = RotatedElement.CreateFromNode(copy);
        // The element's own resources are preferred. Only when it has none, and inheritResources
        // is true, is the first one from its parent chain copied.
        if (DictionaryChain.GetResolvedValue(source, Symbol.VR, true, [ValueKind.Dictionary]) is HashDictionary resources) {
            copy[Symbol.VR] = NodeKeyExtensions.AssignKeyToNode(resources, target).WithReadOnly(false);
        } else if (inheritResources) {
            HashDictionary? inherited = DictionaryChain.WalkParents(source, false)
                .Select(static (HashDictionary node) => (HashDictionary?)DictionaryChain.GetResolvedValue(node, Symbol.VR, true, [ValueKind.Dictionary]))
                .OfType<HashDictionary>()
                .FirstOrDefault();
            if (inherited != null) {
                copy[Symbol.VR] = NodeKeyExtensions.AssignKeyToNode(inherited, target).WithReadOnly(false);
            }
        }

        // Each optional entry is copied only when it resolves to the listed kind; a missing or
        // mistyped entry is left out of the copy. Objects get keys in the target and are made
        // writable there.
        if (DictionaryChain.GetResolvedValue(source, Symbol.e2, true, [ValueKind.Array]) is NodeList2 mediaBox) {
            copy[Symbol.e2] = NodeKeyExtensions.AssignKeyToNode(mediaBox, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.bg, true, [ValueKind.Array]) is NodeList2 bgArray) {
            copy[Symbol.bg] = NodeKeyExtensions.AssignKeyToNode(bgArray, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Ah, true, [ValueKind.Array]) is NodeList2 ahArray) {
            copy[Symbol.Ah] = NodeKeyExtensions.AssignKeyToNode(ahArray, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Ww, true, [ValueKind.Array]) is NodeList2 wwArray) {
            copy[Symbol.Ww] = NodeKeyExtensions.AssignKeyToNode(wwArray, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.sA, true, [ValueKind.Array]) is NodeList2 saArray) {
            copy[Symbol.sA] = NodeKeyExtensions.AssignKeyToNode(saArray, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.jh, true, [ValueKind.Dictionary]) is HashDictionary jhDictionary) {
            copy[Symbol.jh] = NodeKeyExtensions.AssignKeyToNode(jhDictionary, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.z9, true, [ValueKind.Stream, ValueKind.Array]) is ClonableNode contents) {
            copy[Symbol.z9] = NodeKeyExtensions.AssignKeyToNode(contents, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.kS, true, [ValueKind.Number]) is IntegerValue ksNumber) {
            // Numbers and names are assigned as they are, without keying into the target.
            copy[Symbol.kS] = ksNumber;
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Qw, true, [ValueKind.Stream]) is PdfStreamObject qwStream) {
            copy[Symbol.Qw] = NodeKeyExtensions.AssignKeyToNode(qwStream, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.NB, true, [ValueKind.Number]) is NumericValue nbNumber) {
            copy[Symbol.NB] = nbNumber;
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Bw, true, [ValueKind.Dictionary]) is HashDictionary bwDictionary) {
            copy[Symbol.Bw] = NodeKeyExtensions.AssignKeyToNode(bwDictionary, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.k2, true, [ValueKind.Stream]) is PdfStreamObject k2Stream) {
            copy[Symbol.k2] = NodeKeyExtensions.AssignKeyToNode(k2Stream, target).WithReadOnly(false);
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.pR, true, [ValueKind.Number]) is NumericValue prNumber) {
            copy[Symbol.pR] = prNumber;
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Ew, true, [ValueKind.Name]) is Symbol ewName) {
            copy[Symbol.Ew] = ewName;
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.VU, true, [ValueKind.Number]) is NumericValue scale) {
            copy[Symbol.VU] = scale;
        }

        if (DictionaryChain.GetResolvedValue(source, Symbol.Dd, true, [ValueKind.Dictionary]) is HashDictionary ddDictionary) {
            copy[Symbol.Dd] = NodeKeyExtensions.AssignKeyToNode(ddDictionary, target).WithReadOnly(false);
        }

        bool hasFields = false;
        bool hasSignatures = false;
        foreach (ClonedObject child in this.GetParent()) {
            ClonedObject? clone = child.CreateCopy(target);
            if (clone == null) {
                continue;
            }

            if (child is KeyNode field) {
                // A cloned field is left out when ResolvePath of the source field's full name
                // returns anything other than 0.
                if (((KeyNode)clone).ResolvePath(field.GetFullName()) != 0) {
                    continue;
                }

                hasFields = true;
                hasSignatures |= field is SignatureField;
            }

            element.GetParent().Add(clone);
        }

        // Form data is touched only when at least one field was copied.
        if (hasFields) {
            if (((DeferredBase)target.GetAnnotations()).GetOrCreateResult() is HashDictionary targetForm) {
                // The source's Pd entry is carried over only when the target form lacks one, so an
                // existing target entry is kept.
                if (((DeferredBase)owner.GetAnnotations()).GetOrCreateResult() is HashDictionary sourceForm &&
                    !targetForm.ContainsKey(Symbol.Pd) &&
                    DictionaryChain.GetResolvedValue(sourceForm, Symbol.Pd, true, [ValueKind.Array, ValueKind.Stream]) is ClonableNode value) {
                    targetForm[Symbol.Pd] = NodeKeyExtensions.AssignKeyToNode(value, target).WithReadOnly(false);
                }
            }

            if (hasSignatures) {
                // Z(1) is applied to the target annotations only if a SignatureField was among the
                // copied fields.
                target.GetAnnotations().Z(1);
            }
        }

        return element;
    }

    internal static RotatedElement CreateDefault() {
        // A new element starts with an empty resource dictionary and a media box of
        // Document4.A4Size.
        HashDictionary node = HashDictionary.CreateDefault();
        node.GetFrameOrDefault();
        node[Symbol.IU] = Symbol.zL;
        node[Symbol.VR] = HashDictionary.CreateDefault();
        node[Symbol.e2] = ElementExtensions2.AsQhElement(BoundingBox.FromSize(Document4.A4Size));
        return new RotatedElement(node);
    }

    private NodeList2? FindEntryList() {
        // Returns null when Symbol.yA is missing or is not an array.
        return (NodeList2?)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.yA, true, [ValueKind.Array]);
    }

    private TreeNodeBase CreateEntryList() {
        NodeList2 list = NodeList2.GetEmpty();
        // Any existing Symbol.yA entry is replaced by the new empty list.
        ElementExtensions2.AsYhElement(this)[Symbol.yA] = list;
        return list;
    }

    private void RemoveEntryList() {
        ElementExtensions2.AsYhElement(this).Remove(Symbol.yA);
    }
}
