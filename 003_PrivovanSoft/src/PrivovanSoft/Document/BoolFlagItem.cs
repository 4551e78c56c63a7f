/*
 * Wraps a Boolean flag whose value lives in PropertyStore under FieldKey.Value: GetDescription
 * reads the stored text back as a bool, and IsEnabled writes a bool as text.
 */
namespace PrivovanSoft.Document;

internal sealed class BoolFlagItem : ScopedElement
{
    public BoolFlagItem(ContainerContext type, string description = null)
        : base(type, CurveDefaults.Flag, description, ElementFlags.Boolean)
    {
    }

    public new bool GetDescription()
    {
        return Convert2.ToBoolean(PropertyStore.GetValue(this, FieldKey.Value), false);
    }

    public void IsEnabled(bool value)
    {
        PropertyStore.SetValue(this, FieldKey.Value, value.ToString(), false);
    }
}
