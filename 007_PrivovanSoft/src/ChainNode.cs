/// <summary>
/// Singly linked node pairing a long timestamp with left and right tree nodes.
/// </summary>
internal sealed class ChainNode
{
	public long Timestamp;

	public TreeNode Left;

	public TreeNode Right;

	public ChainNode Next;
}
