/*
 * Reads big-endian bytes, 16-bit words and 32-bit integers from a byte array through a window that
 * starts at offset. A stream built from another one shares the same array and starts delta bytes
 * further on, so writes through the indexer are seen by both. Sequential reads advance cursor,
 * while the indexer and the overloads that take a position leave it alone. Position is measured
 * from the window start; AbsolutePosition is the raw array index.
 */
namespace PrivovanSoft.LibJBIG2
{
    // JBIG2 data stream
    internal class Jbig2DataStream
    {
        private byte[] data;
        private int offset;
        private int cursor;

        public Jbig2DataStream(byte[] data)
        {
            this.data = data;
            this.offset = 0;
            this.cursor = 0;
        }

        /// <summary>
        /// The new start is the old start plus delta, not the old cursor; e.g. old offset 10 and
        /// delta 6 give offset and cursor 16, so Position reads 0.
        /// </summary>
        public Jbig2DataStream(Jbig2DataStream old, int delta)
        {
            data = old.data;
            offset = old.offset + delta;
            cursor = offset;
        }

        /// <summary>
        /// Indexes from the window start, not from cursor, so reading here never moves the read
        /// position.
        /// </summary>
        public byte this[int index]
        {
            get { return data[offset + index]; }
            set { data[offset + index] = value; }
        }

        /// <summary>
        /// Counts bytes from the window start to the end of the shared array, so a derived stream
        /// is shorter by its delta.
        /// </summary>
        public int Length
        {
            get { return data.Length - offset; }
        }

        public int Remain
        {
            get { return Length - Position; }
        }

        public int Position
        {
            get { return cursor - offset; }
            set { cursor = offset + value; }
        }

        public int AbsolutePosition
        {
            get { return cursor; }
        }

        public int OffSet
        {
            get { return offset; }
        }

        public byte ReadByte()
        {
            return data[cursor++];
        }

        /// <summary>
        /// Big-endian: bytes 0x12 then 0x34 give 0x1234.
        /// </summary>
        public int ReadWord()
        {
            int result = (data[cursor] << 8) | data[cursor + 1];
            cursor += 2;
            return result;
        }

        /// <summary>
        /// The argument is measured from the window start, and cursor stays where it is.
        /// </summary>
        public int ReadWord(int offset)
        {
            int ctemp = this.offset + offset;
            return (data[ctemp] << 8) | data[ctemp + 1];
        }

        /// <summary>
        /// Big-endian; a first byte of 0x80 or more gives a negative int, because the shift by 24
        /// reaches the sign bit.
        /// </summary>
        public int ReadInt()
        {
            int result = (data[cursor] << 24) | (data[cursor + 1] << 16) | (data[cursor + 2] << 8) | data[cursor + 3];
            cursor += 4;
            return result;
        }

        public int ReadInt(int offset)
        {
            int ctemp = this.offset + offset;
            return (data[ctemp] << 24) | (data[ctemp + 1] << 16) | (data[ctemp + 2] << 8) | data[ctemp + 3];
        }

        /// <summary>
        /// Pads a short tail with zero low bytes: with only 0xAB 0xCD left at index the result is
        /// 0xABCD0000, and at or past the end it is 0.
        /// </summary>
        public uint ReadUInt(int index)
        {
            uint result;
            if (index + 4 < Length)
            {
                result = ((uint)this[index]) << 24 | ((uint)this[index + 1]) << 16 | ((uint)this[index + 2]) << 8 | ((uint)this[index + 3]);
            }
            else
            {
                if (index >= Length)
                {
                    return 0;
                }
                result = 0;
                for (int i = 0; i < Length - index; i++)
                {
                    result |= ((uint)this[index + i]) << ((3 - i) << 3);
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes the same way as ReadUInt(int), but returns true and leaves value untouched when
        /// index is at or past Length; false means value was set.
        /// </summary>
        public bool ReadUInt(int index, ref uint value)
        {
            uint result;
            if (index + 4 < Length)
            {
                result = ((uint)this[index]) << 24 | ((uint)this[index + 1]) << 16 | ((uint)this[index + 2]) << 8 | ((uint)this[index + 3]);
            }
            else
            {
                if (index >= Length)
                {
                    return true;
                }
                result = 0;
                for (int i = 0; i < Length - index; i++)
                {
                    result |= ((uint)this[index + i]) << ((3 - i) << 3);
                }
            }

            value = result;
            return false;
        }

        /// <summary>
        /// Each byte is cast to sbyte, so 0xFF is stored as -1.
        /// </summary>
        public void ReadData(sbyte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[i] = (sbyte)ReadByte();
            }
        }

        public void ReadData(byte[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[i] = ReadByte();
            }
        }

        public void ReadData(byte[] buffer, int start, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[start + i] = ReadByte();
            }
        }

        /// <summary>
        /// Copies through the indexer from a window-relative source position, leaving cursor
        /// unchanged.
        /// </summary>
        public void ReadData(int srcstart, byte[] buffer, int start, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[start + i] = this[srcstart + i];
            }
        }

        public void ReadData(int srcstart, sbyte[] buffer, int start, int count)
        {
            for (int i = 0; i < count; i++)
            {
                buffer[start + i] = (sbyte)this[srcstart + i];
            }
        }

        /// <summary>
        /// Consumes bytes as it compares and stops at the first mismatch, so cursor ends just past
        /// that byte.
        /// </summary>
        public bool CompareData(byte[] src)
        {
            for (int i = 0; i < src.Length; i++)
            {
                if (src[i] != ReadByte())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
