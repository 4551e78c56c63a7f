/*
 * Sealed PropertyBag that passes its context, the key KeyNames.L and an optional name to its base.
 */
#nullable disable

#nullable enable
internal sealed class LayoutElement : PropertyBag, Wt, IMarkup, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
  public LayoutElement(DocumentContext context, string? name = null)
    : base(context, KeyNames.L, name)
  {
  }
}
