/// <summary>
/// Node built with a fixed kind name and the Hidden element flag; IsHidden reads and writes one
/// boolean entry through the shared property store.
/// </summary>
internal sealed class HiddenLayer : NodeBase3, vU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public HiddenLayer(DocumentContext context, string id = null)
        : base(context, KeyNames.tA, id, ElementFlags2.Hidden)
    {
    }

    public bool IsHidden()
    {
        return PropertyStore.mti(this, PropertyKeys.uh);
    }

    public void IsHidden(bool value)
    {
        PropertyStore.Z(this, PropertyKeys.uh, value);
    }
}
