/// <summary>
/// Holds one document's open state in public fields: its parts, per-node resource caches, status
/// flags and rendering switches. Duplicate makes a shallow copy. The copy shares every list and
/// dictionary with the original, so adding to a cache through either is seen by both, and only
/// reassigning a field keeps them apart.
/// </summary>
internal sealed class DocumentState
{
    public FlagSet root;
    public DocumentModel resources;
    public RootGroup pages;
    public BlockLayout navigation;
    public TableCell outlines;
    public SnapLayoutMap annotations;
    public DocumentFieldUpdater fonts;
    public List<CellValueInfo> images;
    public List<RenderContext2> forms;
    public Dictionary<OrderedItemList, AngleValue[]> glyphMaps;
    public Dictionary<FlagValueSet, Border2[]> patterns;
    public Dictionary<BoundNode, PageRequest> shadings;
    public Dictionary<BoundNode, TextStyle> brushes;
    public Dictionary<BoundNode, OptionalSettings> textStyles;
    public Dictionary<BoundNode, NullableSettingsSet> layers;
    public Dictionary<BoundNode, StyleOptions> markers;
    public Dictionary<BoundNode, RenderOptions4> gradients;
    public bool isTagged;
    public bool isEncrypted;
    public bool isLinearized;
    public bool isCompressed;
    public bool isReadOnly;
    public IndexedValue compression;
    public EncodingKind encoding;
    public TextShaper filter;
    /// <summary>
    /// These four rendering switches start enabled, and all other fields start at their defaults.
    /// </summary>
    public bool useKerning = true;
    public bool useHinting = true;
    public bool useSmoothing = true;
    public bool useAntialias = true;

    /// <summary>
    /// Returns a shallow copy of this instance.
    /// </summary>
    public DocumentState Duplicate()
    {
        return (DocumentState)MemberwiseClone();
    }
}
