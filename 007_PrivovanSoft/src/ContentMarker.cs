/// <summary>
/// Represents a marked-content node whose End markers keep no state of their own. Reads and writes
/// of data and properties go to the matching Begin marker, which a depth-counting walk over
/// neighbouring nodes finds. Properties may hold a dictionary or an array. The lazy value wraps
/// three callbacks that read, create and reset the array form, and EnsureProperties swaps in a
/// dictionary when one is needed. Mutating calls invoke GGFgZ before they change the owner's
/// fields.
/// </summary>
internal sealed class ContentMarker : ContentNode
{
    private readonly MarkerType markType;
    private MarkerData markData;
    private MarkerProperties properties;
    private readonly LazyValue lazyDictionary;

    internal ContentMarker(CopyContext context, MarkerType type, MarkerData data, MarkerProperties markerProperties = null) : base(context)
    {
        markData = data;
        this.properties = markerProperties;
        markType = type;
        this.lazyDictionary = new LazyValue(() => this.GetPropertiesArray(), () => this.CreatePropertiesArray(), () => this.ResetPropertiesArray());
    }

    public override NodeKind Kind => NodeKind.Marker;

    public MarkerType GetMarkType() => markType;

    private ContentMarker FindBeginMarker()
    {
        if (this.GetMarkType() == MarkerType.End)
        {
            // Depth starts at -1 for this End marker. Each further End lowers it and each Begin
            // raises it, so the first Begin that brings it to 0 is the match. For example,
            // visiting End (-2), then Begin (-1), then Begin (0) returns the second Begin.
            int depth = -1;
            for (ContentNode node = ioq(); node != null; node = node.ioq())
            {
                ContentMarker marker = node as ContentMarker;
                if (marker != null)
                {
                    if (marker.GetMarkType() == MarkerType.End)
                        depth--;
                    else if (marker.GetMarkType() == MarkerType.Begin)
                        depth++;
                    if (depth == 0)
                        return marker;
                }
            }
            return null;
        }
        // Begin markers and other non-End markers are their own owner.
        return this;
    }

    public MarkerData GetData()
    {
        ContentMarker owner = FindBeginMarker();
        // An End marker with no matching Begin reads as the default data.
        if (owner == null)
            return default(MarkerData);
        else
            return owner.markData;
    }

    public void SetData(MarkerData data)
    {
        ContentMarker owner = FindBeginMarker();
        if (owner != null)
        {
            this.GGFgZ();
            owner.markData = data;
        }
    }

    public MarkerProperties GetProperties() => FindBeginMarker()?.properties;

    public void SetProperties(MarkerProperties value)
    {
        ContentMarker owner = FindBeginMarker();
        ElementList array = value != null ? ((IPdfElement)value).xXFgZ() as ElementList : null;
        // A null value or an empty array resets the owner to a fresh default dictionary instead of
        // storing the empty value. Any other value that is not a dictionary leaves the properties
        // unchanged.
        if (value == null || (array != null && array.Count == 0))
        {
            this.GGFgZ();
            owner.properties = MarkerProperties.Z(ChainedDictionary.CreateDefault());
            return;
        }
        ChainedDictionary dictionary = ((IPdfElement)value).xXFgZ() as ChainedDictionary;
        if (dictionary == null)
            return;
        // The dictionary is passed through ContentResourceLoader, together with this node's base
        // context, before it is stored on the owner.
        dictionary = (ChainedDictionary)ContentResourceLoader.Z((PdfStreamable)dictionary, base.Z());
        owner.properties = MarkerProperties.Z(dictionary);
    }

    public MarkerProperties EnsureProperties()
    {
        MarkerProperties current = GetProperties();
        if (current == null)
            return null;
        // An array or any other value that is not a dictionary is replaced on the owner with a new
        // empty dictionary, so a caller gets a dictionary back whenever properties exist.
        if (!(((IPdfElement)current).xXFgZ() is ChainedDictionary))
        {
            this.GGFgZ();
            ChainedDictionary dictionary = ChainedDictionary.CreateDefault();
            MarkerProperties created = MarkerProperties.Z(dictionary);
            ((PdfStreamable)dictionary).Z(false);
            FindBeginMarker().properties = created;
            return created;
        }
        // A read-only dictionary is wrapped in a new MarkerProperties instance, which is then
        // stored on the owner.
        if (((IPdfElement)current).xXFgZ().IsReadOnly)
        {
            this.GGFgZ();
            MarkerProperties created = MarkerProperties.Z(((IPdfElement)current).xXFgZ());
            ((PdfStreamable)((IPdfElement)current).xXFgZ()).Z(false);
            FindBeginMarker().properties = created;
            return created;
        }
        return current;
    }

    public LazyValue GetLazyDictionary() => this.lazyDictionary;

    public override string ToString() => ResourceStrings.Z(1309148404) + this.GetMarkType() + ResourceStrings.Z(1309410791) + this.GetData();

    internal override ContentNode CloneFor(CopyContext context)
    {
        ContentMarker copy = new ContentMarker(context, this.GetMarkType(), markData, null);
        // End markers are copied without properties because they read them through their Begin
        // marker. The data field is copied directly, not through GetData.
        if (this.GetMarkType() != MarkerType.End && this.properties != null)
        {
            MarkerProperties copiedProperties = MarkerProperties.Z((IPdfContainer)ContentResourceLoader.Z((PdfStreamable)((IPdfElement)this.properties).xXFgZ(), context));
            copy.properties = copiedProperties;
        }
        return copy;
    }

    private ElementList GetPropertiesArray()
    {
        MarkerProperties current = GetProperties();
        if (current == null)
            return null;
        return PdfConverter.knf((IPdfElement)current);
    }

    private IPdfContainer CreatePropertiesArray()
    {
        this.GGFgZ();
        ElementList array = ElementList.Create();
        array.hIFgu();
        FindBeginMarker().properties = MarkerProperties.Z(array);
        return array;
    }

    private void ResetPropertiesArray()
    {
        if (GetProperties() != null && ((IPdfElement)GetProperties()).xXFgZ() is ElementList)
            this.SetProperties(null);
    }
}
