/// <summary>
/// Holds 64 shorts by index; indexes outside 0 to 63 throw IndexOutOfRangeException.
/// </summary>
internal sealed class ShortTable
{
	internal short[] Values = new short[64];

	public short this[int index]
	{
		get
		{
			return this.Values[index];
		}
		set
		{
			this.Values[index] = value;
		}
	}
}
