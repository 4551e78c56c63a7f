/// <summary>
/// Reads a record holding several polylines: a bounds header, the polyline count, the total point
/// count, one point count per polyline, then every point as a pair of 32-bit integers in one flat
/// array. Before each array is allocated, EnsureAvailable checks that enough bytes remain in the
/// stream. A corrupt count then throws EndOfStreamException instead of allocating a very large
/// array.
/// </summary>
[Record(Owner = RecordType.EMR_POLYPOLYLINE, Enabled = true)]
sealed class PolyPolyLineRecord : RecordBase5
{
    private BoundsRecord2 _header;
    private uint _polyCount;
    private uint _pointCount;
    private uint[] _polyPointCounts;
    private Int32PairRecord[] _points;

    public PolyPolyLineRecord()
    {
        this.Header = new BoundsRecord2();
    }

    public BoundsRecord2 Header
    {
        get { return this._header; }
        set { this._header = value; }
    }

    public uint PolyCount
    {
        get { return this._polyCount; }
        set { this._polyCount = value; }
    }

    public uint PointCount
    {
        get { return this._pointCount; }
        set { this._pointCount = value; }
    }

    public uint[] PolyPointCounts
    {
        get { return this._polyPointCounts; }
        set { this._polyPointCounts = value; }
    }

    public Int32PairRecord[] Points
    {
        get { return this._points; }
        set { this._points = value; }
    }

    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        this.Header.ReadFrom(reader);
        this.PolyCount = reader.ReadUInt32();
        this.PointCount = reader.ReadUInt32();

        EnsureAvailable(reader, this.PolyCount, sizeof(uint));
        this.PolyPointCounts = new uint[this.PolyCount];
        for (int i = 0; i < this.PolyCount; i++)
            this.PolyPointCounts[i] = reader.ReadUInt32();

        // Each point takes 2 * sizeof(int) = 8 bytes.
        EnsureAvailable(reader, this.PointCount, 2 * sizeof(int));
        this.Points = new Int32PairRecord[this.PointCount];
        for (int i = 0; i < this.PointCount; i++)
        {
            this.Points[i] = new Int32PairRecord();
            this.Points[i].ReadFrom(reader);
        }
    }

    private static void EnsureAvailable(System.IO.BinaryReader reader, uint count, int elementSize)
    {
        System.IO.Stream stream = reader.BaseStream;
        // The product is computed in 64 bits, so a count near uint.MaxValue cannot overflow.
        // Example: 10 points need 80 bytes, so with 50 bytes left it throws. Streams that cannot
        // seek are not checked.
        if (stream.CanSeek && (ulong)count * (ulong)elementSize > (ulong)System.Math.Max(0L, stream.Length - stream.Position))
            throw new System.IO.EndOfStreamException();
    }
}
