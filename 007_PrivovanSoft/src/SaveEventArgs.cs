/*
 * Cancelable event arguments that carry the Image being saved and a byte array that handlers may
 * supply through SetData; the array starts as null.
 */
using System.ComponentModel;

internal sealed class SaveEventArgs : CancelEventArgs
{
    private Image owner;

    private byte[] data;

    internal SaveEventArgs(Image owner)
    {
        this.owner = owner;
    }

    public Image GetOwner()
    {
        return this.owner;
    }

    public byte[] GetData()
    {
        return this.data;
    }

    public void SetData(byte[] value)
    {
        this.data = value;
    }
}
