/*
 * Abstract record base whose subclasses parse a body from bytes.
 */
using System;

internal abstract class Record
{
    private ushort _kind;

    public abstract void ReadBody(byte[] data);

    protected Record()
    {
    }

    public ushort GetKind()
    {
        return _kind;
    }

    public virtual byte[] GetHeaderBytes()
    {
        // The 4-byte header holds 21 as a 16-bit value in BitConverter's byte order, followed by
        // two zero bytes.
        byte[] array = new byte[4];
        BitConverter.GetBytes((short)21).CopyTo(array, 0);
        return array;
    }
}
