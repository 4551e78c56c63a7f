/// <summary>
/// Node created with key Ch and the Special flag. Its paired get and set methods read and write
/// string properties A and Z through PropertyStore.Z, and the setters pass false as the final
/// argument. DisplayText calls RenderText on every read, and NotifyValue assigns text through
/// ContainerNode3.
/// </summary>
internal sealed class TextField4 : RecordBase4, SpecialNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IReadable
{
    public TextField4(DocumentContext context, string prefix = null) : base(context, KeyNames.Ch, prefix, ElementFlags2.Special)
    {
    }

    public string GetStyleSheet()
    {
        return PropertyStore.Z(this, PropertyKeys.A);
    }

    public void NotifyChanged(string value)
    {
        PropertyStore.Z(this, PropertyKeys.A, value, false);
    }

    public string GetLocked()
    {
        return PropertyStore.Z(this, PropertyKeys.Z);
    }

    public void NotifyBody(string value)
    {
        PropertyStore.Z(this, PropertyKeys.Z, value, false);
    }

    public string DisplayText => RenderText();

    public void NotifyValue(string value)
    {
        ((ContainerNode3)this).AssignText(value);
    }

    public override void RefreshState()
    {
        // Activation is scheduled only when PropertyStore.mtg returns true for key e; otherwise
        // the call does nothing.
        if (PropertyStore.mtg(this, PropertyKeys.e))
        {
            ((NodeBase)this).ScheduleActivation(true);
        }
    }
}
