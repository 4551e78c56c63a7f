/// <summary>
/// DOM input event carrying the inserted text, which scripts see as data and which is set through
/// initInputEvent.
/// </summary>
[DomName("InputEvent")]
internal sealed class InputEvent : DomEvent
{
    private string detail;

    public InputEvent()
    {
    }

    [Event]
    [OptionAttribute2(1, true)]
    public InputEvent(string type, bool canBubble = false, bool cancelable = false, string data = null)
    {
        // Missing data becomes an empty string, so Detail is not null after this constructor.
        initInputEvent(type, canBubble, cancelable, data ?? string.Empty);
    }

    [DomName("data")]
    public new string Detail
    {
        get
        {
            return detail;
        }
        private set
        {
            detail = value;
        }
    }

    [DomName("initInputEvent")]
    public void initInputEvent(string type, bool canBubble, bool cancelable, string data)
    {
        initEvent(type, canBubble, cancelable);
        Detail = data;
    }
}
