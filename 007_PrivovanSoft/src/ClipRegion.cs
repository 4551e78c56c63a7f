/// <summary>
/// Fills rectangles, grouped by level, with one value in the int array returned by state.LzFgZ().
/// The constructor counts how many slots sit on each level. On the first use of a level, Process
/// clips that level's rectangles to a node's area and passes them to a new TileQuadrant. TryProcess
/// then calls FindLeaf on that quadrant with the state's origin, clamps the leaf's edges to the
/// state's width and height, and writes the value into every covered cell. The dirty flag set by
/// Process lets TryProcess return false without drawing when no slot overlapped the node.
/// </summary>
internal sealed class ClipRegion : ChannelBase
{
    private int[] leftEdges;
    private int[] topEdges;
    private int[] rightEdges;
    private int[] bottomEdges;
    /// <summary>
    /// Holds the number of slots on each level, which Process uses to size the edge arrays. Every
    /// slot index must lie in 0..levels-1 or the constructor throws.
    /// </summary>
    private int[] levelCounts;
    private TileQuadrant[] quadrants;

    public ClipRegion(ValueSlot[] slots, int levels) : base(slots, levels)
    {
        int count = slots.Length;
        this.levelCounts = new int[levels];
        this.quadrants = new TileQuadrant[levels];
        for (int i = count - 1; i >= 0; i--)
        {
            this.levelCounts[slots[i].index]++;
        }
    }

    public override bool TryProcess(ChannelState state, QuadTreeNode2 node, int value, int level)
    {
        int index;
        int bottom;
        int right;
        int top;
        int left;
        int width;
        int offset;
        int row;
        int column;
        int span;
        int skip;
        int originX = state.epv;
        int originY = state.u;
        width = state.C;
        int height = state.y;
        int[] pixels = state.LzFgZ();
        left = 0;
        top = 0;
        right = 0;
        bottom = 0;
        // Each level is processed only once; later calls reuse the stored quadrant, so later
        // changes to the slots or the node are not picked up.
        if (!base.flags[level])
        {
            this.Process(node, value, level);
            base.flags[level] = true;
        }
        if (!base.dirty)
        {
            return false;
        }
        TileQuadrant quadrant = (TileQuadrant)this.quadrants[level].FindLeaf(originX, originY);
        int[] lefts = quadrant.leftIndices;
        int[] tops = quadrant.rightIndices;
        int[] rights = quadrant.topIndices;
        int[] bottoms = quadrant.bottomIndices;
        int last = lefts.Length - 1;
        originX -= quadrant.X;
        originY -= quadrant.Y;
        // Leaf edges are shifted into the state's frame and then clamped. Left and top go to
        // 0..width and 0..height, while right and bottom go to -1..width-1 and -1..height-1. A
        // rectangle lying wholly outside therefore gets a span or row count below zero and writes
        // nothing.
        for (index = last; index >= 0; index--)
        {
            left = lefts[index] - originX;
            if (left < 0)
            {
                left = 0;
            }
            else if (left >= width)
            {
                left = width;
            }
            top = tops[index] - originY;
            if (top < 0)
            {
                top = 0;
            }
            else if (top >= height)
            {
                top = height;
            }
            right = rights[index] - originX;
            if (right < 0)
            {
                right = -1;
            }
            else if (right >= width)
            {
                right = width - 1;
            }
            bottom = bottoms[index] - originY;
            if (bottom < 0)
            {
                bottom = -1;
            }
            else if (bottom >= height)
            {
                bottom = height - 1;
            }
            // Filling starts at the bottom-right cell and runs backward; after span+1 writes,
            // subtracting skip lands on the right edge one row up. Example: width 10, left 2,
            // right 4, top 1, bottom 3 gives offset 34, span 2 and skip 7. Row 3 writes cells 34,
            // 33 and 32, then 31-7=24 is row 2, column 4, and three rows are filled in all.
            offset = width * bottom + right;
            span = right - left;
            skip = width - span - 1;
            for (row = bottom - top; row >= 0; row--)
            {
                column = span;
                while (column >= 0)
                {
                    pixels[offset] = value;
                    column--;
                    offset--;
                }
                offset -= skip;
            }
        }
        return true;
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1351899747);
    }

    public override void Process(QuadTreeNode2 node, int value, int level)
    {
        // The arrays are sized for every slot on the level, but only the first count entries,
        // those overlapping the node, are filled and handed to TileQuadrant.
        int count = this.levelCounts[level];
        int index;
        int left;
        int top;
        int right;
        int bottom;
        int nodeX = node.MidX;
        int nodeY = node.MidY;
        int nodeWidth = node.Width;
        int nodeHeight = node.Height;
        ValueSlot[] slots = base.items;
        this.leftEdges = new int[count];
        this.topEdges = new int[count];
        this.rightEdges = new int[count];
        this.bottomEdges = new int[count];
        count = 0;
        for (index = slots.Length - 1; index >= 0; index--)
        {
            if (slots[index].index == level)
            {
                left = slots[index].left;
                top = slots[index].top;
                // Slot right and bottom act as extents here and become inclusive edges; for
                // example, left 5 with right 10 gives edge 14.
                right = slots[index].right + left - 1;
                bottom = slots[index].bottom + top - 1;
                // Overlap is tested on inclusive edges, and each match is then made node-relative
                // and clamped. With node X 8 and width 4, edges 5..14 become 0..3.
                if (left <= nodeX + nodeWidth - 1 && top <= nodeY + nodeHeight - 1 && right >= nodeX && bottom >= nodeY)
                {
                    left -= nodeX;
                    right -= nodeX;
                    top -= nodeY;
                    bottom -= nodeY;
                    left = ((left < 0) ? 0 : left);
                    top = ((top < 0) ? 0 : top);
                    right = ((right > nodeWidth - 1) ? (nodeWidth - 1) : right);
                    bottom = ((bottom > nodeHeight - 1) ? (nodeHeight - 1) : bottom);
                    this.leftEdges[count] = left;
                    this.topEdges[count] = top;
                    this.rightEdges[count] = right;
                    this.bottomEdges[count] = bottom;
                    count++;
                }
            }
        }
        if (count == 0)
        {
            base.dirty = false;
        }
        else
        {
            base.dirty = true;
        }
        this.quadrants[level] = new TileQuadrant(node, this.leftEdges, this.topEdges, this.rightEdges, this.bottomEdges, count);
    }
}
