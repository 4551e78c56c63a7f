/// <summary>
/// Plain data holder: a source plus fixed-size arrays, with 256 entries each for symbols and
/// lengths.
/// </summary>
internal sealed class HuffmanTable
{
    public jm source;

    public int[] limits = new int[18];

    public int[] offsets = new int[17];

    public int[] symbols = new int[256];

    public byte[] lengths = new byte[256];

    public HuffmanTable()
    {
    }
}
