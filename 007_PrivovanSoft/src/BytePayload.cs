/*
 * Holds a byte array, rejecting null in the constructor, and returns a fresh clone on every
 * CopyBytes call.
 */
using System;

internal sealed class BytePayload
{
    private byte[] bytes;

    public BytePayload(byte[] bytes)
    {
        if (bytes == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351782062));
        }
        this.bytes = bytes;
    }

    public byte[] CopyBytes()
    {
        return (byte[])this.bytes.Clone();
    }
}
