/// <summary>
/// A node created with KeyNames.OA and the Gr and SLA2 flags. Its selection flag, selected index
/// and label are not kept in fields; they are read and written through PropertyStore under
/// PropertyKeys entries.
/// </summary>
internal sealed class NativeWindow : NodeBase3, wd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public NativeWindow(DocumentContext context, string prefix = null) : base(context, KeyNames.OA, prefix, ElementFlags2.Gr | ElementFlags2.SLA2)
    {
    }

    #region Properties

    public bool IsSelected
    {
        get
        {
            return PropertyStore.mti(this, PropertyKeys.pA);
        }
        set
        {
            PropertyStore.Z(this, PropertyKeys.pA, value);
        }
    }

    public int SelectedIndex
    {
        get
        {
            // The index is stored as its ToString text and read back through StringUtil.Z.
            return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.OA), 1);
        }
        set
        {
            PropertyStore.Z(this, PropertyKeys.OA, value.ToString(), false);
        }
    }

    public string Label
    {
        get
        {
            return PropertyStore.Z(this, PropertyKeys.x);
        }
        set
        {
            PropertyStore.Z(this, PropertyKeys.x, value, false);
        }
    }

    #endregion Properties
}
