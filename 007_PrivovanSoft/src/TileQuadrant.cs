/// <summary>
/// Builds a tree that mirrors a QuadTreeNode2 and carries four arrays of count indices at each
/// node. At a node with children, every left, right, top and bottom index is halved into a first
/// and a second variant using integer division. Left and top use the parity of MidX with the
/// horizontal dimensions, and right and bottom use the parity of MidY with the vertical ones. For
/// example, with even MidX, left 9, stride 1 and padding 1, both left variants become 4. The third
/// child gets every second array, and the fourth child gets every first array. The second child
/// mixes first left and top with second right and bottom, and the first child takes the reverse
/// mix. Recursion stops at nodes without children.
/// </summary>
internal sealed class TileQuadrant : QuadTreeNode
{
	public int[] leftIndices;

	public int[] rightIndices;

	public int[] topIndices;

	public int[] bottomIndices;

	public TileQuadrant(QuadTreeNode2 node, int[] left, int[] right, int[] top, int[] bottom, int count)
		: base(node.X, node.Y, node.Width, node.Height)
	{
		this.leftIndices = left;
		this.rightIndices = right;
		this.topIndices = top;
		this.bottomIndices = bottom;
		if (node.HasChildren)
		{
			HasChildren = true;
			int xParity = node.MidX % 2;
			int yParity = node.MidY % 2;
			IDimensions horizontal = node.Subdivide();
			IDimensions vertical = node.GetVerticalDimensions();
			int hStride = horizontal.Stride();
			int hPadding = horizontal.Padding();
			int hOffset = horizontal.Offset();
			int hLength = horizontal.Length();
			int vStride = vertical.Stride();
			int vPadding = vertical.Padding();
			int vOffset = vertical.Offset();
			int vLength = vertical.Length();
			int[] leftFirst = new int[count];
			int[] rightFirst = new int[count];
			int[] topFirst = new int[count];
			int[] bottomFirst = new int[count];
			int[] leftSecond = new int[count];
			int[] rightSecond = new int[count];
			int[] topSecond = new int[count];
			int[] bottomSecond = new int[count];
			for (int i = count - 1; i >= 0; i--)
			{
				int value = left[i];
				if (xParity == 0)
				{
					leftFirst[i] = (value + 1 - hStride) / 2;
					leftSecond[i] = (value - hPadding) / 2;
				}
				else
				{
					leftFirst[i] = (value - hStride) / 2;
					leftSecond[i] = (value + 1 - hPadding) / 2;
				}
				int other = right[i];
				if (yParity == 0)
				{
					rightFirst[i] = (other + 1 - vStride) / 2;
					rightSecond[i] = (other - vPadding) / 2;
				}
				else
				{
					rightFirst[i] = (other - vStride) / 2;
					rightSecond[i] = (other + 1 - vPadding) / 2;
				}
				int num = top[i];
				if (xParity == 0)
				{
					topFirst[i] = (num + hOffset) / 2;
					topSecond[i] = (num - 1 + hLength) / 2;
				}
				else
				{
					topFirst[i] = (num - 1 + hOffset) / 2;
					topSecond[i] = (num + hLength) / 2;
				}
				other = bottom[i];
				if (yParity == 0)
				{
					bottomFirst[i] = (other + vOffset) / 2;
					bottomSecond[i] = (other - 1 + vLength) / 2;
				}
				else
				{
					bottomFirst[i] = (other - 1 + vOffset) / 2;
					bottomSecond[i] = (other + vLength) / 2;
				}
			}
			bottomRight = new TileQuadrant(node.GetThirdChild(), leftSecond, rightSecond, topSecond, bottomSecond, count);
			topRight = new TileQuadrant(node.GetSecondChild(), leftFirst, rightSecond, topFirst, bottomSecond, count);
			bottomLeft = new TileQuadrant(node.GetFirstChild(), leftSecond, rightFirst, topSecond, bottomFirst, count);
			topLeft = new TileQuadrant(node.GetFourthChild(), leftFirst, rightFirst, topFirst, bottomFirst, count);
		}
	}
}
