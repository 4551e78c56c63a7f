/*
 * Abstract holder of a byte array allocated once at construction; subclasses report their size and
 * may override GetByte.
 */
using System;
internal abstract class ByteBuffer
{
protected internal Byte[] Data;
public abstract int GetSize();
protected internal ByteBuffer(int size)
{
this.Data = new Byte[size];
}
public virtual Byte GetByte(int index)
{
return this.Data[index];
}
}
