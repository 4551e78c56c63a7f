/*
 * Plain holder pairing a TreeNode owner with an integer index.
 */
#nullable disable

internal sealed class Binding3
{
    public TreeNode Owner;

    public int Index;
}
