
/// <summary>
/// A node whose name falls back to KeyNames.FA when none is given, and which passes element flags 2
/// to its base.
/// </summary>
internal sealed class DefaultNamedItem : NodeBase3, FU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public DefaultNamedItem(DocumentContext context, string name = null, string text = null)
		: base(context, name ?? KeyNames.FA, text, (ElementFlags2)2)
	{
	}
}
