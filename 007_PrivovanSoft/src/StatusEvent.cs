/// <summary>
/// Passes the source, KeyNames.qA, an optional password and ElementFlags2.Status to NodeBase3.
/// </summary>
internal sealed class StatusEvent : NodeBase3
{
	public StatusEvent(DocumentContext source, string password = null)
		: base(source, KeyNames.qA, password, ElementFlags2.Status)
	{
	}
}
