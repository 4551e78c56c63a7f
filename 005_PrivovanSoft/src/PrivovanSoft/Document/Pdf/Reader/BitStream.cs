/*
 * Reads bit fields from a byte array, tracking a byte index and a bit offset counted from the
 * least significant bit; reads at or past the end return 0.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// utility class for processing indexed images 
    /// </summary>
    internal class BitStream
    {
        private byte[] input;
        private int eofPos;
        private int curBitPos;

        public BitStream(byte[] inbytes)
        {
            this.input = inbytes;
            Reset();
        }

        public bool EOS { get { return eofPos >= input.Length; } }

        public void Reset()
        {
            eofPos = curBitPos = 0;
        }

        public int ReadBits(int n)
        {
            if (EOS)
                return 0;
            int res;
            if (curBitPos + n <= 8)
            {
                // Example: byte 0xB4 with offset 2 and n 3 gives (0xB4 >> 2) & 7 = 5, and the
                // offset moves to 5.
                res = (input[eofPos] >> curBitPos) & ((1 << n) - 1);
                curBitPos += n;
                if (curBitPos > 7)
                {
                    curBitPos = 0;
                    eofPos++;
                }
            }
            else
            {
                // When a field crosses a byte boundary, the current byte's remaining high bits
                // become the high part and whole bytes follow. The last byte's low bits are then
                // appended, and the offset is left at their count.
                res = input[eofPos] >> curBitPos;
                n -= 8 - curBitPos;
                curBitPos = 0;
                ++eofPos;
                while (n > 8 && !EOS)
                {
                    res = (res << 8) | ReadByte();
                    n -= 8;
                }
                if (n > 0 && !EOS)
                {
                    res = (res << n) | input[eofPos] & ((1 << n) - 1);
                    curBitPos = n;
                }
            }
            return res;
        }

        public int ReadByte()
        {
            // Returns the whole byte at the current index regardless of the bit offset, then moves
            // to the next byte.
            if (!EOS)
            {
                curBitPos = 0;
                return input[eofPos++];
            }
            else
                return 0;
        }
    }
}
