/// <summary>
/// Named document element whose category is fixed to KeyNames.o, with label and caption kept in the
/// property store. Its handle carries StFgZ, the category and the label, and the element cannot be
/// deleted.
/// </summary>
internal sealed class StyledElement : StatefulEntry, bd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
    public StyledElement(DocumentContext context, string name = null) : base(context, KeyNames.o, name, (ElementFlags2)1u)
    {
    }

    public string Label
    {
        get { return PropertyStore.Z(this, PropertyKeys.Ch); }
        set { PropertyStore.Z(this, PropertyKeys.Ch, value, false); }
    }

    public string Caption
    {
        get { return PropertyStore.Z(this, PropertyKeys.yh); }
        set { PropertyStore.Z(this, PropertyKeys.yh, value, false); }
    }

    public string Category
    {
        get { return KeyNames.o; }
    }

    internal override H3 GetHandle()
    {
        return new H3(StFgZ(), Category, Label);
    }

    internal override void SetHandle(H3 handle)
    {
        // The handle is applied only when StringUtil.Z matches its C part with Category and its Z
        // part with StFgZ(); then only Label changes, taking handle.u().
        if (StringUtil.Z(handle.C(), Category) && StringUtil.Z(handle.Z(), StFgZ()))
        {
            Label = handle.u();
        }
    }

    protected override bool CanBeDeleted()
    {
        return false;
    }
}
