/*
 * Packs values into a fixed-size byte buffer, either bit by bit or a whole byte at a time, and
 * hands the result out through Read or ToArray. Bit writes gather in a 32-bit accumulator. They
 * reach the buffer two bytes at a time once 16 bits have built up. Byte writes go straight to the
 * buffer at pos and skip the accumulator, so any pending bits must be flushed with FlushBits
 * first. Otherwise those bits land after the bytes. Read and ToArray both take from the stretch
 * between beginPos and pos, then rewind the positions so the buffer can be reused.
 */
using System;

namespace BitPacking
{
	internal class BitWriter
	{
        protected byte[] buffer;
        /// <summary>
        /// Holds the pending bits, with the first bit written in the lowest position. bitPos counts
        /// how many are pending.
        /// </summary>
        private uint bits;
        private int bitPos;
        private int pos;
        /// <summary>
        /// Marks the start of the data that Read has not yet handed out.
        /// </summary>
        private int beginPos;

        public BitWriter(): this( 0x1000 )
        {
        }

        public BitWriter( int preInitSize )
        {
            // The buffer never grows, so writing past preInitSize throws IndexOutOfRangeException.
            buffer = new byte[preInitSize];
        }

        public void FlushBits()
        {
            // With 10 pending bits, two bytes are written, low byte first, and the top six bits of
            // the second byte are zero.
            if ( bitPos > 0 )
            {
                buffer[ pos++ ] = ( byte ) bits;
                if ( bitPos > 8 )
                    buffer[ pos++ ] = ( byte )( bits >> 8 );
            }
            bits = 0;
            bitPos = 0;
        }

        public int Read( byte[] outData, int start, int count)
        {
            // Moves one complete pending byte into the buffer so that Read can hand it out.
            if ( bitPos >= 8 )
            {
                buffer[ pos++ ] = ( byte ) bits;
                bits >>= 8;
                bitPos -= 8;
            }

            // There is enough data, so only beginPos advances and the rest stays for the next
            // call.
            if ( count <= pos - beginPos )
            {
                Array.Copy( buffer, beginPos, outData, start, count );
                beginPos += count;
                return count;
            }

            // A short read returns everything left and rewinds both positions to zero.
            count = pos - beginPos;

            Array.Copy( buffer, beginPos, outData, start, count );
            beginPos = 0;
            pos = 0;
            return  count;
        }

        public void Reset( )
        {
            beginPos = 0;
            pos = 0;
            bitPos = 0;
            bits = 0;
        }

        public byte[] ToArray()
        {
            // Only bytes already in the buffer are copied. Pending bits stay in the accumulator.
            byte[] _data = new byte[pos - beginPos];
            Array.Copy(this.buffer, beginPos, _data, 0, _data.Length);
            pos = 0;
            this.beginPos = 0;
            
            return _data;
        }

        public void WriteBits(int value, int count)
        {
            // value is not masked to count bits. For example, with bitPos 5, writing 3 with count
            // 2 sets bits 5 and 6, and bitPos becomes 7.
            bits |= (uint)(value << bitPos);
            bitPos += count;
            // If bitPos reaches 20, two bytes are stored and the top 4 bits shift down as the new
            // pending bits.
            if (bitPos >= 16)
            {
                buffer[pos++] = (byte)bits;
                buffer[pos++] = (byte)(bits >> 8);
                bits >>= 16;
                bitPos -= 16;
            }
        }

        public void WriteBytes(byte[] b, int off, int len)
        {
            System.Array.Copy(b, off, buffer, pos, len);
            pos += len;
        }

        public void WriteByte(int b)
        {
            buffer[pos++] = ( byte )b;
        }

        /// <summary>
        /// Writes little-endian, least significant byte first.
        /// </summary>
        public void WriteInt32(int value)
        {
            buffer[pos++] = (byte)value;
            buffer[pos++] = (byte)(value >> 8);
            buffer[pos++] = (byte)(value >> 16);
            buffer[pos++] = (byte)(value >> 24);
        }

        public void WriteUInt16(int value)
        {
            buffer[pos++] = (byte)value;
            buffer[pos++] = (byte)(value >> 8);
        }

        public void WriteUInt16BigEndian(int value)
        {
            buffer[pos++] = (byte)(value >> 8);
            buffer[pos++] = (byte)value;
        }

        public int BitCount
        {
            get { return bitPos; }
        }

        public bool IsEmpty()
        {
            // Checks only pos, so pending bits or a buffer that has already been read do not
            // count.
            return pos == 0;
        }
    }
}
