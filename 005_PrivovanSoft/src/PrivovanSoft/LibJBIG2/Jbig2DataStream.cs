/*
 * Wraps a byte array as a big-endian reader with a base offset and a read cursor. A sub-stream
 * shares its parent's array and adds its own offset to the parent's. The indexer, Length, Position
 * and the reads that take an offset all count from that base. ReadByte, ReadWord, ReadInt and the
 * cursor-based ReadData overloads read at the absolute cursor and advance it.
 */
namespace PrivovanSoft.LibJBIG2
{
    //this class used for encapsulating and wrapping byte[]
    //byte[]  => DataStream
    class Jbig2DataStream
    {
        private byte[] data;
        /// <summary>
        /// Base index into data; every relative index is added to it.
        /// </summary>
        private int offset= 0;
        /// <summary>
        /// Absolute index of the next byte a sequential read takes; Position converts it to and
        /// from the relative form.
        /// </summary>
        private int position = 0;

        public Jbig2DataStream(byte[] data)
        {
            this.data = data;
            this.offset = 0;
            this.position = 0;
        }
        /// <summary>
        /// The new stream starts reading at its own base, so its Position is 0. For a parent base
        /// of 4 and an offset of 10, both the base and the cursor are 14. The array is shared, not
        /// copied, so writes through the indexer show in both streams.
        /// </summary>
        public Jbig2DataStream(Jbig2DataStream datastream, int offset)
        {
            this.data = datastream.data;
            this.offset = datastream.offset+offset;
            this.position = this.offset;
        }
        
        public byte this[int index]
        {
            get { return this.data[this.offset + index]; }
            set { this.data[this.offset + index] = value; }
        }
        /// <summary>
        /// Counts bytes from the base to the array's end, not from the cursor.
        /// </summary>
        public int Length
        {
            get { return this.data.Length - this.offset; }
        }
        /// <summary>
        /// Bytes left after the cursor. For example, with an array length of 20, a base of 4 and an
        /// absolute cursor of 10: Length is 16, Position is 6 and Remain is 10.
        /// </summary>
        public int Remain
        {
            get { return this.Length - this.Position; }
        }
        /// <summary>
        /// The getter and the setter are both relative to offset.
        /// </summary>
        public int Position
        {
            get { return this.position - this.offset; }
            set { this.position = this.offset + value; }
        }
        public int AbsolutePosition
        {
            get { return this.position; }
        }
        public int OffSet
        {
            get { return this.offset; }
        }

        public byte ReadByte()
        {
            return this.data[this.position++];
        }
        public int ReadWord()
        {
            // The first byte is the high byte.
            int ret = ((this.data[this.position] << 8) | this.data[this.position + 1]);
            this.position += 2;
            return ret;
        }
        /// <summary>
        /// Reads at base plus offset without moving the cursor.
        /// </summary>
        public int ReadWord(int offset)
        {
            int pos = this.offset + offset;
            return ((this.data[pos] << 8) | this.data[pos + 1]);
        }
        public int ReadInt()
        {
            // Reads four bytes, high byte first; a first byte of 0x80 or more gives a negative
            // result.
            int ret = ((this.data[this.position] << 24) | (this.data[this.position + 1] << 16) | (this.data[this.position + 2] << 8) | this.data[this.position + 3]);
            this.position += 4;
            return ret;
        }
        public int ReadInt(int offset)
        {
            int pos = this.offset + offset;
            return ((this.data[pos] << 24) | (this.data[pos + 1] << 16) | (this.data[pos + 2] << 8) | this.data[pos + 3]);
        }
        /// <summary>
        /// Reads four bytes high byte first at a base-relative offset, without moving the cursor.
        /// Past the end it gives 0. Near the end the missing low bytes are zero: with Length 10 and
        /// offset 8, bytes 8 and 9 fill the top 16 bits.
        /// </summary>
        public uint ReadUInt(int offset)
        {
            uint word;
            if (offset + 4 < this.Length)
                word = ((uint)this[offset] << 24) | ((uint)this[offset + 1] << 16) | ((uint)this[offset + 2] << 8) | this[offset + 3];
            else if (offset >= this.Length)
                word = 0;
            else
            {
                word = 0;
                for (int index = 0; index < this.Length - offset; index++)
                    word |= (uint)this[offset + index] << ((3 - index) << 3);
            }
            return word;
        }
        /// <summary>
        /// Fills word like the other overload, but returns true only when offset is at or past the
        /// end, and then leaves word unchanged.
        /// </summary>
        public bool ReadUInt(int offset, ref uint word)
        {
            if (offset + 4 < this.Length)
                word = ((uint)this[offset] << 24) | ((uint)this[offset + 1] << 16) | ((uint)this[offset + 2] << 8) | this[offset + 3];
            else if (offset >= this.Length)
                return true;
            else
            {
                word = 0;
                for (int index = 0; index < this.Length - offset; index++)
                    word |= (uint)this[offset + index] << ((3 - index) << 3);
            }
            return false;
        }
        public void ReadData(sbyte[] data, int size)
        {
            for (int index = 0; index < size; index++)
                data[index] = (sbyte)this.ReadByte();
        }
        public void ReadData(byte[] data, int size)
        {
            for (int index = 0; index < size; index++)
                data[index] = this.ReadByte();
        }
        public void ReadData(byte[] data, int index, int size)
        {
            for (int i = 0; i < size; i++)
                data[index + i] = this.ReadByte();
        }
        /// <summary>
        /// Copies from a base-relative offset through the indexer and leaves the cursor alone.
        /// </summary>
        public void ReadData(int offset, byte[] data, int index, int size)
        {
            for (int i = 0; i < size; i++)
                data[index + i] = this[offset + i];
        }
        public void ReadData(int offset, sbyte[] data, int index, int size)
        {
            for (int i = 0; i < size; i++)
                data[index + i] = (sbyte) this[offset + i];
        }
        /// <summary>
        /// Consumes bytes while they match and stops at the first mismatch, so the cursor also
        /// moves past the mismatched byte; an empty array returns true without reading.
        /// </summary>
        public bool CompareData(byte[] data)
        {
            for (int index = 0; index < data.Length; index++)
            {
                if (data[index] != this.ReadByte())
                    return false;
            }
            return true;
        }
        
    }
}
