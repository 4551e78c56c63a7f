/// <summary>
/// Abstract base for block writers; subclasses set the ready flag that IsReady returns.
/// </summary>
internal abstract class ChunkWriter 
{
	protected bool ready;

	public bool IsReady()
	{
		return this.ready;
	}

	public abstract void Flush();

	public abstract void WriteBlock(BufferItem[] items, ref int itemIndex, int itemCount, byte[][] blocks, ref int blockIndex, int blockCount);
}
