/*
 * Gives per-side access to a style's border settings through ColorSlot views, each created fresh
 * on access. Paint sets one color and line style on each of the six sides whose flag is set in the
 * edges mask. CopyFrom writes this style's first five border colors and styles, and its diagonal
 * mode, into the entry of the handle passed in.
 */
using SkiaSharp;

internal sealed class BorderCollection
{
    private StyleHandle style;

    
    internal BorderCollection(StyleHandle owner)
    {
        this.style = owner;
    }

    
    public void Paint(BorderEdges edges, SKColor color, BorderStyle3 lineStyle)
    {
        for (int i = 0; i < 6; i++)
        {
            BorderSide2 side = (BorderSide2)i;
            if ((edges & ColorSlot.FlagFor(side)) != 0)
            {
                this[side].SetColorAndEffect(color, lineStyle);
            }
        }
    }

    
    internal void CopyFrom(StyleHandle other)
    {
        XfEntry entry = other.Entry();
        XfEntry entry2 = this.style.Entry();
        for (int i = 0; i < 5; i++)
        {
            entry.BorderColors[i] = entry2.BorderColors[i];
            entry.BorderStyles[i] = entry2.BorderStyles[i];
        }
        entry.DiagonalMode = entry2.DiagonalMode;
    }

    
    public ColorSlot this[BorderSide2 side]
    {
        get
        {
            return new ColorSlot(this.style, side);
        }
    }
}
