/// <summary>
/// Pairs an input array of the given size with a larger output array and wires both into one
/// compressor initialised at compressionLevel. The output gets ten extra bytes per started
/// 32768-byte block, so a size of 65536 gives 65566.
/// </summary>
internal sealed class CompressionBuffer
{
    public byte[] Input;
    public byte[] Output;
    public int InputSize;
    public int Level;
    public int OutputSize;
    public int ReadPosition;
    public int WritePosition;
    public CompressionStream3 Compressor;

    public CompressionBuffer(int size, CompressionLevel compressionLevel, Strategy strategy, int level)
    {
        Input = new byte[size];
        int outputLength = size + (size / 32768 + 1) * 5 * 2;
        Output = new byte[outputLength];
        Compressor = new CompressionStream3();
        Compressor.InitDeflateWithFlush(compressionLevel, false);
        Compressor.OutputBuffer = Output;
        Compressor.InputBuffer = Input;
        Level = level;
    }
}
