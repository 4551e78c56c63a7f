/// <summary>
/// Describes a slice of a byte array by offset and count, with required and last flags and an
/// optional ByteFormat, all fixed at construction. The array reference is stored as given, and
/// GetData returns the whole array, so callers must apply the offset and count themselves.
/// </summary>
internal sealed class ByteSegment
{
	private readonly byte[] data;

	private readonly bool required;

	private readonly bool last;

	private readonly int offset;

	private readonly int count;

	private readonly ByteFormat? format;

	public ByteSegment(byte[] data, int offset, int count, bool required, bool last = false, ByteFormat? format = null)
	{
		this.data = data;
		this.required = required;
		this.last = last;
		this.offset = offset;
		this.count = count;
		this.format = format;
	}

	public bool IsRequired()
	{
		return required;
	}

	public bool IsLast()
	{
		return last;
	}

	public int GetOffset()
	{
		return offset;
	}

	public int GetCount()
	{
		return count;
	}

	public ByteFormat? GetFormat()
	{
		return format;
	}

	public byte[] GetData()
	{
		return data;
	}
}
