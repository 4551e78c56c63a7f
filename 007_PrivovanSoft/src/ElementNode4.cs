/// <summary>
/// Element node built from a context and an optional prefix, with a fixed tag name and fixed flag
/// value passed to its base constructor.
/// </summary>
internal sealed class ElementNode4 : ContainerShape, IElement, IShapeMarker, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor
{
	public ElementNode4(DocumentContext context, string prefix = null) : base(context, KeyNames.ElementTag4, prefix, (ElementFlags2)578U)
	{
	}
}
