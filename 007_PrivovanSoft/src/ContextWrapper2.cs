/// <summary>
/// Leaf message node that keeps its text in PropertyStore under PropertyKeys.MessageText and
/// separately holds an ItemState, which SetContext assigns and GetStyleSheet returns.
/// </summary>
internal sealed class ContextWrapper2 : NodeBase3
{
    private ItemState context;
    public ContextWrapper2(DocumentContext VvyxPath, string value = null) : base(VvyxPath, KeyNames.Message, value, ElementFlags2.Leaf)
    {
    }

    public ItemState GetStyleSheet()
    {
        return context;
    }

    internal void SetContext(ItemState value)
    {
        context = value;
    }

    public string GetMessageText()
    {
        return PropertyStore.GetValue(this, PropertyKeys.MessageText);
    }

    public void NotifyChanged(string value)
    {
        PropertyStore.SetValue(this, PropertyKeys.MessageText, value, false);
    }
}
