/*
 * Wraps a byte array as a big-endian reader whose indexes, length and position are measured from a
 * base offset. A stream built from another stream shares the same array but counts from a later
 * byte. Sequential reads advance one shared cursor. The overloads that take a pos argument read at
 * an offset-relative index and leave the cursor where it was.
 */
namespace PrivovanSoft.LibJBIG2
{
    class Jbig2DataStream
    {
        byte[] data;
        int offset;
        /// <summary>
        /// Absolute index into data of the next sequential read; the Position property turns it
        /// into an offset-relative value.
        /// </summary>
        int position;
        public byte this[int index]
        {
            get { return data[offset + index]; }
            set { data[offset + index] = value; }
        }

        /// <summary>
        /// Counts bytes from the base offset to the end of the shared array, not bytes left to
        /// read; for example, a 100-byte array with offset 30 gives 70.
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
            get { return position - offset; }
            set { position = offset + value; }
        }

        public int AbsolutePosition
        {
            get { return position; }
        }

        public int OffSet
        {
            get { return offset; }
        }

        public byte ReadByte()
        {
            return data[position++];
        }

        public int ReadWord()
        {
            // The first byte is the high one, so bytes 0x12 and 0x34 give 0x1234.
            int word = (data[position] << 8)
                | data[position + 1];

            position += 2;
            return word;
        }

        public int ReadWord(int pos)
        {
            int temp = offset + pos;
            return (data[temp] << 8)
                | data[temp + 1];
        }

        public int ReadInt()
        {
            // Shifting the first byte left by 24 into an int gives a negative result when its top
            // bit is set; for example, bytes FF 00 00 00 give -16777216.
            int dword = (data[position] << 24)
                | (data[position + 1] << 16)
                | (data[position + 2] << 8)
                | data[position + 3];

            position += 4;
            return dword;
        }

        public int ReadInt(int pos)
        {
            int temp = offset + pos;
            return (data[temp] << 24)
                | (data[temp + 1] << 16)
                | (data[temp + 2] << 8)
                | data[temp + 3];
        }

        public uint ReadUInt(int pos)
        {
            uint word;

            // Bytes past the end read as zero. With Length 10 and pos 8, the loop puts bytes 8 and
            // 9 into bits 31 to 16 and leaves the low half zero. When pos + 4 equals Length, the
            // loop still covers all four bytes.
            if (pos + 4 < Length)
                word = ((uint)this[pos] << 24)
                    | ((uint)this[pos + 1] << 16)
                    | ((uint)this[pos + 2] << 8)
                    | this[pos + 3];

            else if (pos < Length)
            {
                word = 0;
                for (int i = 0; i < Length - pos; i++)
                    word |= (uint)this[pos + i] << ((3 - i) << 3);
            }

            else
                return 0;

            return word;
        }

        /// <summary>
        /// Decodes the same way as the overload above. It returns true only when pos is at or
        /// beyond Length, and in that case word keeps the caller's value.
        /// </summary>
        public bool ReadUInt(int pos, ref uint word)
        {
            if (pos + 4 < Length)
                word = ((uint)this[pos] << 24)
                    | ((uint)this[pos + 1] << 16)
                    | ((uint)this[pos + 2] << 8)
                    | this[pos + 3];

            else if (pos < Length)
            {
                word = 0;
                for (int i = 0; i < Length - pos; i++)
                    word |= (uint)this[pos + i] << ((3 - i) << 3);
            }

            else
                return true;

            return false;
        }

        public void ReadData(sbyte[] b, int length)
        {
            for (int i = 0; i < length; i++)
                b[i] = (sbyte)ReadByte();
        }

        public void ReadData(byte[] b, int length)
        {
            for (int i = 0; i < length; i++)
                b[i] = ReadByte();
        }

        public void ReadData(byte[] b, int dest, int length)
        {
            for (int i = 0; i < length; i++)
                b[dest + i] = ReadByte();
        }

        /// <summary>
        /// Copies from an offset-relative position without moving the cursor.
        /// </summary>
        public void ReadData(int pos, byte[] b, int dest, int length)
        {
            for (int i = 0; i < length; i++)
                b[dest + i] = this[pos + i];
        }

        public void ReadData(int pos, sbyte[] b, int dest, int length)
        {
            for (int i = 0; i < length; i++)
                b[dest + i] = (sbyte)this[pos + i];
        }

        /// <summary>
        /// Consumes bytes as it compares, so after a mismatch the cursor sits just past the first
        /// differing byte.
        /// </summary>
        public bool CompareData(byte[] b)
        {
            for (int i = 0; i < b.Length; i++)
                if (b[i] != ReadByte())
                    return false;

            return true;
        }

        #region Constructors

        public Jbig2DataStream(byte[] data)
        {
            this.data = data;
            offset = 0;
            position = 0;
        }

        public Jbig2DataStream(Jbig2DataStream stream, int offs)
        {
            data = stream.data;
            // offs is added to the parent's own offset, so offsets stack; the cursor starts at the
            // new base, which is Position 0.
            offset = stream.offset + offs;
            position = offset;
        }
        #endregion
    }
}
