/// <summary>
/// EMF SETBRUSHORGEX record whose payload is one Int32PairRecord, created in the constructor and
/// filled by WqFgZ from the reader.
/// </summary>
[Record(y = RecordType.EMR_SETBRUSHORGEX, U = 16u)]
internal sealed class SetBrushOriginRecord : RecordBase5
{
    private Int32PairRecord brushOrigin;
    public SetBrushOriginRecord()
    {
        SetBrushOrigin(new Int32PairRecord());
    }
    public Int32PairRecord BrushOrigin()
    {
        return brushOrigin;
    }
    public void SetBrushOrigin(Int32PairRecord origin)
    {
        brushOrigin = origin;
    }
    public override void WqFgZ(System.IO.BinaryReader reader)
    {
        BrushOrigin().ReadFrom(reader);
    }
}
