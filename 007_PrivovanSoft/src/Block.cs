/// <summary>
/// Holds one Rectangle; GetOrientation returns what SetValue stored.
/// </summary>
internal sealed class Block : SegmentChain
{
	private Rectangle value;
	public Block() : base(null, ConfigKind.Block)
	{
	}
	public Rectangle GetOrientation()
	{
		return this.value;
	}
	public void SetValue(Rectangle value)
	{
		this.value = value;
	}
}
