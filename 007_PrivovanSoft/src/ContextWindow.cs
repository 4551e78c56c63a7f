/*
 * Holds an event source and a range pair, and returns the slice of the source text that the range
 * covers.
 */
using System;

internal sealed class ContextWindow
{
    EventSource source;
    RangePair range;

    public ContextWindow(EventSource source, RangePair range)
    {
        this.source = source;
        this.range = range;
    }

    public RangePair GetSpan()
    {
        return range;
    }

    public string GetContext()
    {
        // Positions are used as 1-based and inclusive, so first 3 and second 5 give start 2 and
        // length 3.
        int start = Math.Max(range.GetFirst().C() - 1, 0);
        int num = range.GetSecond().C() - range.GetFirst().C() + 1;
        string text = source.GetText();
        if (start + num > text.Length)
            num = text.Length - start;
        return text.Substring(start, num);
    }
}
