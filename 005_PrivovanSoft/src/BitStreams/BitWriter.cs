/*
 * Packs variable-width bit fields least-significant-bit first into a 32-bit accumulator and spills
 * them as whole bytes into a fixed-size byte array, next to direct little- and big-endian byte
 * writes into the same array. Callers mix WriteBits with the byte writers, call FlushBits to emit
 * a last partial byte or two, and then drain the output with Read or ToArray. Both of these rewind
 * the array for reuse once everything unread has been taken. Byte writes bypass the accumulator,
 * so bits still pending in it come out after them unless FlushBits runs first.
 */
namespace BitStreams
{
    using System;
    using System.Runtime.CompilerServices;

    internal class BitWriter
    {
        /// <summary>
        /// Number of valid bits held in bitBuffer. After each WriteBits it is below 16, provided no
        /// call passes a count above 16.
        /// </summary>
        private int bitCount;
        private uint bitBuffer;
        /// <summary>
        /// The array never grows, so writing past its capacity throws IndexOutOfRangeException. The
        /// bytes between readPosition and writePosition are the unread output.
        /// </summary>
        protected byte[] Bytes;
        private int writePosition;
        private int readPosition;

        /// <summary>
        /// The default capacity is 0x1000 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitWriter() : this(0x1000)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitWriter(int capacity)
        {
            this.Bytes = new byte[capacity];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FlushBits()
        {
            // A pending count of 1 to 8 bits fits in one byte. A count of 9 to 15 bits needs a
            // second byte, whose unused high bits are written as zero.
            if (this.bitCount > 0)
            {
                this.Bytes[this.writePosition++] = (byte) this.bitBuffer;
                if (this.bitCount > 8)
                {
                    this.Bytes[this.writePosition++] = (byte) (this.bitBuffer >> 8);
                }
            }
            this.bitBuffer = 0;
            this.bitCount = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Read(byte[] buffer, int offset, int count)
        {
            // Moves at most one complete byte from the accumulator into the array before copying,
            // so any further whole bytes stay pending.
            if (this.bitCount >= 8)
            {
                this.Bytes[this.writePosition++] = (byte) this.bitBuffer;
                this.bitBuffer = this.bitBuffer >> 8;
                this.bitCount -= 8;
            }
            // A request larger than what is unread returns everything and rewinds both positions
            // to 0. A request exactly equal to what is unread takes the other branch, which leaves
            // readPosition equal to writePosition without rewinding.
            if (count > (this.writePosition - this.readPosition))
            {
                count = this.writePosition - this.readPosition;
                Array.Copy(this.Bytes, this.readPosition, buffer, offset, count);
                this.readPosition = 0;
                this.writePosition = 0;
                return count;
            }
            Array.Copy(this.Bytes, this.readPosition, buffer, offset, count);
            this.readPosition += count;
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // bitBuffer is cleared here too, so any pending bits are discarded.
            this.writePosition = this.readPosition = this.bitCount = 0;
            this.bitBuffer = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ToArray()
        {
            // Copies only the unread bytes. Bits still pending in bitBuffer are not included and
            // stay pending.
            byte[] result = new byte[this.writePosition - this.readPosition];
            Array.Copy(this.Bytes, this.readPosition, result, 0, result.Length);
            this.readPosition = 0;
            this.writePosition = 0;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBits(int bits, int count)
        {
            // bits is not masked to count, so any set bit above count is ORed into positions that
            // later writes will use. Example: with 12 bits pending, writing 0x1F with count 5
            // gives 17 bits, so two bytes are emitted and 1 bit stays in the buffer.
            this.bitBuffer |= (uint) (bits << (this.bitCount & 0x1f));
            this.bitCount += count;
            if (this.bitCount >= 16)
            {
                this.Bytes[this.writePosition++] = (byte) this.bitBuffer;
                this.Bytes[this.writePosition++] = (byte) (this.bitBuffer >> 8);
                this.bitBuffer = this.bitBuffer >> 0x10;
                this.bitCount -= 16;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBytes(byte[] buffer, int offset, int count)
        {
            Array.Copy(buffer, offset, this.Bytes, this.writePosition, count);
            this.writePosition += count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteByte(int value)
        {
            this.Bytes[this.writePosition++] = (byte) value;
        }

        /// <summary>
        /// Stores the value least significant byte first, so 0x11223344 becomes 44 33 22 11.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteInt32(int value)
        {
            this.Bytes[this.writePosition++] = (byte) value;
            this.Bytes[this.writePosition++] = (byte) (value >> 8);
            this.Bytes[this.writePosition++] = (byte) (value >> 0x10);
            this.Bytes[this.writePosition++] = (byte) (value >> 0x18);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteUInt16(int value)
        {
            this.Bytes[this.writePosition++] = (byte) value;
            this.Bytes[this.writePosition++] = (byte) (value >> 8);
        }

        /// <summary>
        /// Writes the high byte first, so 0x1234 becomes 12 34.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteUInt16BigEndian(int value)
        {
            this.Bytes[this.writePosition++] = (byte) (value >> 8);
            this.Bytes[this.writePosition++] = (byte) value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public int BitCount() => 
            this.bitCount;

        /// <summary>
        /// Looks only at writePosition, so it reports true while bits are still pending in
        /// bitBuffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool IsEmpty() => 
            (this.writePosition == 0);
    }
}
