/*
 * Abstract per-index entry owned by an IndexedList. It carries layout and hidden flags, an
 * explicit width from 0 to 7, and a style handle bound to the owner's context. The copy
 * constructor takes the source's index, flags and width, and builds a new handle from the source's
 * style for this owner. Setting the explicit width also raises the owner's extraCount, so the
 * owner tracks the largest value among its entries. Width and layout-range access are left to
 * subclasses.
 */
using System;

#nullable disable

internal abstract class ScopedValue
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	protected ScopedValue(IndexedList owner, int index)
	{
		this.owner = owner;
		this.Index = index;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	protected ScopedValue(IndexedList owner, ScopedValue source)
	{
		this.owner = owner;
		this.Index = source.Index;
		this.applyLayout = source.applyLayout;
		this.explicitWidth = source.explicitWidth;
		this.hidden = source.hidden;
		// Reading the source's style creates one on the source if it had none.
		this.SetStyle(source.GetStyle());
	}

	internal SlotCollectionBase GetLayout()
	{
		return this.owner;
	}

	public int GetIndex()
	{
		return this.Index;
	}

	public StyleHandle GetStyle()
	{
		// Created lazily from the owner's context, so reading the style of a fresh entry allocates
		// a handle; IsDefaultStyle avoids that by treating null as default.
		if (this.style == null)
		{
			this.style = new StyleHandle(this.GetLayout().Z().naf().mur());
		}
		return this.style;
	}

	public void SetStyle(StyleHandle value)
	{
		this.style = new StyleHandle(value, this.owner.Z().naf().mur());
	}

	public bool IsDefaultStyle()
	{
		return this.style == null || this.style.IsDefault();
	}

	public bool ApplyLayout()
	{
		return this.applyLayout;
	}

	public void SetApplyLayout(bool value)
	{
		this.applyLayout = value;
	}

	public int GetExplicitWidth()
	{
		return this.explicitWidth;
	}

	public void SetExplicitWidth(int value)
	{
		// Out-of-range values throw before anything changes, so 8 fails. Setting 5 lifts
		// extraCount to 5 if it was lower; extraCount is never lowered here.
		if (value < 0 || value > 7)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981732), value, EmbeddedStrings.GetString(-1351981741));
		}
		this.explicitWidth = value;
		if (this.explicitWidth > this.owner.extraCount)
		{
			this.owner.extraCount = this.explicitWidth;
		}
	}

	public bool IsHidden()
	{
		return this.hidden;
	}

	public void SetHidden(bool value)
	{
		this.hidden = value;
	}

	internal void ApplySettings(bool hasWidth, int width, int explicitWidth, bool applyLayout, bool hidden, StyleHandle style)
	{
		// Only non-default arguments are applied: the width when hasWidth is true, a nonzero
		// explicit width, true flags and a non-null style. False or zero leaves the current value,
		// so flags cannot be cleared through this method.
		if (hasWidth)
		{
			this.SetWidthCore(width);
		}
		if (explicitWidth != 0)
		{
			this.SetExplicitWidth(explicitWidth);
		}
		if (applyLayout)
		{
			this.SetApplyLayout(true);
		}
		if (hidden)
		{
			this.SetHidden(true);
		}
		if (style != null)
		{
			this.SetStyle(style);
		}
	}

	internal abstract int GetWidthCore();

	internal abstract void SetWidthCore(int value);

	internal abstract CellRange GetLayoutCore();

	private IndexedList owner;

	private bool applyLayout;

	private int explicitWidth;

	private bool hidden;

	internal int Index;

	private StyleHandle style;

	internal CellRange Range;
}
