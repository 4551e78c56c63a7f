/// <summary>
/// Pairs a byte array with a separate, independently settable length.
/// </summary>
internal sealed class BufferSlice
{
    public int Length;
    public byte[] Data;
}
