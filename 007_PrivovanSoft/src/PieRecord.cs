/*
 * Record of type EMR_PIE with a bounding box and two integer-pair points. The constructor creates
 * all three so ReadBody can fill them in place.
 */
using System.IO;

[Record(y = RecordType.EMR_PIE, b = true)] sealed class PieRecord : RecordBase5
{
    private BoundsRecord2 bounds;
    private Int32PairRecord startPoint;
    private Int32PairRecord endPoint;

    public PieRecord()
    {
        Bounds(new BoundsRecord2());
        StartPoint(new Int32PairRecord());
        EndPoint(new Int32PairRecord());
    }

    public BoundsRecord2 Bounds() => bounds;
    public void Bounds(BoundsRecord2 value) => bounds = value;
    public Int32PairRecord StartPoint() => startPoint;
    public void StartPoint(Int32PairRecord value) => startPoint = value;
    public Int32PairRecord EndPoint() => endPoint;
    public void EndPoint(Int32PairRecord value) => endPoint = value;

    /// <summary>
    /// Reads bounds, then start point, then end point; changing this order changes which bytes land
    /// in which field.
    /// </summary>
    public override void ReadBody(System.IO.BinaryReader reader)
    {
        this.Bounds().ReadFrom(reader);
        StartPoint().ReadFrom(reader);
        EndPoint().ReadFrom(reader);
    }
}
