/*
 * Reads a 16-bit poly-polyline record in a fixed order: the bounds header, the polygon count and
 * point count, the point count of each polygon, then the points. Both counts go through
 * CheckedCount before any array is allocated, so an inflated count fails instead of allocating.
 * The constructor creates the header that ReadFields reads into, which means the header must not
 * be null when reading.
 */
using System;
using System.IO;

[RecordAttribute(Type = RecordType.EMR_POLYPOLYLINE16, IsSupported = true)]
internal sealed class PolyPolylineRecord : RecordBase5
{
   private BoundsRecord2 header;

   private uint polygonCount;

   private uint pointCount;

   private uint[] polyPointCounts;

   private PointEntry[] points;

   public PolyPolylineRecord()
   {
      this.SetHeader(new BoundsRecord2());
   }

   public BoundsRecord2 Header()
   {
      return header;
   }

   public void SetHeader(BoundsRecord2 value)
   {
      header = value;
   }

   public uint PolygonCount()
   {
      return polygonCount;
   }

   public void SetPolygonCount(uint value)
   {
      polygonCount = value;
   }

   public uint PointCount()
   {
      return this.pointCount;
   }

   public void SetPointCount(uint value)
   {
      this.pointCount = value;
   }

   public uint[] PolyPointCounts()
   {
      return this.polyPointCounts;
   }

   public void SetPolyPointCounts(uint[] value)
   {
      this.polyPointCounts = value;
   }

   public PointEntry[] Points()
   {
      return this.points;
   }

   public void SetPoints(PointEntry[] value)
   {
      this.points = value;
   }

   public override void ReadFields(BinaryReader reader)
   {
      this.Header().ReadFrom(reader);
      this.SetPolygonCount(reader.ReadUInt32());
      this.SetPointCount(reader.ReadUInt32());
      // Each per-polygon count is a four-byte uint, so four bytes per entry is the minimum the
      // stream must hold.
      this.SetPolyPointCounts(new uint[CheckedCount(reader, this.PolygonCount(), 4)]);
      // The int cast cannot go negative here, because CheckedCount already threw for counts above
      // int.MaxValue.
      for (int i = 0; i < (int)this.PolygonCount(); i++)
      {
         this.PolyPointCounts()[i] = reader.ReadUInt32();
      }
      // One byte per point is a loose lower bound, so this check only rejects counts far beyond
      // the remaining data.
      this.SetPoints(new PointEntry[CheckedCount(reader, this.PointCount(), 1)]);
      for (int j = 0; j < (int)this.PointCount(); j++)
      {
         this.Points()[j] = new PointEntry();
         this.Points()[j].ReadFrom(reader);
      }
   }

   /// <summary>
   /// Example: a seekable stream with 40 bytes left and a count of 11 at four bytes each throws,
   /// because 11 &gt; 10. Non-seekable streams are only checked against int.MaxValue.
   /// </summary>
   private static int CheckedCount(BinaryReader reader, uint count, int minEntrySize)
   {
      Stream stream = reader.BaseStream;
      if (count > int.MaxValue || (stream.CanSeek && count > (stream.Length - stream.Position) / minEntrySize))
      {
         throw new EndOfStreamException();
      }
      return (int)count;
   }
}
