/// <summary>
/// Node tagged KeyNames.UA. On first access, View creates a FilteredView over StFgZ() and caches it
/// in Z. The node overrides tUFgZ to false and tUFgu to true.
/// </summary>
internal sealed class NamedNode : Node, gU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
    public NamedNode(DocumentContext context, string prefix = null) : base(context, KeyNames.UA, prefix, default(ElementFlags2)) { }

    public string TagName => KeyNames.UA;

    public ViewBase View
    {
        get
        {
            return this.Z ?? (this.Z = new FilteredView(StFgZ(), this));
        }
    }

    protected override bool tUFgZ() => false;
    protected override bool tUFgu() => true;
}
