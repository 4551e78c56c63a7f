/*
 * Represents one rectangle in a quad-tree split of a region; subclasses supply how parents and
 * children are reached and created. The constructor builds a chain of nodes, one per level.
 * Subdivide gives a node's four children their origin, size, depth and Level, plus a Morton code
 * equal to the parent's code times four plus the child index. The navigation methods depend on
 * that layout: GetAdjacent and GetNext walk leaves in child-index order, FindLeaf descends by
 * coordinates, and FindNode moves to a given Level. Subdivide makes GetPrimaryChild the top-left,
 * GetFirstChild the top-right, GetSecondChild the bottom-left and GetThirdChild the bottom-right
 * quadrant.
 */
using System;

internal abstract partial class QuadTreeNode2
{
    // Fields
    public bool HasChildren = false;
    public int ChildIndex;
    public int Depth;
    public int Level;
    public GridPosition Payload;
    public int NodeLevel;
    public int MortonCode;
    public int MidX;
    public int MidY;
    public int X;
    public int Y;
    public int Width;
    public int Height;
    public int Ordinal;
    public int Index;

    // Constructors
    public QuadTreeNode2()
    {
    }

    /// <summary>
    /// Each pass asks CreateChild for a node and continues from it. Sizes are picked at index
    /// node.Level - 1, clamped to the last entry: with two entries, node.Level 5 gives index 1 and
    /// node.Level 1 gives index 0. Both arrays must therefore be non-empty.
    /// </summary>
    public QuadTreeNode2(int width, int height, int midX, int midY, int levels, IDimensions[] firstSizes, IDimensions[] secondSizes)
    {
        this.Width = width;
        this.Height = height;
        this.MidX = midX;
        this.MidY = midY;
        this.Level = levels;
        QuadTreeNode2 node = this;
        for (int i = 0; i < levels; i++)
        {
            int firstIndex = ((node.Level <= firstSizes.Length) ? (node.Level - 1) : (firstSizes.Length - 1));
            int secondIndex = ((node.Level <= secondSizes.Length) ? (node.Level - 1) : (secondSizes.Length - 1));
            node = node.CreateChild(firstSizes[firstIndex], secondSizes[secondIndex]);
        }
    }

    // Methods
    public abstract QuadTreeNode2 GetFirstChild();

    /// <summary>
    /// Returns null for the root (Depth 0) or when the parents run out. Otherwise it climbs past
    /// ancestors sharing this node's Level, takes the first child of the first ancestor that
    /// differs, and descends through primary children to a leaf.
    /// </summary>
    public virtual QuadTreeNode2 GetNext()
    {
        if (this.Depth == 0)
        {
            return null;
        }
        QuadTreeNode2 node = this;
        do
        {
            node = node.GetParent();
            if (node == null)
            {
                return null;
            }
        }
        while (node.Level == this.Level);
        node = node.GetFirstChild();
        while (node.HasChildren)
        {
            node = node.GetPrimaryChild();
        }
        return node;
    }

