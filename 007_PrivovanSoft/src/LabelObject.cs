/// <summary>
/// Builds a container shape under the label key with no element flags and an optional name.
/// </summary>
internal sealed class LabelObject : ContainerShape, IStyledElement, IShapeMarker, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor
{
    public LabelObject(DocumentContext context, string name = null) : base(context, KeyNames.Label, name, ElementFlags2.None)
    {
    }
}
