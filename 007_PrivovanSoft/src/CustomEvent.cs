/// <summary>
/// DOM-exposed event that carries any detail object. The parameterised constructor runs the same
/// path as initCustomEvent: it sets the base event fields first and then stores the detail.
/// </summary>
[DomName("CustomEvent")]
internal sealed class CustomEvent : DomEvent
{
	[DomName("detail")]
	public object Detail
	{
		get
		{
			return this.detail;
		}
		private set
		{
			this.detail = value;
		}
	}

	public CustomEvent()
	{
	}

	[Event]
	[OptionAttribute2(1, true)]
	public CustomEvent(string type, bool bubbles = false, bool cancelable = false, object detail = null)
	{
		this.InitCustomEvent(type, bubbles, cancelable, detail);
	}

	[DomName("initCustomEvent")]
	public void InitCustomEvent(string type, bool bubbles, bool cancelable, object detail)
	{
		this.Z(type, bubbles, cancelable);
		this.Detail = detail;
	}

	private object detail;
}
