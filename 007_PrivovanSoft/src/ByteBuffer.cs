/*
 * Growable byte array with an explicit fill count. WriteByte appends at length. ReadByte reads
 * only below that count and returns the value as 0 to 255. Reset sets the count to zero without
 * clearing the array, so old bytes stay until later writes overwrite them.
 */
using System;

internal sealed class ByteBuffer
{
    internal byte[] buffer;
    internal int length;

    public ByteBuffer()
    {
        buffer = new byte[256];
    }

    public ByteBuffer(int capacity)
    {
        buffer = new byte[capacity];
    }

    public void WriteByte(int value)
    {
        if (this.length == buffer.Length)
        {
            byte[] previous = buffer;
            // Grows by a fixed 512 bytes, so the default 256-byte buffer becomes 768 bytes on the
            // 257th write.
            buffer = new byte[buffer.Length + 512];
            Array.Copy(previous, 0, buffer, 0, this.length);
        }
        buffer[this.length++] = (byte)value;
    }

    public void CopyTo(int sourceIndex, int count, byte[] destination, int destinationIndex)
    {
        Array.Copy(buffer, sourceIndex, destination, destinationIndex, count);
    }

    public int GetLength()
    {
        return this.length;
    }

    public void Reset()
    {
        this.length = 0;
    }

    public int ReadByte(int index)
    {
        if (index >= this.length)
        {
            throw new ArgumentException();
        }
        return buffer[index] & 255;
    }
}
