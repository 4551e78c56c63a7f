/// <summary>
/// Placement data for one item of a Document3: four border values, a mode, a scale, an order, an
/// offset and an optional anchor cell. IsAtAnchor compares the anchor's row and column with this
/// item's index in its owner's list and the owner's index in its parent's list.
/// </summary>
internal sealed class ItemPlacement
{
	private readonly Document3 owner;

	private ZoomState topBorder;

	private ZoomState bottomBorder;

	private ZoomState leftBorder;

	private ZoomState rightBorder;

	private CellAlignment mode;

	private double scale;

	private uint order;

	private double offset;

	private CellLayout anchor;

	/// <summary>
	/// Starts with mode fpc, scale 1.0 and order 0; the borders, offset and anchor keep their
	/// default values.
	/// </summary>
	public ItemPlacement(Document3 owner)
	{
		this.owner = owner;
		Mode(CellAlignment.fpc);
		Scale(1.0);
		Order(0u);
	}

	public Document3 Owner()
	{
		return owner;
	}

	public ZoomState TopBorder()
	{
		return topBorder;
	}

	public void TopBorder(ZoomState value)
	{
		topBorder = value;
	}

	public ZoomState BottomBorder()
	{
		return bottomBorder;
	}

	public void BottomBorder(ZoomState value)
	{
		bottomBorder = value;
	}

	public ZoomState LeftBorder()
	{
		return leftBorder;
	}

	public void LeftBorder(ZoomState value)
	{
		leftBorder = value;
	}

	public ZoomState RightBorder()
	{
		return rightBorder;
	}

	public void RightBorder(ZoomState value)
	{
		rightBorder = value;
	}

	public CellAlignment Mode()
	{
		return mode;
	}

	public void Mode(CellAlignment value)
	{
		mode = value;
	}

	public double Scale()
	{
		return scale;
	}

	public void Scale(double value)
	{
		scale = value;
	}

	public uint Order()
	{
		return order;
	}

	public void Order(uint value)
	{
		order = value;
	}

	public double Offset()
	{
		return offset;
	}

	public void Offset(double value)
	{
		offset = value;
	}

	public CellLayout Anchor()
	{
		return anchor;
	}

	public void Anchor(CellLayout value)
	{
		anchor = value;
	}

	public bool IsAtAnchor()
	{
		// Without an anchor, an owner or the owner's parent, neither index can be looked up, so
		// the answer is false.
		if (Anchor() == null || Owner() == null || Owner().Z() == null)
		{
			return false;
		}
		int num = Owner().kmu().IndexOf(this);
		int num2 = Owner().Z().Z().IndexOf(Owner());
		// For example, an item third in its owner's list (row 2) whose owner is first in its
		// parent's list (column 0) matches an anchor at column 0, row 2.
		return Anchor().Column2() == num2 && Anchor().Row2() == num;
	}
}
