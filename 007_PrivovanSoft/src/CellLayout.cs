/// <summary>
/// Stores integer layout measurements for a cell, and BuildLayout turns four of them into a
/// GridCell. Each of the four values is split into a 1-based cell number and a scaled remainder
/// inside that cell. Offset Y and size Y use a step of 64 and scale the remainder to 0..1024.
/// Spacing X and size X use a step of 17 and scale it to 0..256. Offset X, spacing Y and the three
/// extents are only stored and read back. Subclasses supply width, height and drawing.
/// </summary>
internal abstract class CellLayout
{
	private int offsetX;

	private int offsetY;

	private int sizeX;

	private int sizeY;

	private int spacingX;

	private int spacingY;

	private int extentX;

	private int extentY;

	private int extentZ;

	protected ElementCollection context;

	public abstract int GetWidth();

	public abstract void SetWidth(int value);

	public abstract int GetHeight();

	public abstract void SetHeight(int value);

	public abstract void Draw(ContainerRecord2 container, uint flags);

	public CellLayout(ElementCollection elements)
	{
		context = elements;
	}

	public CellLayout()
	{
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int value)
	{
		offsetX = value;
	}

	internal int GetOffsetY()
	{
		return offsetY;
	}

	internal void SetOffsetY(int value)
	{
		offsetY = value;
	}

	internal int GetSpacingY()
	{
		return spacingY;
	}

	internal void SetSpacingY(int value)
	{
		spacingY = value;
	}

	public int GetSizeX()
	{
		return sizeX;
	}

	public void SetSizeX(int value)
	{
		sizeX = value;
	}

	internal int GetExtentX()
	{
		return extentX;
	}

	internal void SetExtentX(int value)
	{
		extentX = value;
	}

	internal int GetSizeY()
	{
		return sizeY;
	}

	internal void SetSizeY(int value)
	{
		sizeY = value;
	}

	internal int GetExtentY()
	{
		return extentY;
	}

	internal void SetExtentY(int value)
	{
		extentY = value;
	}

	internal int GetSpacingX()
	{
		return spacingX;
	}

	internal void SetSpacingX(int value)
	{
		spacingX = value;
	}

	internal int GetExtentZ()
	{
		return extentZ;
	}

	internal void SetExtentZ(int value)
	{
		extentZ = value;
	}

	protected GridCell BuildLayout()
	{
		GridCell cell = new GridCell();
		ApplyOffsetY(cell);
		ApplySizeY(cell);
		ApplySpacingX(cell);
		ApplySizeX(cell);
		return cell;
	}

	private void ApplyOffsetY(GridCell cell)
	{
		int num = 64;
		int num2 = 0;
		int num3 = offsetY;
		// The test is strict, so an exact multiple stays in the lower cell with a full remainder:
		// offsetY 128 gives num2 1 and num3 64, so cell 2 with low bits 1024, not cell 3 with 0. A
		// value of zero or less skips the loop and stays in cell 1.
		while (num3 > num)
		{
			num3 -= num;
			num2++;
		}
		// The cell setters take a 1-based cell number, so num2 whole steps are cell num2 + 1.
		cell.ColumnSpan(num2 + 1);
		cell.SetLowBits(Scale(num, num3, true));
	}

	private void ApplySizeY(GridCell cell)
	{
		int num = 64;
		int num2 = 0;
		int num3 = sizeY;
		while (num3 > num)
		{
			num3 -= num;
			num2++;
		}
		cell.ColumnPadding(num2 + 1);
		cell.ColumnOffset(Scale(num, num3, true));
	}

	private void ApplySizeX(GridCell cell)
	{
		int num = 17;
		int num2 = 0;
		int num3 = sizeX;
		while (num3 > num)
		{
			num3 -= num;
			num2++;
		}
		cell.RowSpan(num2 + 1);
		cell.SetHighBits(Scale(num, num3, false));
	}

	private void ApplySpacingX(GridCell cell)
	{
		int num = 17;
		int num2 = 0;
		int num3 = spacingX;
		while (num3 > num)
		{
			num3 -= num;
			num2++;
		}
		cell.RowPadding(num2 + 1);
		cell.RowOffset(Scale(num, num3, false));
	}

	/// <summary>
	/// The remainder within one step of divisor is mapped onto 0..1024 (wide) or 0..256, and
	/// integer division truncates: a remainder of 10 on a step of 17 gives 10*256/17 = 150.
	/// </summary>
	private int Scale(int divisor, int value, bool wide)
	{
		int num = (wide ? 1024 : 256);
		return value * num / divisor;
	}
}
