/// <summary>
/// Block container node created with the KeyNames.m key and an optional name.
/// </summary>
internal sealed class DefaultRequest2 : NodeBase3
{
	public DefaultRequest2(DocumentContext context, string name = null) : base(context, KeyNames.m, name, ElementFlags2.Block | ElementFlags2.Container)
	{
	}
}
