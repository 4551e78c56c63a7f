/// <summary>
/// Immutable view of part of a byte array: it keeps the array, a start index, a length, two
/// orientation flags and an optional tag, and hands each back exactly as given.
/// </summary>
internal sealed class ByteSegment
{
    private readonly byte[] bytes;

    private readonly bool isReversed;

    private readonly bool isMirrored;

    private readonly int startIndex;

    private readonly int length;

    private readonly System.Nullable<hs> tag;

    public ByteSegment(byte[] bytes, int startIndex, int length, bool isReversed, bool isMirrored = false, System.Nullable<hs> tag = default)
    {
        // The array reference itself is kept, so later writes by the caller show through Bytes().
        // Nothing checks that startIndex and length fit inside the array.
        this.bytes = bytes;
        this.isReversed = isReversed;
        this.isMirrored = isMirrored;
        this.startIndex = startIndex;
        this.length = length;
        this.tag = tag;
    }

    public bool IsReversed()
    {
        return isReversed;
    }

    public bool IsMirrored()
    {
        return this.isMirrored;
    }

    public int StartIndex()
    {
        return this.startIndex;
    }

    public int Length()
    {
        return this.length;
    }

    public System.Nullable<hs> Tag()
    {
        return this.tag;
    }

    public byte[] Bytes()
    {
        return bytes;
    }
}
