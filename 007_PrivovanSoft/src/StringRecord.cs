/// <summary>
/// Node built on NodeBase3 with key KeyNames.Kh, the given string and flags 6.
/// </summary>
internal sealed class StringRecord : NodeBase3
{
	public StringRecord(DocumentContext context, string value) : base(context, KeyNames.Kh, value, (ElementFlags2)6)
	{
	}
}
