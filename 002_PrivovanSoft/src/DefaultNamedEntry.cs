/// <summary>
/// Named entry created with NodeKind.Lh and fixed flags 131138; name may be null.
/// </summary>
internal sealed class DefaultNamedEntry : NamedEntryBase
{
	public DefaultNamedEntry(DocumentContext context, string name = null)
		: base(context, NodeKind.Lh, name, (RecordFlags)131138u)
	{
	}
}
