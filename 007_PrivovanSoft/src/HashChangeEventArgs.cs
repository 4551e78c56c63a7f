/// <summary>
/// An event object that carries an old and a new URL, exposed to script as oldURL and newURL. The
/// parameterized constructor turns null URLs into empty strings and then calls
/// InitHashChangedEvent. That method runs the base initialization calls before storing both values.
/// The parameterless constructor leaves both values null.
/// </summary>
[DomName("HashChangeEvent")]
internal sealed class HashChangeEventArgs : DomEvent
{
	public HashChangeEventArgs()
	{
	}

	[EventAttribute]
	[OptionAttribute2(1, true)]
	public HashChangeEventArgs(string type, bool bubbles = false, bool cancelable = false, string oldUrl = null, string newUrl = null)
	{
		this.InitHashChangedEvent(type, bubbles, cancelable, (oldUrl == null) ? string.Empty : oldUrl, (newUrl == null) ? string.Empty : newUrl);
	}

	[DomName("oldURL")]
	public string Detail
	{
		get
		{
			return this.oldUrl;
		}
		private set
		{
			this.oldUrl = value;
		}
	}

	[DomName("newURL")]
	public string Media
	{
		get
		{
			return this.newUrl;
		}
		private set
		{
			this.newUrl = value;
		}
	}

	[DomName("initHashChangedEvent")]
	public void InitHashChangedEvent(string type, bool bubbles, bool cancelable, string oldUrl, string newUrl)
	{
		this.Z(type, bubbles, cancelable);
		this.nji();
		this.Detail = oldUrl;
		this.Media = newUrl;
	}

	private string oldUrl;

	private string newUrl;
}
