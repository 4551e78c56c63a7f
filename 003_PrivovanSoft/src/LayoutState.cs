/*
 * Holds a mutable record of integer layout values, including edges, size, spacing, padding,
 * indices, counters and offsets, plus a hidden flag and a ScratchBuffer. Eight values are private
 * behind Get/Set pairs, depth has only a getter, and the rest are internal fields read directly.
 * CopyFrom overwrites one state with another, and CreateArray preallocates filled arrays.
 */
using System;
using PrivovanSoft.Document;

internal sealed class LayoutState
{
	private int top;

	private int right;

	private int bottom;

	private int left;

	private int width;

	private int height;

	private int spacing;

	private int padding;

	internal int rowSpan;

	internal int startIndex;

	internal int endIndex;

	internal int depth;

	internal int pageIndex;

	internal bool isHidden;

	internal int lineIndex;

	internal int drawCount;

	internal int offsetX;

	internal int offsetY;

	internal int tabCount;

	internal int nodeCount;

	internal ScratchBuffer layoutInfo;

	internal LayoutState()
	{
	}

	/// <summary>
	/// Copies every field from other one by one, so any field added to the class must be added here
	/// too; other must not be null.
	/// </summary>
	internal void CopyFrom(LayoutState other)
	{
		top = other.top;
		right = other.right;
		bottom = other.bottom;
		left = other.left;
		width = other.width;
		height = other.height;
		spacing = other.spacing;
		padding = other.padding;
		rowSpan = other.rowSpan;
		startIndex = other.startIndex;
		endIndex = other.endIndex;
		depth = other.depth;
		pageIndex = other.pageIndex;
		isHidden = other.isHidden;
		lineIndex = other.lineIndex;
		drawCount = other.drawCount;
		offsetX = other.offsetX;
		offsetY = other.offsetY;
		tabCount = other.tabCount;
		nodeCount = other.nodeCount;
		layoutInfo = other.layoutInfo;
	}

	public int GetTop()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
	}

	public int GetRight()
	{
		return right;
	}

	public void SetRight(int value)
	{
		right = value;
	}

	public int GetBottom()
	{
		return bottom;
	}

	public void SetBottom(int value)
	{
		bottom = value;
	}

	public int GetLeft()
	{
		return left;
	}

	public void SetLeft(int value)
	{
		left = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public int GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(int value)
	{
		spacing = value;
	}

	public int GetPadding()
	{
		return padding;
	}

	public void SetPadding(int value)
	{
		padding = value;
	}

	public int GetDepth()
	{
		return depth;
	}

	/// <summary>
	/// A negative count throws ArgumentOutOfRangeException, and zero gives an empty array. Each
	/// slot gets its own new instance, so no element is null.
	/// </summary>
	internal static LayoutState[] CreateArray(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.Z(-1806803908));
		}
		LayoutState[] array = new LayoutState[count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new LayoutState();
		}
		return array;
	}
}
