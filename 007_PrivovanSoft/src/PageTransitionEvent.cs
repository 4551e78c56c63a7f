/// <summary>
/// Event that carries a persisted flag, exposed as Detail. The full constructor and
/// InitPageTransitionEvent both run the base Init with type, bubbles and cancel flags before
/// storing the flag.
/// </summary>
[DomName("PageTransitionEvent")]
internal
  sealed class PageTransitionEvent: DomEvent
{
  bool _persisted;
  public PageTransitionEvent()
  {
  }
  [Event]
  [OptionAttribute2(1, true)]
  public PageTransitionEvent(string type,
    bool bubbles = false, bool canCancel = false,
    bool persisted = false)
  {
    this.InitPageTransitionEvent(type, bubbles, canCancel, persisted);
  }
  [DomName("persisted")]
  public bool Detail
  {
    get
    {
      return _persisted;
    }
    private set
    {
      _persisted = value;
    }
  }
  [DomName("initPageTransitionEvent")]
  public void InitPageTransitionEvent(string type, bool bubbles, bool canCancel,
    bool persisted)
  {
    this.Init(type, bubbles, canCancel);
    this.Detail = persisted;
  }
}
