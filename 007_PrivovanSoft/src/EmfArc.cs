/*
 * EMF arc record with a bounds record and start and end point pairs. All three are created empty
 * in the constructor and filled by Read from the reader.
 */
using System.IO;

[Record(y = RecordType.EMR_ARC, b = true)]
internal sealed class EmfArc : RecordBase5
{
    private BoundsRecord2 bounds;

    private Int32PairRecord startPoint;

    private Int32PairRecord endPoint;

    public EmfArc()
    {
        this.Bounds(new BoundsRecord2());
        this.StartPoint(new Int32PairRecord());
        this.EndPoint(new Int32PairRecord());
    }

    public BoundsRecord2 Bounds()
    {
        return this.bounds;
    }

    public void Bounds(BoundsRecord2 value)
    {
        this.bounds = value;
    }

    public Int32PairRecord StartPoint()
    {
        return this.startPoint;
    }

    public void StartPoint(Int32PairRecord value)
    {
        this.startPoint = value;
    }

    public Int32PairRecord EndPoint()
    {
        return this.endPoint;
    }

    public void EndPoint(Int32PairRecord value)
    {
        this.endPoint = value;
    }

    /// <summary>
    /// Call order must match the record layout of bounds, then start, then end; reordering would
    /// assign bytes to the wrong field.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        this.Bounds().ReadFrom(reader);
        this.StartPoint().ReadFrom(reader);
        this.EndPoint().ReadFrom(reader);
    }
}
