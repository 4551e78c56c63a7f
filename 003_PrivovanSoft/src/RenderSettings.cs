/// <summary>
/// Mutable holder of render settings with a getter and a setter for each field and no validation,
/// so any value is stored as given. Tick size starts at 32, gap 60, margin 16, dots per inch 96 and
/// scale 16.0, and the grid is shown; the offset, end index, row and column counts start at zero,
/// the flags false and the line style null. GetLineWeight and GetRowWeight have no field of their
/// own: they return the column count and the row count as doubles, so setting those counts changes
/// both weights.
/// </summary>
internal sealed class RenderSettings : IVersion, IRenderSettings
{
	private LineStyleRef lineStyle;

	private int offsetX;

	private int endIndex;

	private bool isCompact;

	private bool isReversed;

	private int rowCount;

	private int columnCount;

	private int tickSize = 32;

	private int gapSize = 60;

	private bool showGrid = true;

	private int marginSize = 16;

	private int dotsPerInch = 96;

	private double scale = 16.0;

	public LineStyleRef GetLineStyle()
	{
		return lineStyle;
	}

	public void SetLineStyle(LineStyleRef value)
	{
		lineStyle = value;
	}

	public int GetTickSize()
	{
		return tickSize;
	}

	public void SetTickSize(int value)
	{
		tickSize = value;
	}

	public int GetOffsetX()
	{
		return offsetX;
	}

	public void SetOffsetX(int value)
	{
		offsetX = value;
	}

	public int GetEndIndex()
	{
		return endIndex;
	}

	public void SetEndIndex(int value)
	{
		endIndex = value;
	}

	public int GetGapSize()
	{
		return gapSize;
	}

	public void SetGapSize(int value)
	{
		gapSize = value;
	}

	public bool GetIsCompact()
	{
		return isCompact;
	}

	public void SetIsCompact(bool value)
	{
		isCompact = value;
	}

	public bool GetIsReversed()
	{
		return isReversed;
	}

	public void SetIsReversed(bool value)
	{
		isReversed = value;
	}

	public bool GetShowGrid()
	{
		return showGrid;
	}

	public void SetShowGrid(bool value)
	{
		showGrid = value;
	}

	public int GetMarginSize()
	{
		return marginSize;
	}

	public void SetMarginSize(int value)
	{
		marginSize = value;
	}

	/// <summary>
	/// Gets the dots per inch (DPI) of renderer.
	/// </summary>
	public int GetDotsPerInch()
	{
		return dotsPerInch;
	}

	public void SetDotsPerInch(int value)
	{
		dotsPerInch = value;
	}

	public int GetRowCount()
	{
		return rowCount;
	}

	public void SetRowCount(int value)
	{
		rowCount = value;
	}

	public int GetColumnCount()
	{
		return columnCount;
	}

	public void SetColumnCount(int value)
	{
		columnCount = value;
	}

	public double GetLineWeight()
	{
		return GetColumnCount();
	}

	public double GetRowWeight()
	{
		return GetRowCount();
	}

	public double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}
}
