/// <summary>
/// Declares event-target plumbing and several event-raising DOM objects: message ports, the
/// application cache, touches, text track cues and video tracks. Every listener is a
/// NodeEventHandler that takes a sender and a DomEvent. IMessagePort and IApplicationCache inherit
/// IEventTarget and also expose C# events under their on* DOM names. TextTrackCue keeps its
/// handlers as plain properties instead.
/// </summary>
[DomName("EventTarget")]
internal interface IEventTarget
{
    [DomName("addEventListener")]
    void AddEventListener(string type, NodeEventHandler callback, bool capture);

    /// <summary>
    /// Takes the same type, callback and capture arguments as AddEventListener, so a caller removes
    /// a listener by passing the values it registered with again.
    /// </summary>
    [DomName("removeEventListener")]
    void RemoveEventListener(string type, NodeEventHandler callback, bool capture);
}

internal delegate void NodeEventHandler(object sender, DomEvent ev);

/// <summary>
/// ObjectEventHandler and ItemHandler are separate delegate types, so a NodeEventHandler cannot be
/// passed where either of them is expected.
/// </summary>
internal delegate void ObjectEventHandler(object sender, ObjectEventArgs args);

internal delegate void ItemHandler(ItemArgs item);

[DomName("MessagePort")]
internal interface IMessagePort : IEventTarget
{
    [DomName("postMessage")]
    void PostMessage(object message);

    [DomName("start")]
    void Start();

    [DomName("close")]
    void Close();

    /// <summary>
    /// Declared as a C# event, so code outside the implementing type can only subscribe and
    /// unsubscribe; it cannot invoke or replace the handler.
    /// </summary>
    [DomName("onmessage")]
    event NodeEventHandler Message;
}

[DomName("ApplicationCache")]
internal interface IApplicationCache : IEventTarget
{
    [DomName("update")]
    void Update();

    [DomName("abort")]
    void Abort();

    [DomName("swapCache")]
    void SwapCache();

    [DomName("onerror")]
    event NodeEventHandler Error;

    [DomName("onnoupdate")]
    event NodeEventHandler NoUpdate;

    [DomName("ondownloading")]
    event NodeEventHandler Downloading;

    [DomName("onprogress")]
    event NodeEventHandler Progress;

    [DomName("onupdateready")]
    event NodeEventHandler UpdateReady;

    [DomName("oncached")]
    event NodeEventHandler Cached;

    [DomName("onobsolete")]
    event NodeEventHandler Obsolete;
}

[DomName("Touch")]
internal interface ITouch
{
    [DomName("identifier")]
    int Identifier { get; }

    [DomName("target")]
    IEventTarget Target { get; }

    [DomName("screenX")]
    int ScreenX { get; }

    [DomName("screenY")]
    int ScreenY { get; }

    [DomName("clientX")]
    int ClientX { get; }

    [DomName("clientY")]
    int ClientY { get; }

    [DomName("pageX")]
    int PageX { get; }

    [DomName("pageY")]
    int PageY { get; }
}

[DomName("TextTrackCue")]
internal interface TextTrackCue : IEventTarget
{
    [DomName("id")]
    string Id { get; set; }

    [DomName("track")]
    ITextTrack Track { get; }

    [DomName("startTime")]
    double StartTime { get; set; }

    [DomName("endTime")]
    double EndTime { get; set; }

    [DomName("pauseOnExit")]
    bool PauseOnExit { get; set; }

    [DomName("vertical")]
    string Vertical { get; set; }

    [DomName("snapToLines")]
    bool SnapToLines { get; set; }

    [DomName("line")]
    int Line { get; set; }

    [DomName("position")]
    int Position { get; set; }

    [DomName("size")]
    int Size { get; set; }

    [DomName("align")]
    string Align { get; set; }

    [DomName("text")]
    string Text { get; set; }

    [DomName("getCueAsHTML")]
    IDocumentFragment GetCueAsHtml();

    /// <summary>
    /// This is a settable delegate property rather than an event, so callers outside the type can
    /// read, invoke or assign it directly.
    /// </summary>
    [DomName("onenter")]
    NodeEventHandler OnEnter { get; set; }

    [DomName("onexit")]
    NodeEventHandler OnExit { get; set; }
}

[DomName("VideoTrack")]
internal interface IVideoTrack
{
    [DomName("id")]
    string Id { get; }

    [DomName("kind")]
    string Kind { get; }

    [DomName("label")]
    string Label { get; }

    [DomName("language")]
    string Language { get; }

    [DomName("selected")]
    bool Selected { get; set; }
}
