/*
 * Abstract quad-tree node covering the half-open rectangle from X to X+Width and from Y to
 * Y+Height, with four child links. FindLeaf rejects points outside that range. It then descends,
 * using the bottomRight child's X and Y as the split point, until it reaches a node without
 * children.
 */
using System;

internal abstract class QuadTreeNode
{
    protected internal QuadTreeNode topLeft;

    protected internal QuadTreeNode topRight;

    protected internal QuadTreeNode bottomLeft;

    protected internal QuadTreeNode bottomRight;

    protected internal bool HasChildren;

    public int X;

    public int Y;

    public int Width;

    public int Height;

    public QuadTreeNode(int x, int y, int width, int height)
    {
        this.X = x;
        this.Y = y;
        this.Width = width;
        this.Height = height;
    }

    public virtual QuadTreeNode FindLeaf(int x, int y)
    {
        if (x < this.X || y < this.Y || x >= this.X + this.Width || y >= this.Y + this.Height)
        {
            throw new ArgumentException();
        }
        QuadTreeNode node = this;
        // bottomRight must exist whenever HasChildren is set. For a split at (50,50), the point
        // (60,10) has x ≥ 50 and y < 50, so it goes to bottomLeft; (10,60) goes to topRight.
        while (node.HasChildren)
        {
            QuadTreeNode pivot = node.bottomRight;
            if (x >= pivot.X)
            {
                if (y >= pivot.Y)
                {
                    node = node.bottomRight;
                }
                else
                {
                    node = node.bottomLeft;
                }
            }
            else if (y >= pivot.Y)
            {
                node = node.topRight;
            }
            else
            {
                node = node.topLeft;
            }
        }
        return node;
    }
}
