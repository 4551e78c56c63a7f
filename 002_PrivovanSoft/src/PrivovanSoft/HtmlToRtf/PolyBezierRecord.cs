/*
 * Reads one metafile record of points from a binary stream, in this order: the header, a 32-bit
 * point count, then that many points. The count is checked before the array is allocated.
 */
using System;
using System.IO;

namespace PrivovanSoft.HtmlToRtf
{
    [Record(Type = EmfRecordType.EMR_POLYBEZIER, Supported = true)]
    internal sealed class PolyBezierRecord : MetafileRecord
    {
        private RecordData header;
        private uint pointCount;
        private EmfPoint[] points;

        public PolyBezierRecord()
        {
            // Deserialize reads into the existing header and does not create one, so it must be
            // set here first.
            this.SetHeader(new RecordData());
        }

        public RecordData GetHeader()
        {
            return header;
        }

        public void SetHeader(RecordData value)
        {
            header = value;
        }

        public uint GetPointCount()
        {
            return this.pointCount;
        }

        public void SetPointCount(uint value)
        {
            this.pointCount = value;
        }

        public EmfPoint[] GetPoints()
        {
            return this.points;
        }

        public void SetPoints(EmfPoint[] value)
        {
            this.points = value;
        }

        public override void Deserialize(
            BinaryReader reader)
        {
            this.GetHeader().Read(reader);

            uint count = reader.ReadUInt32();
            Stream stream = reader.BaseStream;
            // Rejects a count too large for an array size, or one larger than the bytes left in a
            // seekable stream. For example, a count of 1,000 with 40 bytes remaining throws before
            // allocating.
            if (count > int.MaxValue ||
                (stream.CanSeek && count > stream.Length - stream.Position))
            {
                throw new EndOfStreamException();
            }

            this.SetPointCount(count);

            this.SetPoints(new EmfPoint[(int)GetPointCount()]);

            for (int i = 0; i < GetPointCount(); i++)
            {
                // Each slot gets a new point, which then reads its own fields from the stream.
                GetPoints()[i] = new EmfPoint();
                GetPoints()[i].Read(reader);
            }
        }
    }
}
