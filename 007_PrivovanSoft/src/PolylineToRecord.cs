using System.Collections.Generic;
using System.IO;

/// <summary> Implements EMR_POLYLINETO. </summary>
[RecordAttribute(Enabled = true, Owner = RecordType.EMR_POLYLINETO)]
internal sealed class PolylineToRecord : RecordBase5
{
    #region fields
    /// <summary> Bounds. </summary>
    private BoundsRecord2 bounds;

    /// <summary> Number of vertices </summary>
    private uint pointCount;

    /// <summary> Endpoints </summary>
    private Int32PairRecord[] points;
    #endregion

    #region constructors
    /// <summary> Constructor. </summary>
    public PolylineToRecord()
    {
        // Bounds are created up front so ReadFrom can read into them.
        this.Bounds(new BoundsRecord2());
    }
    #endregion

    #region methods
    /// <summary> A <c> BoundsRecord2 </c> object containing the bounding rectangle,
    /// in device units. </summary>
    public BoundsRecord2 Length()
    {
        return this.bounds;
    }

    /// <summary> A <c> BoundsRecord2 </c> object containing the bounding rectangle,
    /// in device units. </summary>
    public void Bounds(BoundsRecord2 value)
    {
        this.bounds = value;
    }

    /// <summary> Number of vertices </summary>
    public uint PointCount()
    {
        return this.pointCount;
    }

    /// <summary> Number of vertices </summary>
    public void Length(uint value)
    {
        this.pointCount = value;
    }

    /// <summary> Endpoints </summary>
    public Int32PairRecord[] Points()
    {
        return this.points;
    }

    /// <summary> Endpoints </summary>
    public void Points(Int32PairRecord[] value)
    {
        this.points = value;
    }

    /// <summary> Reads from the stream. </summary>
    /// <param name="reader"> The reader. </param>
    public override void ReadFrom(BinaryReader reader)
    {
        // The order is fixed by the record layout: bounds first, then the vertex count, then that
        // many points.
        this.Length().ReadFrom(reader);
        this.Length(reader.ReadUInt32());

        // Points are collected as they are read, so the storage grows only with the data actually present.
        List<Int32PairRecord> readPoints = new List<Int32PairRecord>();
        for (uint i = 0; i < this.PointCount(); i++)
        {
            Int32PairRecord point = new Int32PairRecord();
            point.ReadFrom(reader);
            readPoints.Add(point);
        }
        // After a read, the array length always equals PointCount.
        this.Points(readPoints.ToArray());
    }
    #endregion
}
