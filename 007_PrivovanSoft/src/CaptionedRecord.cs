/// <summary>
/// Passes its context, the KeyNames.hh key, an optional name and default ElementFlags2 to
/// NodeBase3.
/// </summary>
internal sealed class CaptionedRecord : NodeBase3
{
	public CaptionedRecord(DocumentContext context, string name = null)
		: base(context, KeyNames.hh, name, default(ElementFlags2))
	{
	}
}
