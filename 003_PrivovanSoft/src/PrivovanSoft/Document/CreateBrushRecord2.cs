/*
 * Reads one EMF brush-creation record's six 32-bit fields in order and, when the fourth field is
 * nonzero, wraps the offsets and sizes in a DibBitmap anchored at the record's start. The
 * accessors only store and return fields. The two WordCount overloads touch different fields: the
 * parameterless one returns recordOffset and the uint one sets brushIndex.
 */
using System.IO;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// The six 32-bit fields read by ReadFields total 6 × 4 = 24 bytes, which matches RecordSize.
    /// </summary>
    [EmfRecordAttribute(RecordType = EmfRecordType.EMR_CREATEBRUSHINDIRECT, RecordSize = 24U)]
    internal sealed class CreateBrushRecord2 : EmfRecordBase
    {
        /// <summary>
        /// Stream position where the record began, 8 bytes before its fields; DibBitmap adds its
        /// offsets to this value.
        /// </summary>
        private long recordOffset;
        private uint brushIndex;
        private uint byteSize;
        private uint brushColor;
        private uint brushHatch;
        private uint brushUsage;
        private uint imageHeaderSize;
        private DibBitmap dibImage;

        /// <summary>
        /// Returns recordOffset, not a count; the uint overload of the same name writes brushIndex
        /// instead.
        /// </summary>
        public long WordCount()
        {
            return this.recordOffset;
        }
        public void SetRecordOffset(long value)
        {
            this.recordOffset = value;
        }
        public uint GetBrushIndex()
        {
            return this.brushIndex;
        }
        public void WordCount(uint value)
        {
            this.brushIndex = value;
        }
        public uint ByteSize()
        {
            return this.byteSize;
        }
        public void ByteSize(uint value)
        {
            this.byteSize = value;
        }
        public uint GetBrushColor()
        {
            return this.brushColor;
        }
        public void SetBrushColor(uint value)
        {
            this.brushColor = value;
        }
        public uint GetBrushHatch()
        {
            return this.brushHatch;
        }
        public void SetBrushHatch(uint value)
        {
            this.brushHatch = value;
        }
        public uint GetBrushUsage()
        {
            return this.brushUsage;
        }
        public void SetBrushUsage(uint value)
        {
            this.brushUsage = value;
        }
        public uint GetImageHeaderSize()
        {
            return this.imageHeaderSize;
        }
        public void SetImageHeaderSize(uint value)
        {
            this.imageHeaderSize = value;
        }
        public DibBitmap GetDibImage()
        {
            return this.dibImage;
        }
        public void SetDibImage(DibBitmap value)
        {
            this.dibImage = value;
        }

        public override void ReadFields(BinaryReader reader)
        {
            // The reader is at the first field, so subtracting 8 yields the record's start, the
            // base for the offsets read next.
            SetRecordOffset(reader.BaseStream.Position - 8L);
            WordCount(reader.ReadUInt32());
            ByteSize(reader.ReadUInt32());
            SetBrushColor(reader.ReadUInt32());
            SetBrushHatch(reader.ReadUInt32());
            SetBrushUsage(reader.ReadUInt32());
            SetImageHeaderSize(reader.ReadUInt32());
            // When the fourth field is zero no bitmap is built and dibImage stays null.
            if (GetBrushHatch() != 0U)
            {
                // Arguments map by position onto DibBitmap's pixelDataOffset, headerSize,
                // imageOffset, imageSize and streamStart; the constructor only stores them and
                // reads nothing from the stream.
                SetDibImage(new DibBitmap(GetBrushColor(), GetBrushHatch(), GetBrushUsage(), GetImageHeaderSize(), WordCount()));
            }
        }
    }
}
