/// <summary>
/// Script-facing contracts for session history, the current location, the window and two navigator
/// mixins, with each member tagged with the DOM name it is exposed under. They only declare shape:
/// ILocation takes its URL parts from IUrlUtilities, and IWindow reaches session history through
/// its History property.
/// </summary>
[DomName("History")]
internal interface IHistory
{
    [DomName("length")]
    int Length { get; }

    [DomName("state")]
    object State { get; }

    [DomName("back")]
    void Back();

    [DomName("pushState")]
    void PushState(object data, string title, string url);

    [DomName("replaceState")]
    void ReplaceState(object data, string title, string url);
}

[DomName("Location")]
internal interface ILocation : IUrlUtilities
{
    [DomName("assign")]
    void Assign(string url);

    [DomName("replace")]
    void Replace(string url);

    [DomName("reload")]
    void Reload();
}

[DomName("Window")]
internal interface IWindow : IEventTarget, IDisposableNode, IGlobalEventHandlers, IWindowEventHandlers, System.IDisposable
{
    [DomName("close")]
    void Close();

    IWindow Open(string url, string name, string features, string replace);

    [DomName("stop")]
    void Stop();

    [DomName("focus")]
    void Focus();

    [DomName("blur")]
    void Blur();

    [DomName("print")]
    void Print();

    [DomName("history")]
    IHistory History { get; }
}

/// <summary>
/// DomNoInterfaceObject marks this contract as having no interface object of its own, as it also
/// does for INavigatorOnLine.
/// </summary>
[DomName("NavigatorStorageUtils")]
[DomNoInterfaceObject]
internal interface INavigatorStorage
{
    [DomName("yieldForStorageUpdates")]
    void YieldForStorageUpdates();
}

[DomName("NavigatorOnLine")]
[DomNoInterfaceObject]
internal interface INavigatorOnLine
{
    [DomName("onLine")]
    bool OnLine { get; }
}
