/// <summary>
/// Bag of index fields, including five slot indices, every one starting at -1.
/// </summary>
internal sealed class LayoutIndices
{
	public int ObjectIndex = -1;

	public int GenerationIndex = -1;

	public int StreamIndex = -1;

	public int RevisionIndex = -1;

	public int[] SlotIndices = new int[5] { -1, -1, -1, -1, -1 };

	public int ParentIndex = -1;

	public int FirstChildIndex = -1;

	public int LastChildIndex = -1;
}
