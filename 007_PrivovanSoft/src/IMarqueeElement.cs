/// <summary>
/// Marquee element interface that adds one integer read to the many node interfaces it inherits.
/// </summary>
[DomNameAttribute("HTMLMarqueeElement")]
internal interface IMarqueeElement : StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    int ReadMarqueeValue();
}
