using System;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

/// <summary> Drawing group record. </summary>
internal sealed class DrawingGroupRecord : FlaggedRecord
{
    #region fields
    private static ErrorRecord recordInfo;
    #endregion

    #region constructors
    static DrawingGroupRecord()
    {
        // The record info is looked up once per type and shared by every instance.
        DrawingGroupRecord.recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985598));
    }

    private uint clusterCount;

    private uint shapeCount;

    private uint drawingCount;

    private ArrayList clusters = new ArrayList();

    /// <summary> Constructor. </summary>
    public DrawingGroupRecord() : base(DrawingGroupRecord.recordInfo, RecordKind.DrawingGroup)
    {
        // A newly built record starts with no raw data.
        base.Z((byte[])null);
    }

    /// <summary> Constructor. </summary>
    /// <param name="reader"> Reader to get the data from. </param>
    public DrawingGroupRecord(BinaryReader reader) : base(DrawingGroupRecord.recordInfo, reader, RecordKind.DrawingGroup)
    {
    }
    #endregion

    #region methods
    /// <summary>
    /// Adds a cluster for each sheet of the collection.
    /// </summary>
    public void AddItems(ColumnCollection2 items)
    {
        // Cluster ids start at 1 and go up by one per sheet in the collection.
        uint id = 0;

        foreach (Worksheet entry in items)
        {
            // The shape count adds to what earlier calls left. The drawing count bumped here is
            // reset by AddCluster to the cluster list size.
            this.shapeCount += (uint)entry.GetRowStore().job();
            id++;
            this.drawingCount++;
            this.AddCluster(id, (uint)entry.GetRowStore().job());
        }
    }

    /// <summary> Loads the record. </summary>
    /// <param name="reader"> Stream to read. </param>
    /// <returns> Number of bytes read. </returns>
    public override int ReadHeader(BinaryReader reader)
    {
        int bytesRead = base.ReadHeader(reader);

        // The first value is read and dropped. BuildBody writes a constant in its place.
        reader.ReadUInt32();
        this.clusterCount = reader.ReadUInt32();
        this.shapeCount = reader.ReadUInt32();
        this.drawingCount = reader.ReadUInt32();

        // The stored cluster count is one more than the number of entries that follow, matching
        // how AddCluster sets it.
        for (int i = 0; i < this.clusterCount - 1; i++)
        {
            this.clusters.Add(new TwoWordRecord(reader));
        }

        return bytesRead;
    }

    /// <summary> Converts the data to a byte array. </summary>
    /// <param name="group"> Order. </param>
    /// <returns> An array containing the bytes that form the data. </returns>
    protected override byte[] BuildBody(ListGroup group)
    {
        BufferWriter d = new BufferWriter();
        d.WriteUInt32(1024u, 0);
        d.WriteUInt32(this.clusterCount, 4);
        d.WriteUInt32(this.shapeCount, 8);
        d.WriteUInt32(this.drawingCount, 12);

        // Cluster entries start after the 16-byte fixed part of four 32-bit values.
        int pos = 16;

        // Add the rest of rows
        for (int i = 0; i < this.clusters.Count; i++)
        {
            byte[] BKBytes = ((TwoWordRecord)this.clusters[i]).ToBytes();
            d.WriteBytesRange(BKBytes, pos, 0, BKBytes.Length);

            pos += BKBytes.Length;
        }

        return d.ToByteArray();
    }

    /// <param name="key"> Key </param>
    /// <param name="value"> Value of the key. </param>
    private void AddCluster(uint key, uint value)
    {
        var bkData = new TwoWordRecord(key, value);
        this.clusters.Add(bkData);
        // The count is kept one above the list size. For example, 3 clusters give clusterCount 4
        // and drawingCount 3.
        this.clusterCount = (uint)(this.clusters.Count + 1);
        this.drawingCount = (uint)(this.clusters.Count);
    }
    #endregion
}
