/// <summary>
/// Represents an inline element built from KeyNames.zA and an optional prefix, with all of its
/// behaviour inherited.
/// </summary>
internal sealed class TaggedElement : NodeBase3, AU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
  public TaggedElement(DocumentContext context, string prefix = null)
    : base(context, KeyNames.zA, prefix, ElementFlags2.Inline)
  {
  }
}
