/*
 * Builds a byte array by writing values at explicit offsets into a growable buffer, so writes may
 * land anywhere rather than only appending. Every write first calls Reserve, which grows the array
 * when needed and raises the logical length to the highest byte written, and then copies the
 * bytes. ToByteArray returns a copy trimmed to that length. Multi-byte values come from
 * BitConverter and so follow the machine's byte order.
 */
using System;

internal sealed class BufferWriter
{
	private int length;

	private byte[] buffer = new byte[32];

	public BufferWriter()
	{
	}

	internal byte[] ToByteArray()
	{
		return this.CopyContents();
	}

	public void WriteBytes(byte[] data, int offset)
	{
		this.Reserve(offset, data.Length);
		Buffer.BlockCopy(data, 0, this.buffer, offset, data.Length);
	}

	public void WriteBytesRange(byte[] data, int offset, int sourceOffset, int count)
	{
		this.Reserve(offset, count);
		Buffer.BlockCopy(data, sourceOffset, this.buffer, offset, count);
	}

	public void WriteUInt16(ushort value, int offset)
	{
		this.Reserve(offset, 2);
		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, this.buffer, offset, 2);
	}

	public void WriteInt32(int value, int offset)
	{
		this.Reserve(offset, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, this.buffer, offset, 4);
	}

	public void WriteUInt32(uint value, int offset)
	{
		this.Reserve(offset, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(value), 0, this.buffer, offset, 4);
	}

	public void WriteByte(byte value, int offset)
	{
		this.Reserve(offset, 1);
		this.buffer[offset] = value;
	}

	private byte[] CopyContents()
	{
		byte[] array = new byte[this.length];
		Array.Copy(this.buffer, 0, array, 0, this.length);
		return array;
	}

	/// <summary>
	/// The new array holds offset*2+count bytes. For example, writing 4 bytes at offset 40 into the
	/// initial 32-byte buffer gives an 84-byte array. Bytes at offsets that no write touched stay
	/// zero but still count toward the length.
	/// </summary>
	private void Reserve(int offset, int count)
	{
		if (offset + count > this.buffer.Length)
		{
			byte[] array = new byte[offset * 2 + count];
			Buffer.BlockCopy(this.buffer, 0, array, 0, this.buffer.Length);
			this.buffer = array;
		}
		this.length = Math.Max(this.length, offset + count);
	}
}
