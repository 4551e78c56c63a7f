/*
 * Holds view and page metrics with defaults (stride 32, depth 60, length 16, height 96, scale
 * 16.0, wrap on). Setter names do not always match their getters. SetMargin sets Stride,
 * SetColumns sets Width, SetPadding sets Depth, SetSpacing sets Length and SetDepth sets Height,
 * not Depth. GetPivot and GetRatio return the cursor and offset as doubles.
 */
namespace PrivovanSoft.Excel;

internal sealed class ViewSettings : IMetrics, IViewScale
{
	private PageLayoutInfo layout;

	private int width;

	private int rows;

	private int stride = 32;

	private int depth = 60;

	private bool showHeader;

	private bool showFooter;

	private bool wrap = true;

	private int offset;

	private int cursor;

	private int length = 16;

	private int height = 96;

	private double scale = 16.0;

	public PageLayoutInfo GetLayout()
	{
		return layout;
	}

	public void SetLayout(PageLayoutInfo value)
	{
		layout = value;
	}

	public int Stride()
	{
		return stride;
	}

	public void SetMargin(int value)
	{
		stride = value;
	}

	public int Width()
	{
		return width;
	}

	public void SetColumns(int value)
	{
		width = value;
	}

	public int GetRows()
	{
		return rows;
	}

	public void SetRows(int value)
	{
		rows = value;
	}

	public int Depth()
	{
		return depth;
	}

	public void SetPadding(int value)
	{
		depth = value;
	}

	public bool GetShowHeader()
	{
		return showHeader;
	}

	public void SetShowHeader(bool value)
	{
		showHeader = value;
	}

	public bool GetShowFooter()
	{
		return showFooter;
	}

	public void SetShowFooter(bool value)
	{
		showFooter = value;
	}

	public bool GetWrap()
	{
		return wrap;
	}

	public void SetWrap(bool value)
	{
		wrap = value;
	}

	public int Length()
	{
		return length;
	}

	public void SetSpacing(int value)
	{
		length = value;
	}

	public int Height()
	{
		return height;
	}

	/// <summary>
	/// Writes height, which Height() returns; Depth() reads a different field.
	/// </summary>
	public void SetDepth(int value)
	{
		height = value;
	}

	public int GetOffset()
	{
		return offset;
	}

	public void SetOffset(int value)
	{
		offset = value;
	}

	public int GetCursor()
	{
		return cursor;
	}

	public void SetCursor(int value)
	{
		cursor = value;
	}

	public double GetPivot()
	{
		return GetCursor();
	}

	public double GetRatio()
	{
		return GetOffset();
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
