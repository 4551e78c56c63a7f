/// <summary>
/// Packs bits most-significant-first into bytes and hands each finished byte to ByteSink. A byte
/// equal to 255 is held back in pendingFF, and the byte after it gets only seven payload bits
/// because its top bit stays zero, so that byte can never be 255 itself. WriteBit and WriteBits
/// share currentByte and bitPosition, so single bits and runs can be mixed. Flush pads a partial
/// byte and releases what is held. FinishLength flushes, returns the byte count and resets for the
/// next run, while GetLength reports a size without writing anything.
/// </summary>
internal sealed class BitWriter2
{
    /// <summary>
    /// When set, a Flush that finds a held 255 with no bits after it writes the 255 plus one
    /// padding byte; when clear, that case writes nothing. Reset leaves this flag as it is.
    /// </summary>
    bool hdrWrote;
    /// <summary>
    /// True while a completed 255 is held back. At most one is ever held, because the byte after it
    /// starts at bit 6 and so can reach only 127.
    /// </summary>
    internal bool pendingFF;
    internal ByteBuffer ByteSink;
    /// <summary>
    /// Bits of the byte being assembled; every bit at or below bitPosition is still zero.
    /// </summary>
    internal int currentByte;
    /// <summary>
    /// Bytes actually handed to ByteSink since the last Reset, counting released 255 bytes and
    /// padding bytes.
    /// </summary>
    internal int bytesWritten;
    /// <summary>
    /// Index of the next bit to fill: 7 for a fresh byte, 6 for the byte after a held 255, and -1
    /// once the byte is full.
    /// </summary>
    internal int bitPosition = 7;

    internal BitWriter2(ByteBuffer sink)
    {
        this.ByteSink = sink;
    }

    internal void SetTrailerFlag(bool flag)
    {
        this.hdrWrote = flag;
    }
    /// <summary>
    /// Applies the same rules as WriteBit to the first count entries of bits, using only the lowest
    /// bit of each entry, so count must not exceed bits.Length. The state is copied into locals and
    /// stored back after the loop.
    /// </summary>
    internal void WriteBits(int[] bits, int count)
    {
        int idx;

        int accum = this.currentByte;
        int bitsFilled = this.bitPosition;

        for (idx = 0; idx < count; idx++)
        {
            // The post-decrement places the bit first and then moves one position lower. For
            // example, starting at 7 and writing 1,0,1 gives accum 0b10100000 with bitsFilled at
            // 4.
            accum |= (bits[idx] & 1) << bitsFilled--;

            if (bitsFilled < 0)
            {
                // A finished byte other than 255 first releases any held 255, so the output order
                // stays 255 followed by this byte.
                if (accum != 255)
                {
                    if (this.pendingFF)
                    {
                        this.ByteSink.WriteByte(255);
                        bytesWritten++;
                        this.pendingFF = false;
                    }

                    this.ByteSink.WriteByte(accum);
                    bytesWritten++;
                    bitsFilled = 7;
                }
                else
                {
                    // The 255 is held rather than written, and the next byte starts at bit 6 so
                    // its top bit stays zero.
                    this.pendingFF = true;
                    bitsFilled = 6;
                }

                accum = 0;
            }
        }

        this.currentByte = accum;
        this.bitPosition = bitsFilled;
    }
    internal void WriteBit(int value)
    {
        // This is the one-bit form of the WriteBits loop and works directly on the fields.
        currentByte |= (value & 1) << bitPosition--;

        if (bitPosition < 0)
        {
            if (currentByte != 255)
            {
                if (this.pendingFF)
                {
                    this.ByteSink.WriteByte(255);
                    this.bytesWritten++;
                    this.pendingFF = false;
                }

                this.ByteSink.WriteByte(currentByte);
                this.bytesWritten++;

                bitPosition = 7;
            }
            else
            {
                this.pendingFF = true;
                bitPosition = 6;
            }

            currentByte = 0;
        }
    }

    /// <summary>
    /// Fills the free low bits of a partial byte from 42 (binary 0101010), shifted right by the
    /// number of bits already used, so the padding alternates 0,1,0 and starts with 0.
    /// </summary>
    internal void Flush()
    {
        if (pendingFF)
        {
            // Bits follow the held 255, so the 255 is written and then the padded byte. For
            // example, at bitPosition 3 bits 6..4 are used, and 42 >> 3 = 5 sets bits 3..0 to
            // 0101.
            if (bitPosition != 6)
            {
                ByteSink.WriteByte(255);
                bytesWritten++;
                pendingFF = false;

                currentByte |= ByteHelper.ShiftRightUnsigned(42, 6 - bitPosition);
                ByteSink.WriteByte(currentByte);
                bytesWritten++;

                bitPosition = 7;
                currentByte = 0;
                return;
            }

            // No bits follow the held 255. Only with hdrWrote set are the 255 and a byte of 42
            // written; otherwise the method returns with the 255 still held and no state changed.
            if (hdrWrote)
            {
                ByteSink.WriteByte(255);
                bytesWritten++;

                ByteSink.WriteByte(42);
                bytesWritten++;

                bitPosition = 7;
                currentByte = 0;
                pendingFF = false;
                return;
            }
        }
        else if (bitPosition != 7)
        {
            // For example, at bitPosition 4 bits 7..5 are used, and 42 >> 2 = 10 sets bits 3..0 to
            // 1010 while bit 4 stays 0. At bitPosition 7 the byte is empty and nothing is written.
            currentByte |= ByteHelper.ShiftRightUnsigned(42, 6 - bitPosition);
            ByteSink.WriteByte(currentByte);
            bytesWritten++;

            bitPosition = 7;
            currentByte = 0;
        }
    }
    /// <summary>
    /// Returns the total including whatever the flush wrote, then clears the state so the writer
    /// can start over.
    /// </summary>
    public int FinishLength()
    {
        Flush();
        int before = bytesWritten;
        Reset();
        return before;
    }
    internal void Reset()
    {
        this.pendingFF = false;
        this.bitPosition = 7;
        this.currentByte = 0;
        this.bytesWritten = 0;
    }

    /// <summary>
    /// A held 255 counts 2, for itself and the byte after it; otherwise a partial byte counts 1.
    /// For example, 10 bytes written with a 255 held gives 12.
    /// </summary>
    internal int GetLength()
    {
        if (this.pendingFF)
        {
            return this.bytesWritten + 2;
        }
        else
        {
            return this.bytesWritten + (this.bitPosition == 7 ? 0 : 1);
        }
    }
}
