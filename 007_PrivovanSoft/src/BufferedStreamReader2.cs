/*
 * Reads big-endian integers, floats and raw bytes from a Stream by copying its data into one
 * in-memory byte array, so every byte read so far stays addressable through Position. When enough
 * bytes are already buffered, each read method takes them straight from the array. Otherwise it
 * falls back to ReadByte, or ReadBytes calls Fill directly, until the data arrives or the end is
 * found. Fill asks for everything the stream reports as remaining and calls Grow to enlarge the
 * array in growBy steps, up to maxSize. Once a read returns nothing, the stream is disposed and
 * the reader works from the array alone. Every write method throws.
 */
using System;
using System.IO;

internal sealed class BufferedStreamReader2 : BinaryStreamBase, BinaryStream, IBinaryWriter
{
	private Stream stream;

	private int maxSize;

	private int growBy;

	private byte[] buffer;

	private int count;

	private int position;

	/// <summary>
	/// Set by Fill once a read returns no bytes; from then on count is the final length and stream
	/// is null.
	/// </summary>
	private bool endReached;

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			// Before the end is known, any value is accepted, even one past count. A later read
			// fills toward it, and ReadByte raises an IOException if the data ends short of it.
			if (endReached && value > count)
			{
				throw new EndOfStreamException();
			}
			position = value;
		}
	}

	public int BaseOffset
	{
		get
		{
			return 0;
		}
	}

	public BufferedStreamReader2(Stream stream, int initialSize, int growBy, int maxSize)
	{
		if (initialSize < 0 || growBy <= 0 || maxSize <= 0 || stream == null)
		{
			throw new ArgumentException();
		}
		this.stream = stream;
		// Both sizes get one extra byte unless that would overflow. For a stream of exactly
		// initialSize bytes, the first Fill fills the array to initialSize. The one-byte probe
		// that the next Fill sends to detect the end then fits without a Grow.
		if (initialSize < int.MaxValue)
		{
			initialSize++;
		}
		buffer = new byte[initialSize];
		this.growBy = growBy;
		if (maxSize < int.MaxValue)
		{
			maxSize++;
		}
		this.maxSize = maxSize;
		position = 0;
		count = 0;
		endReached = false;
	}

	public BufferedStreamReader2(Stream stream)
		: this(stream, 262144, 262144, int.MaxValue)
	{
	}

	private void Grow()
	{
		int num = growBy;
		// The last step is trimmed so the array never exceeds maxSize. Once the array reaches that
		// size, num is 0 and the IOException reports the limit.
		if (buffer.Length + num > maxSize)
		{
			num = maxSize - buffer.Length;
		}
		if (num <= 0)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351897608) + maxSize + EmbeddedStrings.GetString(-1352013645));
		}
		byte[] array;
		try
		{
			array = new byte[buffer.Length + num];
		}
		catch (OutOfMemoryException)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351898089));
		}
		// Only the count filled bytes are copied; the rest of the old array holds nothing that was
		// read.
		Array.Copy(buffer, 0, array, 0, count);
		buffer = array;
	}

	private void Fill()
	{
		if (endReached)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351898065));
		}
		// Requests every byte the stream says remains, so the stream must support Length and
		// Position. When none remain, one byte is still requested so that a zero-byte Read can
		// mark the end.
		int num = (int)(stream.Length - stream.Position);
		if (num == 0)
		{
			num = 1;
		}
		while (count + num > buffer.Length)
		{
			Grow();
		}
		int num2;
		// Stream.Read may return fewer bytes than asked, so reading repeats until num reaches 0 or
		// a read returns 0. Example: a 10-byte stream gives count 10 on the first Fill, with no
		// end marked. The next Fill asks for 1 byte, gets 0 and sets endReached.
		do
		{
			num2 = stream.Read(buffer, count, num);
			if (num2 > 0)
			{
				count += num2;
				num -= num2;
			}
		}
		while (num > 0 && num2 > 0);
		if (num2 <= 0)
		{
			endReached = true;
			stream.Dispose();
			stream = null;
		}
	}

	public void Close()
	{
		buffer = null;
		// Fill has already disposed the stream and set it to null once the end was reached.
		if (!endReached)
		{
			stream.Dispose();
			stream = null;
		}
	}

	public int Length()
	{
		// Forces the whole stream into memory before returning the byte total.
		while (!endReached)
		{
			Fill();
		}
		return count;
	}

	public byte ReadUnsignedByte()
	{
		return ReadByte();
	}

	public byte ReadByte()
	{
		if (position < count)
		{
			return buffer[position++];
		}
		while (!endReached && position >= count)
		{
			Fill();
		}
		// Position equal to count means the data ended exactly here. Position beyond count happens
		// only when Position or Skip moved past the data before the end was known.
		if (position == count)
		{
			throw new EndOfStreamException();
		}
		if (position > count)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351898027));
		}
		return buffer[position++];
	}

	public void ReadBytes(byte[] destination, int offset, int length)
	{
		if (position + length <= count)
		{
			Array.Copy(buffer, position, destination, offset, length);
			position += length;
			return;
		}
		while (!endReached && position + length > count)
		{
			Fill();
		}
		if (position + length > count)
		{
			throw new EndOfStreamException();
		}
		Array.Copy(buffer, position, destination, offset, length);
		position += length;
	}

	public byte ReadByteFast()
	{
		if (position < count)
		{
			return buffer[position++];
		}
		return ReadByte();
	}

	public short ReadInt16()
	{
		if (position + 1 < count)
		{
			// C# evaluates operands left to right, so the first byte read becomes the high byte.
			// The short cast takes its sign from that byte: FF FE gives -2.
			return (short)((buffer[position++] << 8) | (255 & buffer[position++]));
		}
		return (short)((ReadByte() << 8) | ReadByte());
	}

	public int ReadUInt16()
	{
		if (position + 1 < count)
		{
			return ((255 & buffer[position++]) << 8) | (255 & buffer[position++]);
		}
		return (ReadByte() << 8) | ReadByte();
	}

	public int ReadInt32()
	{
		if (position + 3 < count)
		{
			return (buffer[position++] << 24) | ((255 & buffer[position++]) << 16) | ((255 & buffer[position++]) << 8) | (255 & buffer[position++]);
		}
		return (ReadByte() << 24) | (ReadByte() << 16) | (ReadByte() << 8) | ReadByte();
	}

	public long ReadUInt32()
	{
		if (position + 3 < count)
		{
			// Masking to 32 bits yields an unsigned value: FF FF FF FF reads as int -1, then
			// becomes 4294967295.
			return 0xFFFFFFFFL & ((buffer[position++] << 24) | ((255 & buffer[position++]) << 16) | ((255 & buffer[position++]) << 8) | (255 & buffer[position++]));
		}
		return 0xFFFFFFFFL & ((ReadByte() << 24) | (ReadByte() << 16) | (ReadByte() << 8) | ReadByte());
	}

	public long ReadInt64()
	{
		if (position + 7 < count)
		{
			return (long)(((ulong)buffer[position++] << 56) | ((ulong)buffer[position++] << 48) | ((ulong)buffer[position++] << 40) | ((ulong)buffer[position++] << 32) | ((ulong)buffer[position++] << 24) | ((ulong)buffer[position++] << 16) | ((ulong)buffer[position++] << 8)) | buffer[position++];
		}
		return ((long)ReadByte() << 56) | ((long)ReadByte() << 48) | ((long)ReadByte() << 40) | ((long)ReadByte() << 32) | ((long)ReadByte() << 24) | ((long)ReadByte() << 16) | ((long)ReadByte() << 8) | ReadByte();
	}

	public float ReadSingle()
	{
		int bits;
		if (position + 3 < count)
		{
			bits = (buffer[position++] << 24) | ((255 & buffer[position++]) << 16) | ((255 & buffer[position++]) << 8) | (255 & buffer[position++]);
		}
		else
		{
			bits = (ReadByte() << 24) | (ReadByte() << 16) | (ReadByte() << 8) | ReadByte();
		}
		// GetBytes and ToSingle both use the machine's byte order, so the bits pass through
		// unchanged whatever that order is.
		return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
	}

	public double ReadDouble()
	{
		long bits;
		if (position + 7 < count)
		{
			bits = (long)(((ulong)buffer[position++] << 56) | ((ulong)buffer[position++] << 48) | ((ulong)buffer[position++] << 40) | ((ulong)buffer[position++] << 32) | ((ulong)buffer[position++] << 24) | ((ulong)buffer[position++] << 16) | ((ulong)buffer[position++] << 8)) | buffer[position++];
		}
		else
		{
			bits = ((long)ReadByte() << 56) | ((long)ReadByte() << 48) | ((long)ReadByte() << 40) | ((long)ReadByte() << 32) | ((long)ReadByte() << 24) | ((long)ReadByte() << 16) | ((long)ReadByte() << 8) | ReadByte();
		}
		return BitConverter.ToDouble(BitConverter.GetBytes(bits), 0);
	}

	public int Skip(int length)
	{
		// The target is checked only once the end is known. Before that, position may pass count,
		// and the next read fills toward it.
		if (endReached && position + length > count)
		{
			throw new EndOfStreamException();
		}
		position += length;
		return length;
	}

	public void Flush()
	{
	}

	public void WriteByte(byte value)
	{
		// Every write method throws this same IOException, so the reader can only be read from.
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteInt32(int value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteInt16(int value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteUInt16(int value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteInt64(long value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteSingle(float value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}

	public void WriteDouble(double value)
	{
		throw new IOException(EmbeddedStrings.GetString(-1352020356));
	}
}
