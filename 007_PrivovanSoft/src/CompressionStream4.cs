/*
 * Stream adapter that passes bytes through a codec on their way between the caller and an inner
 * stream, using one of two codec entry points chosen by the constructor mode. The first Write or
 * Read fixes the direction for the stream's lifetime, and any later call of the other kind throws.
 * Write copies the codec's output to the inner stream in 16384-byte chunks. Read refills the same
 * buffer from the inner stream and lets the codec fill the caller's array. Close drains the codec
 * with code 4, releases it and closes the inner stream unless leaveOpen is set.
 */
using System;
using System.IO;

internal sealed partial class CompressionStream4 : Stream
{
	protected internal int flushMode;

	protected internal bool leaveOpen;

	protected internal byte[] buffer;

	protected internal bool isCompressing;

	protected internal Stream innerStream;

	private bool endOfInput;

	/// <summary>
	/// bqv, bqw and C hold the codec's input array, offset and remaining count, and U, b and D hold
	/// its output array, offset and remaining space; each caller sets them before every codec call.
	/// </summary>
	protected internal CodecState codec = new CodecState();

	protected internal readonly int bufferSize = 16384;

	protected internal readonly int headerSize = 128;

	protected internal CompressionState state = CompressionState.Undefined;

	protected internal byte[] singleByte = new byte[1];

	public CompressionStream4(Stream stream, ByteBufferPool mode, BufferMode level, bool noWrap, bool leaveOpen)
	{
		this.flushMode = 0;
		this.buffer = new byte[bufferSize];
		innerStream = stream;
		this.leaveOpen = leaveOpen;
		// isCompressing decides which codec entry point Write, Read and Finish call later.
		if (mode == ByteBufferPool.Decompress)
		{
			codec.Z(noWrap);
			isCompressing = false;
		}
		else
		{
			codec.Z(level, noWrap);
			isCompressing = true;
		}
	}

	public override void WriteByte(byte value)
	{
		singleByte[0] = value;
		Write(singleByte, 0, 1);
	}

	public override void Write(byte[] data, int offset, int count)
	{
		if (state == CompressionState.Undefined)
		{
			state = CompressionState.Writer;
		}
		if (state != CompressionState.Writer)
		{
			throw new OperationException(EmbeddedStrings.GetString(-1351908339));
		}
		if (count != 0)
		{
			codec.bqv = data;
			codec.bqw = offset;
			codec.C = count;
			// Each pass gives the codec the empty buffer and writes the buffer.Length - D bytes it
			// produced. The loop repeats while input remains or while the buffer came back full (D
			// == 0), because more output may still be waiting.
			do
			{
				codec.U = buffer;
				codec.b = 0;
				codec.D = buffer.Length;
				int num = (isCompressing ? codec.u(flushMode) : codec.Z(flushMode));
				// Codes 0 and 1 are accepted, and any other code throws with the codec's message M
				// appended.
				if (num != 0 && num != 1)
				{
					throw new OperationException(((isCompressing ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124)) + EmbeddedStrings.GetString(-1351901436)) + codec.M);
				}
				innerStream.Write(buffer, 0, buffer.Length - codec.D);
			}
			while (!(codec.C <= 0) || codec.D == 0);
		}
	}

	/// <summary>
	/// Does nothing unless the stream was written to. It repeats the codec call with code 4 until
	/// the output no longer fills the buffer, skips empty writes, and then flushes the inner
	/// stream.
	/// </summary>
	private void Finish()
	{
		if (state != CompressionState.Writer)
		{
			return;
		}
		do
		{
			codec.U = buffer;
			codec.b = 0;
			codec.D = buffer.Length;
			int num = (isCompressing ? codec.u(4) : codec.Z(4));
			if (num != 1 && num != 0)
			{
				throw new OperationException(((isCompressing ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124)) + EmbeddedStrings.GetString(-1351901436)) + codec.M);
			}
			if (buffer.Length - codec.D > 0)
			{
				innerStream.Write(buffer, 0, buffer.Length - codec.D);
			}
		}
		while (!(codec.C <= 0) || codec.D == 0);
		Flush();
	}

	private void End()
	{
		if (codec != null)
		{
			if (isCompressing)
			{
				codec.u();
			}
			else
			{
				codec.Z();
			}
			// Setting codec to null makes a second End call do nothing.
			codec = null;
		}
	}

	public override void Close()
	{
		if (innerStream == null)
		{
			// innerStream is set to null at the end of Close, so any later Close returns here.
			return;
		}
		try
		{
			Finish();
		}
		catch (IOException)
		{
			throw;
		}
		finally
		{
			End();
			if (!leaveOpen)
			{
				innerStream.Close();
			}
			innerStream = null;
		}
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		innerStream.SetLength(value);
	}

	public override int Read(byte[] data, int offset, int count)
	{
		if (state == CompressionState.Undefined)
		{
			state = CompressionState.Reader;
			// With no pending input, the first pass is forced to fill the buffer from the inner
			// stream.
			codec.C = 0;
		}
		if (state != CompressionState.Reader)
		{
			throw new OperationException(EmbeddedStrings.GetString(-1351907799));
		}
		if (!innerStream.CanRead)
		{
			throw new OperationException(EmbeddedStrings.GetString(-1351907829));
		}
		if (count == 0)
		{
			return 0;
		}
		codec.U = data;
		codec.b = offset;
		codec.D = count;
		codec.bqv = buffer;
		int num;
		do
		{
			if (codec.C == 0 && !endOfInput)
			{
				codec.bqw = 0;
				codec.C = BinaryHelpers.ReadStream(innerStream, buffer, 0, buffer.Length);
				// ReadStream returns -1 when the inner data runs out, and after that no refill
				// happens.
				if (codec.C == -1)
				{
					codec.C = 0;
					endOfInput = true;
				}
			}
			num = (isCompressing ? codec.u(flushMode) : codec.Z(flushMode));
			// At end of input, code -5 reports no progress and returns zero.
			if (endOfInput && num == -5)
			{
				return 0;
			}
			if (num != 0 && num != 1)
			{
				throw new OperationException(((isCompressing ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124)) + EmbeddedStrings.GetString(-1351901436)) + codec.M);
			}
			// Returns zero when the stream ended or finished without producing any byte for this
			// call.
			if ((endOfInput || num == 1) && codec.D == count)
			{
				return 0;
			}
		}
		while (codec.D == count && num == 0);
		// The loop runs until the codec has produced output or has returned 1. For example, a
		// count of 100 that leaves D at 40 returns 60.
		return count - codec.D;
	}

	public override bool CanRead => innerStream.CanRead;

	public override bool CanSeek => innerStream.CanSeek;

	public override bool CanWrite => innerStream.CanWrite;

	public override long Length => innerStream.Length;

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
}
