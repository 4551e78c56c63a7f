/*
 * Stream wrapper that passes bytes through the transform field in one direction, fixed at
 * construction: reads go through transform.Z and writes through transform.u. Seeking, Length and
 * Position always throw NotSupportedException.
 */
using System;
using System.IO;

internal sealed class TransformStream : Stream
{
	private Bu transform;

	private Stream inner;

	private da mode;

	public TransformStream(Stream inner, Bu transform, da mode)
	{
		this.transform = transform;
		this.inner = inner;
		this.mode = mode;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (this.mode == da.Write)
			throw new NotSupportedException();
		// A fresh chunk per call holds what the inner stream returned, and only the first read
		// bytes of the transformed result are copied into buffer at offset.
		byte[] chunk = new byte[count];
		int read = this.inner.Read(chunk, 0, count);
		byte[] transformed = this.transform.Z(chunk, read);
		for (int index = 0; index < read; ++index)
			buffer[offset + index] = transformed[index];
		return read;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (this.mode == da.Read)
			throw new NotSupportedException();
		byte[] chunk = (byte[]) null;
		byte[] transformed;
		// A nonzero offset copies the segment into a new array; otherwise the caller's buffer is
		// passed on together with count.
		if (offset != 0)
		{
			chunk = new byte[count];
			for (int index = 0; index < count; ++index)
				chunk[index] = buffer[offset + index];
		}
		else
			chunk = buffer;
		transformed = this.transform.u(chunk, count);
		// The whole transformed array is written, so the inner stream may receive a byte count
		// different from count.
		this.inner.Write(transformed, 0, transformed.Length);
	}

	public override bool CanRead => this.mode == da.Read;

	public override bool CanSeek => false;

	public override bool CanWrite => this.mode == da.Write;

	public override void Flush()
	{
	}

	public override long Length => throw new NotSupportedException();

	public override long Position
	{
		get => throw new NotSupportedException();
		set => throw new NotSupportedException();
	}

	public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

	public override void SetLength(long value) => throw new NotSupportedException();
}
