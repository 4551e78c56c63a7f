/// <summary>
/// Collects bytes into one block of the transform's input size and pushes each full block through
/// ICryptoTransform.TransformBlock. Finish passes the leftover bytes to TransformFinalBlock. Call
/// Write or WriteRange any number of times, then Finish. Reset and the finalizer both zero the
/// buffer.
/// </summary>
internal sealed class CryptoBlockBuffer
{
    private System.Security.Cryptography.ICryptoTransform transform;
    private byte[] buffer;
    private int blockSize;
    private int count;

    public CryptoBlockBuffer(System.Security.Cryptography.ICryptoTransform transform)
      : this(transform, transform.InputBlockSize)
    {
    }

    public CryptoBlockBuffer(System.Security.Cryptography.ICryptoTransform transform, int blockSize)
    {
        this.transform = transform;
        this.blockSize = blockSize;
        this.buffer = new byte[blockSize];
    }

    ~CryptoBlockBuffer()
    {
        System.Array.Clear(this.buffer, 0, this.blockSize);
    }

    public void Reset()
    {
        System.Array.Clear(this.buffer, 0, this.blockSize);
        this.count = 0;
    }

    public void Write(byte[] data)
    {
        this.WriteRange(data, 0, data.Length);
    }

    public void WriteRange(byte[] data, int offset, int length)
    {
        // The pending block is topped up first. For example, with blockSize 16, count 10 and
        // length 40, 6 bytes fill the block and 34 remain. Two whole blocks then go straight from
        // data, and the last 2 bytes become the new pending count.
        int consumed = System.Math.Min(this.blockSize - this.count, length);
        System.Buffer.BlockCopy(data, offset, this.buffer, this.count, consumed);
        this.count = consumed + this.count;
        if (this.count != this.blockSize)
            return;
        this.transform.TransformBlock(this.buffer, 0, this.blockSize, this.buffer, 0);
        for (int index = (length - consumed) / this.blockSize; index > 0; --index)
        {
            this.transform.TransformBlock(data, consumed + offset, this.blockSize, this.buffer, 0);
            consumed += this.blockSize;
        }
        this.count = length - consumed;
        if (this.count <= 0)
            return;
        System.Buffer.BlockCopy(data, offset + consumed, this.buffer, 0, this.count);
    }

    public byte[] Finish()
    {
        return this.transform.TransformFinalBlock(this.buffer, 0, this.count);
    }
}
