/*
 * Provides seven iterators, each following a single link from node to node until it reaches null:
 * the fields gpo, gpp and gpq, or the methods gpx(), gpu(), gpw() and gpt(). With includeSelf
 * true, the walk starts at this node; with false, it starts at the first link.
 */
using System.Collections.Generic;

internal abstract partial class TreeNode
{
    /// <summary>
    /// Yielding this node first and then looping from gpo gives the same start rule as the other
    /// six iterators.
    /// </summary>
    internal IEnumerable<TreeNode> NextSiblings(bool includeSelf = true)
    {
        if (includeSelf)
        {
            yield return this;
        }
        for (TreeNode node = this.gpo; node != null; node = node.gpo)
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> ParentChain(bool includeSelf = true)
    {
        // With includeSelf false and gpx() null, the sequence is empty.
        for (TreeNode node = includeSelf ? this : this.gpx(); node != null; node = node.gpx())
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> ChildChain(bool includeSelf = true)
    {
        for (TreeNode node = includeSelf ? this : this.gpu(); node != null; node = node.gpu())
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> PrevSiblings(bool includeSelf = true)
    {
        for (TreeNode node = includeSelf ? this : this.gpp; node != null; node = node.gpp)
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> LeftChain(bool includeSelf = true)
    {
        for (TreeNode node = includeSelf ? this : this.gpq; node != null; node = node.gpq)
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> RightChain(bool includeSelf = true)
    {
        for (TreeNode node = includeSelf ? this : this.gpw(); node != null; node = node.gpw())
        {
            yield return node;
        }
    }
    internal IEnumerable<TreeNode> OwnerChain(bool includeSelf = true)
    {
        for (TreeNode node = includeSelf ? this : this.gpt(); node != null; node = node.gpt())
        {
            yield return node;
        }
    }
}
