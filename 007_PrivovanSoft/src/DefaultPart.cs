/// <summary>
/// A node built with the default part name, an optional prefix and the Special element flag.
/// </summary>
internal sealed class DefaultPart : NodeBase3
{
	public DefaultPart(DocumentContext owner, string prefix = null)
		: base(owner, KeyNames.DefaultPartName, prefix, ElementFlags2.Special)
	{
	}
}
