/// <summary>
/// A video element whose width, height and title live as attributes in PropertyStore, with
/// videoTracks starting null.
/// </summary>
internal sealed class FontRecord : ElementBase<IDimensioned>, IVideoElement, IMediaElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IElementList, IChangeTracker
{
    private IVideoTrackList videoTracks;

    public FontRecord(DocumentContext owner, string prefix = null)
        : base(owner, KeyNames.Video, prefix)
    {
        this.videoTracks = null;
    }

    public override IVideoTrackList Anchor()
    {
        return this.videoTracks;
    }

    public int GetWidth()
    {
        // When ToIntOrDefault cannot produce a number from the attribute, the width falls back to
        // GetMinWidth.
        return StringUtil.ToIntOrDefault(PropertyStore.GetAttribute((NodeBase)this, PropertyKeys.Width), GetMinWidth());
    }

    public void SetWidth(int value)
    {
        PropertyStore.SetAttribute((NodeBase)this, PropertyKeys.Width, value.ToString(), false);
    }

    public int GetHeight()
    {
        return StringUtil.ToIntOrDefault(PropertyStore.GetAttribute((NodeBase)this, PropertyKeys.Height), GetMinHeight());
    }

    public void SetHeight(int value)
    {
        PropertyStore.SetAttribute((NodeBase)this, PropertyKeys.Height, value.ToString(), false);
    }

    public int GetMinWidth()
    {
        // Reports the width of the element returned by GetItem, or 0 when GetItem returns null.
        // GetMinHeight works the same way.
        return this.GetItem()?.GetWidth() ?? 0;
    }

    public int GetMinHeight()
    {
        return this.GetItem()?.GetHeight() ?? 0;
    }

    public string GetTitle()
    {
        return PropertyStore.GetUrlAttribute((NodeBase)this, PropertyKeys.Title);
    }

    public void SetTitle(string value)
    {
        PropertyStore.SetAttribute((NodeBase)this, PropertyKeys.Title, value, false);
    }
}
