/*
 * Plain record of public fields: seven longs, a ratio, a FillMode, an owner, four ints and seven
 * TreeNode links. It has no behaviour, and the empty constructor leaves every field at its default
 * value.
 */
using System.Collections.Concurrent;
internal sealed class TreeNode
{
    public long startOffset;
    public long endOffset;
    public long size;
    public long weight;
    public long total;
    public long limit;
    public double ratio;
    public long marker;
    public FillMode kind;
    public W1 owner;
    public int depth;
    public int rank;
    public int order;
    public int flags;
    public TreeNode parent;
    public TreeNode firstChild;
    public TreeNode nextSibling;
    public TreeNode previous;
    public TreeNode left;
    public TreeNode right;
    public TreeNode root;

    public TreeNode()
    {
    }
}
