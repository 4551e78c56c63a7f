/*
 * Immutable description of a slice of a byte array: the array, a start offset and a length, with
 * primary and optional flags and a nullable filter type, all read back through getters.
 */
#nullable disable

internal sealed class ByteChunk
{
	public ByteChunk(byte[] data, int offset, int length, bool primary, bool optional = false, FilterType? filter = default)
	{
		// The array is kept by reference, so later changes by the caller show through GetData.
		this.data = data;
		this.primary = primary;
		this.optional = optional;
		this.offset = offset;
		this.length = length;
		this.filter = filter;
	}

	public bool IsPrimary()
	{
		return this.primary;
	}

	public bool IsOptional()
	{
		return this.optional;
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public int GetLength()
	{
		return this.length;
	}

	public FilterType? GetFilter()
	{
		return this.filter;
	}

	public byte[] GetData()
	{
		return this.data;
	}

	private readonly byte[] data;

	private readonly bool primary;

	private readonly bool optional;

	private readonly int offset;

	private readonly int length;

	private readonly FilterType? filter;
}
