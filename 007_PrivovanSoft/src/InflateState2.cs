/// <summary>
/// Plain holder of mutable decoding state with public fields and no behaviour; every field starts
/// at its default, and Window starts at four bytes.
/// </summary>
internal sealed class InflateState2
{
    // Fields
    public bool             IsFinal   = false;
    public InflateTable     Table     = null;
    public int              Bits      = 0;
    public int              BitCount  = 0;
    public bool             Eof       = false;
    public sbyte[]          Window    = new sbyte[4];
}
#nullable restore
