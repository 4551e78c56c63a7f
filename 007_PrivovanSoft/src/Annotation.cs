/// <summary>
/// Table-section element node whose local name defaults to KeyNames.Tbody when none is given. It
/// exposes its align and valign attributes as enums and its row elements as a collection.
/// </summary>
internal sealed class Annotation : NodeBase3, ITableSection, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    private NodeCollection<ITableRowElement> items;

    public Annotation(DocumentContext document, string localName = null, string prefix = null)
        : base(document, localName ?? KeyNames.Tbody, prefix, ElementFlags2.Special | ElementFlags2.ImplicitlyClosed | ElementFlags2.TableSectionScoped)
    {
    }

    public JustifyToken GetStyleSheet()
    {
        // Reads the align attribute on every call, passing JustifyToken.Center as the fallback
        // value.
        return StringUtil.ToEnum<JustifyToken>(PropertyStore.GetAttribute(this, PropertyKeys.Align), JustifyToken.Center);
    }

    public void SetAlignment(JustifyToken value)
    {
        // Stores the enum member name as the attribute text.
        PropertyStore.SetAttribute(this, PropertyKeys.Align, value.ToString(), false);
    }

    public IHtmlCollection<ITableRowElement> Items()
    {
        NodeCollection<ITableRowElement> collection;
        // The collection is created on the first request and cached, so every later call returns
        // the same instance.
        if ((collection = this.items) == null)
        {
            collection = new NodeCollection<ITableRowElement>(this, false, null);
            this.items = collection;
        }
        return collection;
    }

    public BaselineToken BorderStyle()
    {
        // Reads valign, with BaselineToken.Middle as the fallback value.
        return StringUtil.ToEnum<BaselineToken>(PropertyStore.GetAttribute(this, PropertyKeys.Valign), BaselineToken.Middle);
    }

    public void SetBorderStyle(BaselineToken value)
    {
        PropertyStore.SetAttribute(this, PropertyKeys.Valign, value.ToString(), false);
    }
}
