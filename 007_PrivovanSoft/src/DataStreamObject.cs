/// <summary>
/// Node created with a fixed key name from KeyNames; GetContentStream casts the result of U() to
/// NamedNode and returns null when that result is null or another type.
/// </summary>
internal sealed class DataStreamObject : NodeBase3, ed, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public DataStreamObject(DocumentContext context, string name = null) : base(context, KeyNames.bA, name, default(ElementFlags2))
	{
	}

	public ItemState GetContentStream()
	{
		return (this.U() as NamedNode)?.StFgZ();
	}
}
