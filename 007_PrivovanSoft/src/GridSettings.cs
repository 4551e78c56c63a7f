/*
 * Stores grid settings: an encoding mode, a title, spacing, a row count, column widths, a set of
 * boolean display flags, a style holder, a resize event and a FontReader cache keyed by integer.
 * The constructor sets every value except the cache through its setter, so the clamping rules
 * apply to the defaults too. Changing spacing or rows resets the column widths to an empty array,
 * so widths have to be set after those two.
 */
using System;
using System.Collections.Generic;

internal sealed class GridSettings : CodecProviderBase
{
	private EncodingMode encodingMode;
	private string title;
	private int spacing;
	private int rows;
	private int[] columnWidths;
	private bool showGrid;
	private bool showBorders;
	private bool showHeader;
	private bool showFooter;
	private bool wrap;
	private bool resizable;
	private bool enabled;
	private bool selectable;
	private bool sortable;
	private bool scrollable;
	private bool locked;
	private HandlerHolder style;
	private event ResizeHandler resized;
	private readonly Dictionary<int, FontReader> cache;

	public GridSettings()
	{
		Alignment(default(EncodingMode));
		Title(string.Empty);
		ShowFooter(true);
		Wrap(false);
		Spacing(0);
		// int.MaxValue passes the lower clamp unchanged.
		Rows(int.MaxValue);
		Resizable(true);
		ShowBorders(true);
		ShowHeader(true);
		Enabled(true);
		ShowGrid(false);
		Selectable(true);
		Sortable(true);
		Scrollable(true);
		Locked(false);
		SetStyle(new HandlerHolder());
		cache = new Dictionary<int, FontReader>();
	}

	internal override ParserBase CreateHandler()
	{
		return null;
	}

	public EncodingMode CreatePkHandler()
	{
		return encodingMode;
	}

	public void Alignment(EncodingMode value)
	{
		encodingMode = value;
	}

	public string Title()
	{
		return title;
	}

	public void Title(string value)
	{
		title = value;
	}

	public int Spacing()
	{
		return spacing;
	}

	public void Spacing(int value)
	{
		// Negative spacing is stored as 0; for example, -5 becomes 0.
		spacing = value < 0 ? 0 : value;
		ColumnWidths((int[])null);
	}

	public int Rows()
	{
		return rows;
	}

	public void Rows(int value)
	{
		// Values below 1 are stored as 1, so both 0 and -3 become 1.
		rows = value < 1 ? 1 : value;
		ColumnWidths((int[])null);
	}

	public int[] ColumnWidths()
	{
		return columnWidths;
	}

	public void ColumnWidths(int[] value)
	{
		if (value == null)
		{
			// Null is stored as an empty array, so ColumnWidths() never returns null once the
			// constructor has run.
			value = new int[0];
		}
		for (int i = 0; i < value.Length; i++)
		{
			// Any negative width throws before anything is stored, so the previous widths stay in
			// place.
			if (value[i] < 0)
			{
				throw new IndexOutOfRangeException();
			}
		}
		columnWidths = value;
	}

	public bool ShowGrid()
	{
		return showGrid;
	}

	public void ShowGrid(bool value)
	{
		showGrid = value;
	}

	public bool ShowBorders()
	{
		return showBorders;
	}

	public void ShowBorders(bool value)
	{
		showBorders = value;
	}

	public bool ShowHeader()
	{
		return showHeader;
	}

	public void ShowHeader(bool value)
	{
		showHeader = value;
	}

	public bool ShowFooter()
	{
		return showFooter;
	}

	public void ShowFooter(bool value)
	{
		showFooter = value;
	}

	public bool Wrap()
	{
		return wrap;
	}

	public void Wrap(bool value)
	{
		wrap = value;
	}

	public bool Resizable()
	{
		return resizable;
	}

	public void Resizable(bool value)
	{
		resizable = value;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		enabled = value;
	}

	public bool Selectable()
	{
		return selectable;
	}

	public void Selectable(bool value)
	{
		selectable = value;
	}

	public bool Sortable()
	{
		return sortable;
	}

	public void Sortable(bool value)
	{
		sortable = value;
	}

	public bool Scrollable()
	{
		return scrollable;
	}

	public void Scrollable(bool value)
	{
		scrollable = value;
	}

	public bool Locked()
	{
		return locked;
	}

	public void Locked(bool value)
	{
		locked = value;
	}

	public HandlerHolder GetStyle()
	{
		return style;
	}

	public void SetStyle(HandlerHolder value)
	{
		style = value;
	}

	public void AddResizeHandler(ResizeHandler handler)
	{
		resized += handler;
	}

	public void RemoveResizeHandler(ResizeHandler handler)
	{
		resized -= handler;
	}

	internal void RaiseResize(int width, int height)
	{
		// Does nothing when no handler is registered.
		resized?.Invoke(width, height);
	}

	internal Dictionary<int, FontReader> GetCache()
	{
		return cache;
	}

	/// <summary>
	/// Receives the width and height passed to RaiseResize.
	/// </summary>
	public delegate void ResizeHandler(int width, int height);
}
