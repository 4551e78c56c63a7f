/// <summary>
/// A DocumentNode bound to KeyNames.Lh with fixed flags 131138; the name may be omitted.
/// </summary>
internal sealed class LinkElement : DocumentNode
{
	public LinkElement(DocumentContext context, string name = null)
		: base(context, KeyNames.Lh, name, (ElementFlags2)131138u)
	{
	}
}
