/*
 * Gives access to the border of one side of a style entry. It reads and writes that side's color
 * and effect at a slot in the entry's two arrays. Each write first makes the style writable and
 * then updates the entry's edge flags.
 */
using SkiaSharp;

internal sealed class ColorSlot
{
	private readonly StyleHandle style;

	private readonly BorderSide2 side;

	private readonly int slotIndex;

	internal ColorSlot(StyleHandle style, BorderSide2 side)
	{
		this.style = style;
		this.side = side;
		this.slotIndex = SlotIndexOf(side);
	}

	internal void SetColorAndEffect(SKColor color, BorderStyle3 effect)
	{
		SetColor(color);
		SetEffect(effect);
	}

	public SKColor GetColor()
	{
		return style.Entry().I[slotIndex];
	}

	public void SetColor(SKColor color)
	{
		style.MakeWritable();
		style.Entry().I[slotIndex] = color;
		UpdateEdgeFlags();
	}

	public BorderStyle3 GetEffect()
	{
		return style.Entry().d[slotIndex];
	}

	public void SetEffect(BorderStyle3 effect)
	{
		style.MakeWritable();
		style.Entry().d[slotIndex] = effect;
		UpdateEdgeFlags();
	}

	private void UpdateEdgeFlags()
	{
		XfEntry entry = style.Entry();
		// The side's flag is set when the effect is non-zero or the color's string form differs
		// from black's. This method only sets flags and never clears them.
		if (entry.d[slotIndex] != 0 || entry.I[slotIndex].ToString() != new SKColor(0, 0, 0).ToString())
		{
			entry.x |= FlagFor(side);
		}
	}

	internal static BorderEdges FlagFor(BorderSide2 side)
	{
		// Each side maps to one bit, so side 3 gives 1 << 3 = 8.
		return (BorderEdges)(1 << (int)side);
	}

	internal static int SlotIndexOf(BorderSide2 side)
	{
		int index = (int)side;
		// Side 5 shares slot 4, so sides 4 and 5 read and write the same color and effect
		// elements.
		if (index == 5)
		{
			index = 4;
		}
		return index;
	}
}
