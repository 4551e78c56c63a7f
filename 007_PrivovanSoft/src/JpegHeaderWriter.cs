/// <summary>
/// The buffer stays empty until InitSource loads the source reader's Buffer and Mark. Each call to
/// FillInputBuffer posts ErrorCode 100 to Source.bhb and substitutes the two-byte EndOfImageMarker.
/// </summary>
internal class JpegHeaderWriter : BitReader2
{
    protected AD Source;

    private static readonly byte[] EndOfImageMarker = new byte[2] { 255, 217 };

    public JpegHeaderWriter(AD source)
    {
        SetBuffer(null, 0);
        Source = source;
    }

    public override void InitSource()
    {
        BufferedStreamReader reader = Source.jcj();
        SetBuffer(reader.Buffer, reader.Mark);
    }

    public override bool FillInputBuffer()
    {
        ((ProcessorBase2)Source.bhb).Post((ErrorCode)100);
        SetBuffer(EndOfImageMarker, 2);
        return true;
    }
}
