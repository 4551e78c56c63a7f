/// <summary>
/// Immutable holder of an order number, a TreeNode2 style, a TextSelection brush and Bounds, all
/// set once in the constructor and exposed through getter methods.
/// </summary>
internal sealed class RenderItem
{
	private readonly int order;
	private readonly TreeNode2 style;
	private readonly TextSelection brush;
	private readonly Bounds bounds;

	internal RenderItem(int order, TreeNode2 style, TextSelection brush, Bounds bounds)
	{
		this.order = order;
		this.style = style;
		this.brush = brush;
		this.bounds = bounds;
	}

	public int Order()
	{
		return order;
	}

	public TreeNode2 Style()
	{
		return style;
	}

	public TextSelection Brush()
	{
		return brush;
	}

	public Bounds Bounds()
	{
		return bounds;
	}
}
