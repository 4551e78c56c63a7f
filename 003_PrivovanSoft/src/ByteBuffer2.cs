/// <summary>
/// Keeps a non-null byte array and returns a new clone from each GetData call, so edits to a result
/// never reach the stored array.
/// </summary>
internal sealed class ByteBuffer2
{
    private byte[] entries;

    public ByteBuffer2(byte[] entries)
    {
        if (entries is null)
        {
            throw new System.ArgumentNullException("Entries");
        }

        this.entries = entries;
    }

    public byte[] GetData()
    {
        return (byte[])this.entries.Clone();
    }
}