    protected internal virtual void Subdivide()
    {
        QuadTreeNode2 topLeft = this.GetPrimaryChild();
        QuadTreeNode2 topRight = this.GetFirstChild();
        QuadTreeNode2 bottomLeft = this.GetSecondChild();
        QuadTreeNode2 bottomRight = this.GetThirdChild();
        topLeft.Depth = this.Depth + 1;
        // The top-left child rounds the halved coordinate up: with MidX 5 and Width 11 it gets
        // MidX 3 and Width ((5+11+1)>>1) - 3 = 5.
        topLeft.MidX = this.MidX + 1 >> 1;
        topLeft.MidY = this.MidY + 1 >> 1;
        topLeft.X = this.X;
        topLeft.Y = this.Y;
        topLeft.Width = (this.MidX + this.Width + 1 >> 1) - topLeft.MidX;
        topLeft.Height = (this.MidY + this.Height + 1 >> 1) - topLeft.MidY;
        // Only the top-left child of a node whose ChildIndex is 0 drops one Level; every other
        // child keeps the parent's Level, which is what GetNext, GetAdjacent and FindNode compare.
        topLeft.Level = ((this.ChildIndex == 0) ? (this.Level - 1) : this.Level);
        topLeft.NodeLevel = this.NodeLevel;
        // A parent code of 3 gives the four children codes 12, 13, 14 and 15.
        topLeft.MortonCode = this.MortonCode << 2;
        topRight.ChildIndex = 1;
        topRight.Depth = topLeft.Depth;
        // The top-right child rounds down: MidX 5 gives 2 and Width (16>>1) - 2 = 6. The two
        // halves always add up to the parent's width, here 5 + 6 = 11.
        topRight.MidX = this.MidX >> 1;
        topRight.MidY = topLeft.MidY;
        // The right half starts where the left half ends, so the quadrants tile the parent with no
        // gap or overlap.
        topRight.X = this.X + topLeft.Width;
        topRight.Y = this.Y;
        topRight.Width = (this.MidX + this.Width >> 1) - topRight.MidX;
        topRight.Height = topLeft.Height;
        topRight.Level = this.Level;
        // NodeLevel rises by 0, 1, 1 and 2 across the four children.
        topRight.NodeLevel = this.NodeLevel + 1;
        topRight.MortonCode = (this.MortonCode << 2) + 1;
        bottomLeft.ChildIndex = 2;
        bottomLeft.Depth = topLeft.Depth;
        bottomLeft.MidX = topLeft.MidX;
        bottomLeft.MidY = this.MidY >> 1;
        bottomLeft.X = this.X;
        bottomLeft.Y = this.Y + topLeft.Height;
        bottomLeft.Width = topLeft.Width;
        bottomLeft.Height = (this.MidY + this.Height >> 1) - bottomLeft.MidY;
        bottomLeft.Level = this.Level;
        bottomLeft.NodeLevel = this.NodeLevel + 1;
        bottomLeft.MortonCode = (this.MortonCode << 2) + 2;
        bottomRight.ChildIndex = 3;
        bottomRight.Depth = topLeft.Depth;
        bottomRight.MidX = topRight.MidX;
        bottomRight.MidY = bottomLeft.MidY;
        bottomRight.X = topRight.X;
        bottomRight.Y = bottomLeft.Y;
        bottomRight.Width = topRight.Width;
        bottomRight.Height = bottomLeft.Height;
        bottomRight.Level = this.Level;
        bottomRight.NodeLevel = this.NodeLevel + 2;
        bottomRight.MortonCode = (this.MortonCode << 2) + 3;
    }

    /// <summary>
    /// Valid only on leaves; it returns the next leaf in child-index order. A first, second or
    /// third child moves to its following sibling, and the first child does so only when its parent
    /// shares its Level. A last child instead climbs to the next ancestor that is not a last child,
    /// steps to that ancestor's next sibling, and descends to its top-left leaf.
    /// </summary>
    public virtual QuadTreeNode2 GetAdjacent()
    {
        if (this.HasChildren)
        {
            throw new ArgumentException();
        }
        switch (this.ChildIndex)
        {
            case 0:
                {
                    QuadTreeNode2 parent = this.GetParent();
                    if (parent == null || parent.Level != this.Level)
                    {
                        return null;
                    }
                    return parent.GetFirstChild();
                }
            case 1:
                return this.GetParent().GetSecondChild();
            case 2:
                return this.GetParent().GetThirdChild();
            case 3:
                {
                    QuadTreeNode2 node = this.GetParent();
                    // The climb stops at a node whose ChildIndex is 0, 1 or 2. The constructed
                    // root keeps ChildIndex 0, so the bottom-right leaf of the whole tree reaches
                    // case 0 and gets null when no parent exists.
                    while (node.ChildIndex == 3)
                    {
                        node = node.GetParent();
                    }
                    switch (node.ChildIndex)
                    {
                        case 0:
                            {
                                node = node.GetParent();
                                if (node == null || node.Level != this.Level)
                                {
                                    return null;
                                }
                                node = node.GetFirstChild();
                                break;
                            }
                        case 1:
                            node = node.GetParent().GetSecondChild();
                            break;
                        case 2:
                            node = node.GetParent().GetThirdChild();
                            break;
                        default:
                            throw new Exception(EmbeddedStrings.GetString(-1351898751));
                    }
                    while (node.HasChildren)
                    {
                        node = node.GetPrimaryChild();
                    }
                    return node;
                }
            default:
                throw new Exception(EmbeddedStrings.GetString(-1351898751));
        }
    }

