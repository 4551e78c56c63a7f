/// <summary>
/// A composition input event whose only addition to UiEvent is a data string, exposed under the DOM
/// name "data" through a Detail property that hides the base one.
/// </summary>
[DomName("CompositionEvent")]
internal sealed class CompositionEvent : UiEvent
{
	private string data;

	public CompositionEvent()
	{
	}

	[Event]
	[OptionAttribute2(1, true)]
	public CompositionEvent(string type, bool bubbles = false, bool cancelable = false, IWindow view = null, string data = null)
	{
		// A null data argument is stored as an empty string, so events built through this
		// constructor never report null.
		InitCompositionEvent(type, bubbles, cancelable, view, data ?? string.Empty);
	}

	[DomName("data")]
	public new string Detail
	{
		get
		{
			return data;
		}
		private set
		{
			data = value;
		}
	}

	[DomName("initCompositionEvent")]
	public void InitCompositionEvent(string type, bool bubbles, bool cancelable, IWindow view, string data)
	{
		// The base detail value is fixed at 0; the event's payload is kept only in data.
		InitUiEvent(type, bubbles, cancelable, view, 0);
		Detail = data;
	}
}
