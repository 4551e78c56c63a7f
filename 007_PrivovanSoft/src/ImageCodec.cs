/// <summary>
/// Abstract codec base holding a size fixed at construction and a Rank field; subclasses supply
/// header and footer reading, strip decoding with flag or count variants, and decoding into a Dz.
/// </summary>
internal abstract class ImageCodec
{
    protected internal int Rank;

    protected internal int Size;

    protected internal ImageCodec(int size)
    {
        Size = size;
    }

    public abstract int ReadHeader();

    public abstract int ReadFooter();

    public abstract int DecodeStrip(byte[] buffer, int offset, bool first, bool last, bool flush);

    public abstract int DecodeStripWithCount(byte[] buffer, int offset, bool first, bool last, int count);

    public abstract void DecodeInto(Dz target);
}
