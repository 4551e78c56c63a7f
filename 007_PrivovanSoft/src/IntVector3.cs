/// <summary>
/// Mutable reference type, so every holder of an instance sees field changes.
/// </summary>
internal sealed class IntVector3
{
	public int X;

	public int Y;

	public int Z;

	public IntVector3(int x, int y, int z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	public IntVector3()
	{
		X = 0;
		Y = 0;
		Z = 0;
	}
}
