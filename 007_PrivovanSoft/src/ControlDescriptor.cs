/// <summary>
/// Node fixed to KeyNames.G and the Control flag, with an optional name.
/// </summary>
[Marker]
internal sealed class ControlDescriptor : NodeBase3
{
	public ControlDescriptor(DocumentContext context, string name = null)
		: base(context, KeyNames.G, name, ElementFlags2.Control)
	{
	}
}
