/*
 * Immutable start-and-length pair whose constructor throws ArgumentOutOfRangeException when either
 * value is negative. default(Span) skips that check and holds zero for both.
 */
using System;

internal readonly struct Span
{
    private readonly int start;
    private readonly int length;
    public Span(int start, int length)
    {
        if (start < 0)
            throw new ArgumentOutOfRangeException(StringTable.Z(401932578));
        if (length < 0)
            throw new ArgumentOutOfRangeException(StringTable.Z(401932585));
        this.start = start;
        this.length = length;
    }
    public int Start()
    {
        return this.start;
    }
    public int Length()
    {
        return this.length;
    }
}
