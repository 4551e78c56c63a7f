/// <summary>
/// Holds an enabled flag, a count and an IntVector3 array exactly as passed in. count is not
/// checked against the array length.
/// </summary>
sealed class ItemGroup3
{
	public bool isEnabled;

	public int count;

	public IntVector3[] items;

	public ItemGroup3(bool isEnabled, int count, IntVector3[] items)
	{
		this.isEnabled = isEnabled;
		this.count = count;
		this.items = items;
	}
}
