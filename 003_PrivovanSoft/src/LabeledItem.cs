/// <summary>
/// Control element flagged as a labeled block. Its title and label visibility are kept in
/// PropertyStore under FieldKey.Title and FieldKey.LabelVisible. The title setter passes an extra
/// false argument, while the visibility setter uses the shorter overload.
/// </summary>
internal sealed class LabeledItem : ControlBase, ILabeledItem, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
    public LabeledItem(ContainerContext context, string name = null)
        : base(context, CurveDefaults.Labeled, name, ElementFlags.LabeledBlock)
    {
    }

    public string GetTitle()
    {
        return PropertyStore.Get(this, FieldKey.Title);
    }

    public void SetTitle(string value)
    {
        PropertyStore.Set(this, FieldKey.Title, value, false);
    }

    public bool IsLabelVisible()
    {
        return PropertyStore.GetFlag(this, FieldKey.LabelVisible);
    }

    public void SetLabelVisible(bool value)
    {
        PropertyStore.Set(this, FieldKey.LabelVisible, value);
    }
}
