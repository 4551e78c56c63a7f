/*
 * Holds a list pre-filled with count new EncoderState objects; a zero or negative count leaves it
 * empty.
 */
using System.Collections.Generic;

internal sealed class RecordList2
{
    public List<EncoderState> items = new List<EncoderState>();

    public RecordList2(int count)
    {
        while (count > 0)
        {
            items.Add(new EncoderState());
            count--;
        }
    }

    public int ItemCount()
    {
        return items.Count;
    }
}
