/// <summary>
/// Wraps a boolean stored in PropertyStore under PropertyKeys.j: IsEnabled parses the text with
/// StringUtil.moh, defaulting to false, and SetEnabled writes value.ToString().
/// </summary>
internal sealed class BooleanOption : ScopedNode
{
    public BooleanOption(DocumentContext context, string prefix = null)
        : base(context, KeyNames.iA, prefix, ElementFlags2.Special)
    {
    }

    public bool IsEnabled()
    {
        return StringUtil.moh(PropertyStore.Z(this, PropertyKeys.j), false);
    }

    public void SetEnabled(bool value)
    {
        PropertyStore.Z(this, PropertyKeys.j, value.ToString(), false);
    }
}
