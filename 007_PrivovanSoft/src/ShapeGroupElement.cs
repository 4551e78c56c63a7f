/// <summary>
/// A container shape element for the group key, flagged as container, graphic and shape, with an
/// optional prefix.
/// </summary>
internal sealed class ShapeGroupElement : ContainerShape, IShapeElement, IShapeMarker, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor
{
	public ShapeGroupElement(DocumentContext context, string prefix = null)
		: base(context, KeyNames.Group, prefix, ElementFlags2.Container | ElementFlags2.Graphic | ElementFlags2.Shape)
	{
	}
}
