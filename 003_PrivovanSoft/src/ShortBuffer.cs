/// <summary>
/// Indexer over a short array created with 64 elements; out-of-range indices throw
/// IndexOutOfRangeException.
/// </summary>
internal sealed class ShortBuffer
{
    internal short[] Values = new short[64];

    public short this[int index]
    {
        get
        {
            return this.Values[index];
        }
        set
        {
            this.Values[index] = value;
        }
    }
}
