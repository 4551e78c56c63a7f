/*
 * Presents a CompressionStream4 as a forward-only Stream. Read, Write, Flush and Close go straight
 * to the inner object, and CanRead and CanWrite come from its inner stream. Length, Position, Seek
 * and SetLength throw NotSupportedException. The extra getters and setters read or replace the
 * inner buffer, its flushMode field and two fields of its codec directly.
 */
using System;
using System.IO;

internal sealed class BufferStreamAdapter : Stream
{
	internal CompressionStream4 Inner;

	/// <summary>
	/// Same as the four-argument constructor with BufferMode.Default.
	/// </summary>
	public BufferStreamAdapter(Stream stream, ByteBufferPool pool, bool leaveOpen)
		: this(stream, pool, BufferMode.Default, leaveOpen)
	{
	}

	public BufferStreamAdapter(Stream stream, ByteBufferPool pool, BufferMode mode, bool leaveOpen)
	{
		this.Inner = new CompressionStream4(stream, pool, mode, true, leaveOpen);
	}

	public int GetBufferSize()
	{
		// Returns the inner flushMode field rather than the buffer length; GetCapacity gives the
		// length.
		return this.Inner.flushMode;
	}

	public void SetBufferSize(int value)
	{
		this.Inner.flushMode = value;
	}

	public int GetCapacity()
	{
		return this.Inner.buffer.Length;
	}

	public void SetCapacity(int value)
	{
		// A capacity below the inner headerSize throws OperationException, and the current buffer
		// stays in place.
		if (value < this.Inner.headerSize)
		{
			throw new OperationException(EmbeddedStrings.GetString(-1352006354));
		}
		// A new zero-filled array replaces the buffer, so any bytes held in the old array are no
		// longer reachable through it.
		this.Inner.buffer = new byte[value];
	}

	public long GetWritePosition()
	{
		return this.Inner.codec.y;
	}

	public long GetReadPosition()
	{
		return this.Inner.codec.t;
	}

	public override void Close()
	{
		this.Inner.Close();
	}

	public override bool CanRead
	{
		get
		{
			return this.Inner.innerStream.CanRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			// Fixed at false, to match the Seek and Position members that throw.
			return false;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return this.Inner.innerStream.CanWrite;
		}
	}

	public override void Flush()
	{
		this.Inner.Flush();
	}

	public override long Length
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	public override long Position
	{
		get
		{
			throw new NotSupportedException();
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return this.Inner.Read(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		this.Inner.Write(buffer, offset, count);
	}
}
