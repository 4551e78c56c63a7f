/// <summary>
/// A NodeBase3 created with the Inline flag from a context, a path and an optional name.
/// </summary>
internal sealed class ValueRecord : NodeBase3
{
	public ValueRecord(DocumentContext context, string path, string name = null)
		: base(context, path, name, ElementFlags2.Inline)
	{
	}
}
