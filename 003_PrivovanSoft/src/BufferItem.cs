/// <summary>
/// The indexer reads buffers[index] directly, or buffers[indices[index + offset]] when indices is
/// set by Initialize.
/// </summary>
internal sealed class BufferItem
{
	private byte[][] buffers;

	private int[] indices;

	private int offset;

	public byte[] this[int index] => (this.indices != null) ? this.buffers[this.indices[index + this.offset]] : this.buffers[index];

	public void Initialize(byte[][] buffers, int[] indices, int offset)
	{
		this.buffers = buffers;
		this.indices = indices;
		this.offset = offset;
	}
}
