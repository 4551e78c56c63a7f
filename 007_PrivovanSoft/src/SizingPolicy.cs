/*
 * Option set with a non-negative tolerance, a strict flag, minimum and maximum lengths, and a
 * widths array. Changing either length resets widths to an empty array, so widths is never null
 * after construction.
 */
using System;

internal sealed class SizingPolicy : ExportOptions3
{
	private double tolerance;

	private bool strict;

	private int minLength;

	private int maxLength;

	private int[] widths;

	public SizingPolicy()
	{
		// Defaults are tolerance 10, strict on, minimum 0 and maximum int.MaxValue.
		SetTolerance(10.0);
		SetEnabled(true);
		SetMinLength(0);
		SetMaxLength(int.MaxValue);
	}

	internal override IStreamSerializer GetFormatInfo()
	{
		// A new SvgRenderer2 is created on every call.
		return new SvgRenderer2();
	}

	public double GetSourcePath()
	{
		return tolerance;
	}

	public void SetTolerance(double value)
	{
		tolerance = Math.Max(0.0, value);
	}

	public bool IsStrict()
	{
		return strict;
	}

	public void SetEnabled(bool value)
	{
		strict = value;
	}

	public int GetMinLength()
	{
		return minLength;
	}

	public void SetMinLength(int value)
	{
		minLength = ((value < 0) ? 0 : value);
		SetWidths((int[])null);
	}

	public int GetDescription()
	{
		return maxLength;
	}

	public void SetMaxLength(int value)
	{
		// Values below 1 become 1, and values below 0 become 0 for the minimum.
		maxLength = ((value < 1) ? 1 : value);
		SetWidths((int[])null);
	}

	public int[] GetWidths()
	{
		return widths;
	}

	public void SetWidths(int[] value)
	{
		// A null value is stored as an empty array. Any negative entry throws before assignment,
		// so the previous widths stay in place.
		if (value == null)
		{
			value = new int[0];
		}
		for (int i = 0; i < value.Length; i++)
		{
			if (value[i] < 0)
			{
				throw new IndexOutOfRangeException();
			}
		}
		widths = value;
	}
}
