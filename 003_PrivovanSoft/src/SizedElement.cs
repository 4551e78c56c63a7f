/// <summary>
/// Registered inline control element. Its width and height are stored as strings in PropertyStore
/// and parsed back to int, and each getter passes 1 to Convert2.ToInt32 along with the stored
/// string.
/// </summary>
[RegisteredElement]
internal sealed class SizedElement : ControlBase
{
    public SizedElement(ContainerContext context, string name = null)
        : base(context, CurveDefaults.Sized, name, ElementFlags.Inline)
    {
    }

    public int Width()
    {
        return Convert2.ToInt32(PropertyStore.Get(this, FieldKey.Width), 1);
    }

    public void SetWidth(int value)
    {
        PropertyStore.Set(this, FieldKey.Width, value.ToString(), false);
    }

    public int Height()
    {
        return Convert2.ToInt32(PropertyStore.Get(this, FieldKey.Height), 1);
    }

    public void SetHeight(int value)
    {
        PropertyStore.Set(this, FieldKey.Height, value.ToString(), false);
    }
}
