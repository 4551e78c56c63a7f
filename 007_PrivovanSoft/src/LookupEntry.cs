/// <summary>
/// Holds a name with start, end and parent indices, all -1 until callers assign them.
/// </summary>
internal sealed class LookupEntry
{
	public string Name;

	public int StartIndex;

	public int EndIndex;

	public int ParentIndex;

	public LookupEntry(string name)
	{
		Name = name;
		ParentIndex = -1;
		EndIndex = -1;
		StartIndex = -1;
	}
}
