/*
 * Collects bytes in a 4096-byte buffer and writes the buffer to a stream each time it fills. Start
 * must run before any writing, because it creates the buffer and hands it to the base sink. Finish
 * writes the partly filled tail and then flushes the stream.
 */
using System;
using System.IO;

#nullable disable

internal sealed class BufferedStreamWriter : ByteSink
{
	public BufferedStreamWriter(ImageHeader4 owner, Stream stream)
	{
		this.owner = owner;
		this.stream = stream;
	}

	public override void Start()
	{
		this.buffer = new byte[4096];
		this.Initialize(this.buffer, 0);
	}

	public override bool FlushBuffer()
	{
		this.WriteBuffer(this.buffer.Length);
		this.Initialize(this.buffer, 0);
		return true;
	}

	public override void Finish()
	{
		// Remaining is the unused space, so the filled count is length minus remaining; for
		// example, 100 bytes left means 3996 are written.
		int num = this.buffer.Length - this.Remaining();
		if (num > 0)
		{
			this.WriteBuffer(num);
		}
		this.stream.Flush();
	}

	private void WriteBuffer(int count)
	{
		// Write failures of these three kinds are not rethrown; each is reported to the owner with
		// code 30 and the exception message, then sent as code 30.
		try
		{
			this.stream.Write(this.buffer, 0, count);
		}
		catch (IOException ex)
		{
			this.owner.SendTo(0, (ErrorCode)30, new object[]
			{
				ex.Message
			});
			((ProcessorBase2)this.owner).Send((ErrorCode)30);
		}
		catch (NotSupportedException ex2)
		{
			this.owner.SendTo(0, (ErrorCode)30, new object[]
			{
				ex2.Message
			});
			((ProcessorBase2)this.owner).Send((ErrorCode)30);
		}
		catch (ObjectDisposedException ex3)
		{
			this.owner.SendTo(0, (ErrorCode)30, new object[]
			{
				ex3.Message
			});
			((ProcessorBase2)this.owner).Send((ErrorCode)30);
		}
	}

	private ImageHeader4 owner;

	private Stream stream;

	private byte[] buffer;
}
