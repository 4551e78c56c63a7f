/*
 * Wraps a list pre-filled with the requested number of new image buffers; a zero or negative count
 * leaves it empty.
 */
using System.Collections.Generic;

internal sealed class ItemCollection2
{
    public List<ImageBuffer> items = new List<ImageBuffer>();

    public ItemCollection2(int count)
    {
        for (; count > 0; count--)
            this.items.Add(new ImageBuffer());
    }

    public int Count()
    {
        return this.items.Count;
    }
}
