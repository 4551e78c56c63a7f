/*
 * Moves raw byte runs between caller buffers and the shared Context buffer, allowing duplicates,
 * nulls and empty values. The null, empty and duplicate checks copy bytes out of the buffer, the
 * whitespace, trailing and leading checks copy bytes in, and DefaultSize only moves the positions;
 * the plane argument is not used by any of them. Capacity works as the buffer offset, and Mark is
 * decreased by reads and increased by writes.
 */
using System;

internal sealed class RingBufferAdapter : ValidationRuleBase
{
	public RingBufferAdapter(BufferedStreamReader reader, CompressionKind kind, string name) : base(reader, kind, name)
	{
	}
	public override bool AllowsDuplicates()
	{
		return true;
	}
	public override bool AllowsNull()
	{
		return true;
	}
	public override bool AllowsEmpty()
	{
		return true;
	}
	public override bool CheckBytesNull(byte[] buffer, int offset, int count, short plane)
	{
		return this.ReadBytes(buffer, offset, count, plane);
	}
	public override bool CheckBytesEmpty(byte[] buffer, int offset, int count, short plane)
	{
		return this.ReadBytes(buffer, offset, count, plane);
	}
	public override bool CheckBytesDuplicate(byte[] buffer, int offset, int count, short plane)
	{
		return this.ReadBytes(buffer, offset, count, plane);
	}
	public override bool CheckBytesWhitespace(byte[] buffer, int offset, int count, short plane)
	{
		return this.WriteBytes(buffer, offset, count, plane);
	}
	public override bool CheckBytesTrailing(byte[] buffer, int offset, int count, short plane)
	{
		return this.WriteBytes(buffer, offset, count, plane);
	}
	public override bool CheckBytesLeading(byte[] buffer, int offset, int count, short plane)
	{
		return this.WriteBytes(buffer, offset, count, plane);
	}
	public override bool DefaultSize(int count)
	{
		// Skips count items of Position bytes each without copying, e.g. count 3 with Position 4
		// moves Capacity up by 12 and Mark down by 12.
		this.Context.Capacity += count * this.Context.Position;
		this.Context.Mark -= count * this.Context.Position;
		return true;
	}
	/// <summary>
	/// Copies in chunks capped so Mark never passes Length, e.g. Length 100, Mark 90, count 25
	/// copies 10 bytes first; when Mark reaches Length FlushData runs, and if it fails the write
	/// stops with false.
	/// </summary>
	private bool WriteBytes(byte[] buffer, int offset, int count, short plane)
	{
		while (count > 0)
		{
			int chunk = count;
			if (this.Context.Mark + chunk > this.Context.Length)
			{
				chunk = this.Context.Length - this.Context.Mark;
			}
			Buffer.BlockCopy(buffer, offset, this.Context.Buffer, this.Context.Capacity, chunk);
			this.Context.Capacity += chunk;
			this.Context.Mark += chunk;
			offset += chunk;
			count -= chunk;
			if (this.Context.Mark >= this.Context.Length && !this.Context.FlushData())
			{
				return false;
			}
		}

		return true;
	}
	private bool ReadBytes(byte[] buffer, int offset, int count, short plane)
	{
		// Fails with a reported error when fewer than count bytes are left in Mark; in that case
		// nothing is copied and neither position moves.
		if (this.Context.Mark < count)
		{
			BufferedStreamReader.ReportError(this.Context, this.Context.Tag, this.Context.EntryName, EmbeddedStrings.GetString(-1352095041), new object[]
			{
				this.Context.EntryCount
			});
			return false;
		}
		Buffer.BlockCopy(this.Context.Buffer, this.Context.Capacity, buffer, offset, count);
		this.Context.Capacity += count;
		this.Context.Mark -= count;
		return true;
	}
}
