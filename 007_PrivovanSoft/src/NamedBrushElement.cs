/// <summary>
/// Element node with a name from an embedded string, kind 8 and text. Cloning creates a new element
/// with the same text and lets CopyTo copy the rest, with deep controlling children.
/// </summary>
internal sealed class NamedBrushElement : TextNode4, ProcessingNode, TextNode2, CompletionOption, EventTarget, ITextSerializer, IVersioned, IAnchor
{
  internal NamedBrushElement(DocumentContext context)
    : this(context, string.Empty)
  {
  }

  internal NamedBrushElement(DocumentContext context, string text)
    : base(context, EmbeddedStrings.GetString(-1352030577), (ElementKind) 8, text)
  {
  }

  public override ContainerNode3 CloneNode(DocumentContext context, bool deep)
  {
    NamedBrushElement element = new NamedBrushElement(context, ((TextNode4) this).Length());
    this.CopyTo((ContainerNode3) element, context, deep);
    return element;
  }
}
