/// <summary>
/// Binary tree node holding an int value, a flag, and a child, bounds and attributes for each side.
/// </summary>
internal sealed class TreeNode4
{
    public int Value;
    public bool Flag;
    public TreeNode4 Left;
    public TreeNode4 Right;
    public BoundsRange LeftBounds;
    public BoundsRange RightBounds;
    public TreeNode LeftAttributes;
    public TreeNode RightAttributes;
}
