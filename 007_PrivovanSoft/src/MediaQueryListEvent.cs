/// <summary>
/// DOM event that carries a media query string and whether it matches. The full constructor calls
/// InitMediaQueryListEvent, which runs the base InitEvent first and then sets Media and Detail. The
/// parameterless constructor leaves these at null and false.
/// </summary>
[DomName("MediaQueryListEvent")]
internal sealed class MediaQueryListEvent : DomEvent
{
    public MediaQueryListEvent()
    {
    }

    [Event]
    [OptionAttribute2(1, true)]
    public MediaQueryListEvent(string type, bool bubbles = false, bool cancelable = false, string media = null, bool matches = false)
    {
        this.InitMediaQueryListEvent(type, bubbles, cancelable, media, matches);
    }

    [DomName("matches")]
    public bool Detail { get; private set; }

    [DomName("media")]
    public string Media { get; private set; }

    [DomName("initMediaQueryListEvent")]
    public void InitMediaQueryListEvent(string type, bool bubbles, bool cancelable, string media, bool matches)
    {
        this.InitEvent(type, bubbles, cancelable);
        this.Media = media;
        this.Detail = matches;
    }
}
