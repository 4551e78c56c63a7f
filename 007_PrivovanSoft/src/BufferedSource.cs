/// <summary>
/// Base for sources that hold their bytes in a fixed array sized at construction.
/// </summary>
internal abstract class BufferedSource
{
	protected internal byte[] data;

	public abstract int ReadCount();

	protected internal BufferedSource(int size)
	{
		this.data = new byte[size];
	}

	public virtual byte GetByte(int index)
	{
		// Out-of-range indexes throw from the array access.
		return this.data[index];
	}
}
