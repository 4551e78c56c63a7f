/// <summary>
/// Item created under the default-name key, with an optional name and the default-item flag.
/// </summary>
internal sealed class DefaultNameItem : NodeBase3
{
	public DefaultNameItem(DocumentContext context, string name = null)
		: base(context, KeyNames.DefaultName, name, ElementFlags2.DefaultItem)
	{
	}
}