    /// <summary>
    /// Requires 0 &lt;= level &lt;= this.Level. The search starts from the parent unless MortonCode
    /// is 0, then walks down primary children while Level is above level and up parents while below
    /// it. Only codes 1, 2 and 3 select a child of the node reached; any other code returns that
    /// node itself.
    /// </summary>
    public virtual QuadTreeNode2 FindNode(int level, int code)
    {
        QuadTreeNode2 node = this;
        if (level > node.Level || level < 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351898662));
        }
        if (level == node.Level && code == node.MortonCode)
        {
            return node;
        }
        if (node.MortonCode != 0)
        {
            node = node.GetParent();
        }
        while (node.Level > level)
        {
            node = node.GetPrimaryChild();
        }
        while (node.Level < level)
        {
            node = node.GetParent();
        }
        switch (code)
        {
            case 1:
                return node.GetFirstChild();
            case 2:
                return node.GetSecondChild();
            case 3:
                return node.GetThirdChild();
        }
        return node;
    }

    /// <summary>
    /// A point outside the node throws ArgumentException. At each step the bottom-right child's
    /// origin is the split point: with the split at (5,4), the point (6,2) goes to the top-right
    /// child.
    /// </summary>
    public virtual QuadTreeNode2 FindLeaf(int x, int y)
    {
        if (x < this.X || y < this.Y || x >= this.X + this.Width || y >= this.Y + this.Height)
        {
            throw new ArgumentException();
        }
        QuadTreeNode2 node = this;
        while (node.HasChildren)
        {
            QuadTreeNode2 corner = node.GetThirdChild();
            if (x < corner.X)
            {
                if (y < corner.Y)
                {
                    node = node.GetPrimaryChild();
                }
                else
                {
                    node = node.GetSecondChild();
                }
            }
            else if (y < corner.Y)
            {
                node = node.GetFirstChild();
            }
            else
            {
                node = node.GetThirdChild();
            }
        }
        return node;
    }

    public override string ToString()
    {
        // A null Payload appends nothing, because concatenating null adds an empty string.
        return EmbeddedStrings.GetString(-1351898640) + this.Width.ToString() + EmbeddedStrings.GetString(-1352131484) + this.Height.ToString() + EmbeddedStrings.GetString(-1351898647) + this.X.ToString() + EmbeddedStrings.GetString(-1352131462) + this.Y.ToString() + EmbeddedStrings.GetString(-1351899107) + this.MidX.ToString() + EmbeddedStrings.GetString(-1351899122) + this.MidY.ToString() + EmbeddedStrings.GetString(-1352131501) + this.MortonCode.ToString() + EmbeddedStrings.GetString(-1351899133) + this.ChildIndex.ToString() + EmbeddedStrings.GetString(-1351899086) + this.HasChildren.ToString() + EmbeddedStrings.GetString(-1351899097) + this.Depth.ToString() + EmbeddedStrings.GetString(-1351899047) + this.Level.ToString() + EmbeddedStrings.GetString(-1351899064) + this.Ordinal.ToString() + EmbeddedStrings.GetString(-1351899015) + this.Index.ToString() + EmbeddedStrings.GetString(-1351899034) + this.Payload?.ToString();
    }

    public abstract QuadTreeNode2 GetSecondChild();

    public abstract QuadTreeNode2 GetThirdChild();

    /// <summary>
    /// The constructor calls this once per level with the sizes chosen for that level and continues
    /// from the node it returns.
    /// </summary>
    protected internal abstract QuadTreeNode2 CreateChild(IDimensions first, IDimensions second);
}
