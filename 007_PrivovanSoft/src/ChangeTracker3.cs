/// <summary>
/// Tracks whether a media list matches a window and raises a change event when that answer flips.
/// The constructor stores the first result and hooks the window's L event, and each firing
/// re-evaluates. Handlers added under Constants.k receive a MediaQueryListEvent.
/// </summary>
internal sealed class ChangeTracker3 : MessageDispatcher, @in, EventTarget
{
    private readonly IMediaList media;
    private bool matches;

    public ChangeTracker3(IWindow window, IMediaList media)
    {
        this.media = media;
        matches = Evaluate(window);
        window.L += OnWindowChanged;
    }

    public void AddChangeHandler(NodeEventHandler handler)
    {
        Subscribe(Constants.k, handler, false);
    }

    public void RemoveChangeHandler(NodeEventHandler handler)
    {
        Unsubscribe(Constants.k, handler, false);
    }

    public string SourceName => media.Z;

    public IMediaList MediaList => media;

    public bool Matches => matches;

    private bool Evaluate(IWindow window)
    {
        return false;
    }

    private void OnWindowChanged(object sender, DomEvent e)
    {
        IWindow window = (IWindow)sender;
        bool current = Evaluate(window);
        // Dispatch happens only on a flip, e.g. false to true, and matches is stored so the next
        // event compares against it.
        if (current != matches)
        {
            MediaQueryListEvent changeEvent = new MediaQueryListEvent(Constants.k, false, false, media.Z, current);
            Dispatch(changeEvent);
        }
        matches = current;
    }
}
