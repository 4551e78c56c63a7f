/// <summary>
/// Keeps a marker byte and a length as given, with a new zero-filled array of blockSize bytes.
/// GetBlockData returns that same array, so callers write into it directly.
/// </summary>
internal sealed class ByteBlockHolder
{
    private byte markerValue;

    private int length;

    private byte[] blockData;

    internal ByteBlockHolder(byte markerValue, int length, int blockSize)
    {
        this.markerValue = markerValue;
        this.length = length;
        this.blockData = new byte[blockSize];
    }

    public byte GetMarkerValue()
    {
        return this.markerValue;
    }

    public int GetLength()
    {
        return this.length;
    }

    public byte[] GetBlockData()
    {
        return this.blockData;
    }
}
