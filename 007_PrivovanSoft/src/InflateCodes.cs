/*
 * Decodes the Huffman-coded literal/length and distance symbols of one DEFLATE block into the
 * circular window owned by InflateBlocks, taking input bytes from InflateStream. Inflate is a
 * resumable state machine: its progress within a symbol lives in fields, while the bit buffer,
 * input position and window position are loaded into locals on entry and written back by Store
 * before every return, so a call can stop whenever input or window room runs out and continue on
 * the next call. When enough room and input exist it hands off to InflateFast, which decodes
 * without per-byte checks and drops back to the step-by-step path near the limits. Every result
 * goes out through blocks.Flush: 1 marks end of block, -3 a bad code, -2 an unknown mode.
 */
using System;

sealed class InflateCodes
{
    /// <summary>
    /// Decoder state: 0 start a symbol (fast path if possible), 1 literal/length code, 2 length
    /// extra bits, 3 distance code, 4 distance extra bits, 5 copy a match, 6 write a literal, 7 end
    /// of block, 8 done, 9 bad data.
    /// </summary>
    internal int mode;
    /// <summary>
    /// Match length still to copy; it survives between calls, so a copy cut short by a full window
    /// resumes where it stopped.
    /// </summary>
    internal int copyCount;
    /// <summary>
    /// Table and entry offset used in modes 1 and 3; the offset moves into a subtable when a code
    /// is longer than the first-level index.
    /// </summary>
    internal int[] currentTree;
    internal int currentOffset;
    /// <summary>
    /// Number of input bits used as the index into the current table level.
    /// </summary>
    internal int neededBits;
    internal int literal;
    /// <summary>
    /// Extra-bit count taken from the low four bits of a base entry's operation value.
    /// </summary>
    internal int extraBits;
    /// <summary>
    /// Distance back from the write position: base from the distance table plus its extra bits.
    /// </summary>
    internal int distance;

    /// <summary>
    /// Index widths of the first-level literal/length and distance tables.
    /// </summary>
    internal byte literalBits;
    internal byte distanceBits;
    /// <summary>
    /// Tables are flat triples: [0] operation (0 literal, 16 plus extra-bit count for a base, 64
    /// with 32 end of block, 64 alone invalid, other values a subtable index width), [1] bits the
    /// code uses, [2] literal, base or subtable offset.
    /// </summary>
    internal int[] literalTree;
    internal int literalOffset;
    internal int[] distanceTree;
    internal int distanceOffset;
    internal InflateCodes(int literalBits, int distanceBits, int[] literalTree, int literalOffset, int[] distanceTree, int distanceOffset, InflateStream stream)
    {
        this.mode = 0;
        this.literalBits = (byte)(literalBits);
        this.distanceBits = (byte)distanceBits;
        this.literalTree = literalTree;
        this.literalOffset = literalOffset;
        this.distanceTree = distanceTree;
        this.distanceOffset = distanceOffset;
    }
    /// <summary>
    /// Same as the other constructor with both tables starting at entry 0.
    /// </summary>
    internal InflateCodes(int literalBits, int distanceBits, int[] literalTree, int[] distanceTree, InflateStream stream)
    {
        this.mode = 0;
        this.literalBits = (byte)(literalBits);
        this.distanceBits = (byte)distanceBits;
        this.literalTree = literalTree;
        this.literalOffset = 0;
        this.distanceTree = distanceTree;
        this.distanceOffset = 0;
    }

    /// <summary>
    /// InflateMask[n] keeps the low n bits; e.g. InflateMask[5] is 31.
    /// </summary>
    private static readonly int[] InflateMask = new int[]
      {
         0,
         1,
         3,
         7,
         15,
         31,
         63,
         127,
         255,
         511,
         1023,
         2047,
         4095,
         8191,
         16383,
         32767,
         65535
      };

    /// <summary>
    /// Free bytes from write: up to one short of WindowWrite when that lies ahead, else to the
    /// window end; e.g. size 32768, write 10, WindowWrite 50 gives 39, keeping one slot empty.
    /// </summary>
    private static int FreeSpace(InflateBlocks blocks, int write)
    {
        return write < blocks.WindowWrite ? blocks.WindowWrite - write - 1 : blocks.WindowSize - write;
    }

    /// <summary>
    /// Writes local decoder state back; the input bytes consumed since InputOffset are added to
    /// TotalOutput before InputOffset moves.
    /// </summary>
    private static void Store(InflateBlocks blocks, InflateStream stream, int bits, int bitCount, int inputCount, int inputIndex, int write)
    {
        blocks.BitBuffer = bits;
        blocks.BitCount = bitCount;
        stream.InputAvailable = inputCount;
        stream.TotalOutput += inputIndex - stream.InputOffset;
        stream.InputOffset = inputIndex;
        blocks.WindowRead = write;
    }

    /// <summary>
    /// Returns whole bytes still held in the bit buffer to the input, but no more than this call
    /// consumed; e.g. bitCount 19, 8 bytes consumed gives back 2, leaving bitCount 3.
    /// </summary>
    private static int Finish(InflateBlocks blocks, InflateStream stream, int bits, int bitCount, int inputCount, int inputIndex, int write, int result)
    {
        int unused = stream.InputAvailable - inputCount;
        unused = ((bitCount >> 3 < unused) ? (bitCount >> 3) : unused);
        inputCount += unused;
        inputIndex -= unused;
        bitCount -= unused << 3;
        Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
        return result;
    }

    /// <summary>
    /// Runs modes until the block ends, data is bad, or input or window room runs out.
    /// </summary>
    internal int Inflate(InflateBlocks blocks, InflateStream stream, int result)
    {
        // Locals mirror shared state; each return path first restores it through Store.
        int inputIndex = stream.InputOffset;
        int inputCount = stream.InputAvailable;
        int bits = blocks.BitBuffer;
        int bitCount = blocks.BitCount;
        int write = blocks.WindowRead;
        int space = FreeSpace(blocks, write);
        int need;
        int index;
        int exop;
        int from;
        while (true)
        {
            switch (this.mode)
            {
                case 0:
                    // The fast decoder needs room for a longest match (258 bytes) and 10 input
                    // bytes so it can read without bounds checks.
                    if (space >= 258 && inputCount >= 10)
                    {
                        // Save locals so InflateFast sees them, then reload everything it changed.
                        Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                        result = this.InflateFast((int)this.literalBits, (int)this.distanceBits, this.literalTree, this.literalOffset, this.distanceTree, this.distanceOffset, blocks, stream);
                        inputIndex = stream.InputOffset;
                        inputCount = stream.InputAvailable;
                        bits = blocks.BitBuffer;
                        bitCount = blocks.BitCount;
                        write = blocks.WindowRead;
                        space = FreeSpace(blocks, write);
                        // 0 means the fast path stopped at a limit and decoding continues symbol
                        // by symbol; 1 is end of block, -3 a bad code.
                        if (result != 0)
                        {
                            this.mode = result == 1 ? 7 : 9;
                            break;
                        }
                    }
                    // Start a literal/length code at the first-level table.
                    this.neededBits = this.literalBits;
                    this.currentTree = this.literalTree;
                    this.currentOffset = this.literalOffset;
                    this.mode = 1;
                    break;
                case 1:
                    need = this.neededBits;
                    // Bytes enter the bit buffer low bits first; if input runs out, state is saved
                    // and the next call resumes in this mode.
                    while (bitCount < need)
                    {
                        if (inputCount == 0)
                        {
                            Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                            return blocks.Flush(stream, result);
                        }
                        // Once a byte is consumed the status becomes 0, so the incoming status is
                        // returned unchanged only when no input was used.
                        result = 0;
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    // Entries are three ints; e.g. offset 0, need 9 and low bits 261 select the
                    // entry at 783.
                    index = (this.currentOffset + (bits & InflateMask[need])) * 3;
                    bits = StreamIo.Z(bits, this.currentTree[index + 1]);
                    bitCount -= this.currentTree[index + 1];
                    exop = this.currentTree[index];
                    // A literal goes to mode 6 to be written to the window.
                    if (exop == 0)
                    {
                        this.literal = this.currentTree[index + 2];
                        this.mode = 6;
                        break;
                    }
                    // Length base; its extra bits are read in mode 2.
                    if ((exop & 16) != 0)
                    {
                        this.extraBits = exop & 15;
                        this.copyCount = this.currentTree[index + 2];
                        this.mode = 2;
                        break;
                    }
                    // Subtable: index again with exop bits from the subtable start, staying in
                    // mode 1.
                    if ((exop & 64) == 0)
                    {
                        this.neededBits = exop;
                        this.currentOffset = index / 3 + this.currentTree[index + 2];
                        break;
                    }
                    // 64 together with 32 marks end of block.
                    if ((exop & 32) != 0)
                    {
                        this.mode = 7;
                        break;
                    }
                    // Any other code is invalid; mode 9 makes later calls keep returning -3.
                    this.mode = 9;
                    stream.Tag = EmbeddedStrings.GetString(-1351901873);
                    result = -3;
                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                    return blocks.Flush(stream, result);
                case 2:
                    need = this.extraBits;
                    while (bitCount < need)
                    {
                        if (inputCount == 0)
                        {
                            Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                            return blocks.Flush(stream, result);
                        }
                        result = 0;
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    // Length is complete; the distance code follows from the distance table.
                    this.copyCount += bits & InflateMask[need];
                    bits >>= need;
                    bitCount -= need;
                    this.neededBits = this.distanceBits;
                    this.currentTree = this.distanceTree;
                    this.currentOffset = this.distanceOffset;
                    this.mode = 3;
                    break;
                case 3:
                    need = this.neededBits;
                    while (bitCount < need)
                    {
                        if (inputCount == 0)
                        {
                            Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                            return blocks.Flush(stream, result);
                        }
                        result = 0;
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    // Distance codes have no literal or end-of-block entries, so only a base or
                    // subtable is valid.
                    index = (this.currentOffset + (bits & InflateMask[need])) * 3;
                    bits >>= this.currentTree[index + 1];
                    bitCount -= this.currentTree[index + 1];
                    exop = this.currentTree[index];
                    if ((exop & 16) != 0)
                    {
                        this.extraBits = exop & 15;
                        this.distance = this.currentTree[index + 2];
                        this.mode = 4;
                        break;
                    }
                    if ((exop & 64) == 0)
                    {
                        this.neededBits = exop;
                        this.currentOffset = index / 3 + this.currentTree[index + 2];
                        break;
                    }
                    this.mode = 9;
                    stream.Tag = EmbeddedStrings.GetString(-1351901843);
                    result = -3;
                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                    return blocks.Flush(stream, result);
                case 4:
                    need = this.extraBits;
                    while (bitCount < need)
                    {
                        if (inputCount == 0)
                        {
                            Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                            return blocks.Flush(stream, result);
                        }
                        result = 0;
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    this.distance += bits & InflateMask[need];
                    bits >>= need;
                    bitCount -= need;
                    this.mode = 5;
                    break;
                case 5:
                    // Source position wraps into the circular window; e.g. size 32768, write 10,
                    // distance 40 gives from 32738.
                    from = write - this.distance;
                    while (from < 0)
                    {
                        from += blocks.WindowSize;
                    }
                    // Copied byte by byte so overlapping matches repeat data; e.g. distance 1,
                    // length 4 writes the previous byte four times.
                    while (this.copyCount != 0)
                    {
                        // When full, write wraps to 0 unless WindowWrite is 0, where FreeSpace
                        // would report the whole window free over unflushed bytes; otherwise flush
                        // output and retry, returning with copyCount kept if still no room.
                        if (space == 0)
                        {
                            if (write == blocks.WindowSize && blocks.WindowWrite != 0)
                            {
                                write = 0;
                                space = FreeSpace(blocks, write);
                            }
                            if (space == 0)
                            {
                                blocks.WindowRead = write;
                                result = blocks.Flush(stream, result);
                                write = blocks.WindowRead;
                                space = FreeSpace(blocks, write);
                                if (write == blocks.WindowSize && blocks.WindowWrite != 0)
                                {
                                    write = 0;
                                    space = FreeSpace(blocks, write);
                                }
                                if (space == 0)
                                {
                                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                                    return blocks.Flush(stream, result);
                                }
                            }
                        }
                        blocks.Window[write++] = blocks.Window[from++];
                        space--;
                        // The source wraps at the window end too.
                        if (from == blocks.WindowSize)
                        {
                            from = 0;
                        }
                        this.copyCount--;
                    }
                    this.mode = 0;
                    break;
                case 6:
                    // Same room handling as in mode 5, for one literal byte.
                    if (space == 0)
                    {
                        if (write == blocks.WindowSize && blocks.WindowWrite != 0)
                        {
                            write = 0;
                            space = FreeSpace(blocks, write);
                        }
                        if (space == 0)
                        {
                            blocks.WindowRead = write;
                            result = blocks.Flush(stream, result);
                            write = blocks.WindowRead;
                            space = FreeSpace(blocks, write);
                            if (write == blocks.WindowSize && blocks.WindowWrite != 0)
                            {
                                write = 0;
                                space = FreeSpace(blocks, write);
                            }
                            if (space == 0)
                            {
                                Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                                return blocks.Flush(stream, result);
                            }
                        }
                    }
                    result = 0;
                    blocks.Window[write++] = (byte)this.literal;
                    space--;
                    this.mode = 0;
                    break;
                case 7:
                    // More than 7 buffered bits means a whole byte was read past the end-of-block
                    // code; it is handed back to the input for the next block.
                    if (bitCount > 7)
                    {
                        bitCount -= 8;
                        inputCount++;
                        inputIndex--;
                    }
                    // If output is still unflushed, return and repeat mode 7 on the next call
                    // until the window is drained.
                    blocks.WindowRead = write;
                    result = blocks.Flush(stream, result);
                    write = blocks.WindowRead;
                    if (blocks.WindowWrite != blocks.WindowRead)
                    {
                        Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                        return blocks.Flush(stream, result);
                    }
                    this.mode = 8;
                    break;
                case 8:
                    // Block fully written out; status 1.
                    result = 1;
                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                    return blocks.Flush(stream, result);
                case 9:
                    result = -3;
                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                    return blocks.Flush(stream, result);
                default:
                    // Unknown mode: status -2.
                    result = -2;
                    Store(blocks, stream, bits, bitCount, inputCount, inputIndex, write);
                    return blocks.Flush(stream, result);
            }
        }
    }
    internal void Reset(InflateStream stream)
    {
    }
    /// <summary>
    /// Decodes whole symbols until room drops below 258 or input below 10 bytes, without refill
    /// checks, relying on the caller's guarantee. Exits through Finish with 0 at a limit, 1 at end
    /// of block or -3 on a bad code.
    /// </summary>
    internal int InflateFast(int literalBits, int distanceBits, int[] literalTree, int literalOffset, int[] distanceTree, int distanceOffset, InflateBlocks blocks, InflateStream stream)
    {
        int inputIndex = stream.InputOffset;
        int inputCount = stream.InputAvailable;
        int bits = blocks.BitBuffer;
        int bitCount = blocks.BitCount;
        int write = blocks.WindowRead;
        int space = FreeSpace(blocks, write);
        int literalMask = InflateMask[literalBits];
        int distanceMask = InflateMask[distanceBits];
        int[] tree;
        int treeBase;
        int index;
        int exop;
        int length;
        int dist;
        int from = 0;
        do
        {
            // At least 20 bits cover a literal/length code plus its extra bits; the input margin
            // rules out reading past the data.
            while (bitCount < 20)
            {
                inputCount--;
                bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                bitCount += 8;
            }
            index = bits & literalMask;
            tree = literalTree;
            treeBase = literalOffset;
            // First-level literal: write it directly.
            if ((exop = tree[(treeBase + index) * 3]) == 0)
            {
                bits >>= tree[(treeBase + index) * 3 + 1];
                bitCount -= tree[(treeBase + index) * 3 + 1];
                blocks.Window[write++] = (byte)tree[(treeBase + index) * 3 + 2];
                space--;
                continue;
            }
            bool copied = false;
            int next;
            // Walks literal/length table levels until a length base, end marker, bad code or
            // literal in a subtable.
            do
            {
                bits >>= tree[(treeBase + index) * 3 + 1];
                bitCount -= tree[(treeBase + index) * 3 + 1];
                if ((exop & 16) != 0)
                {
                    exop &= 15;
                    // Length is the base plus its extra bits.
                    length = tree[(treeBase + index) * 3 + 2] + (bits & InflateMask[exop]);
                    bits >>= exop;
                    bitCount -= exop;
                    // Refill before decoding the distance code.
                    while (bitCount < 15)
                    {
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    index = bits & distanceMask;
                    tree = distanceTree;
                    treeBase = distanceOffset;
                    exop = tree[(treeBase + index) * 3];
                    // Distance levels: 16 gives a base, 64 is invalid, anything else descends into
                    // a subtable.
                    while (true)
                    {
                        bits >>= tree[(treeBase + index) * 3 + 1];
                        bitCount -= tree[(treeBase + index) * 3 + 1];
                        if ((exop & 16) != 0)
                        {
                            break;
                        }
                        if ((exop & 64) != 0)
                        {
                            stream.Tag = EmbeddedStrings.GetString(-1351901843);
                            return Finish(blocks, stream, bits, bitCount, inputCount, inputIndex, write, -3);
                        }
                        index += tree[(treeBase + index) * 3 + 2];
                        index += bits & InflateMask[exop];
                        exop = tree[(treeBase + index) * 3];
                    }
                    exop &= 15;
                    // Refill for the distance extra bits.
                    while (bitCount < exop)
                    {
                        inputCount--;
                        bits |= (stream.InputBuffer[inputIndex++] & 255) << bitCount;
                        bitCount += 8;
                    }
                    dist = tree[(treeBase + index) * 3 + 2] + (bits & InflateMask[exop]);
                    bits >>= exop;
                    bitCount -= exop;
                    // Room is charged for the whole match before copying.
                    space -= length;
                    // Source lies behind write without wrapping.
                    if (write >= dist)
                    {
                        from = write - dist;
                        // The first two bytes are copied on their own: byte by byte when the
                        // distance is 1, since they overlap, otherwise as one BlockCopy.
                        if (write - from > 0 && 2 > write - from)
                        {
                            blocks.Window[write++] = blocks.Window[from++];
                            length--;
                            blocks.Window[write++] = blocks.Window[from++];
                            length--;
                        }
                        else
                        {
                            System.Buffer.BlockCopy(blocks.Window, from, blocks.Window, write, 2);
                            write += 2;
                            from += 2;
                            length -= 2;
                        }
                    }
                    else
                    {
                        // The distance reaches before the window start, so the source is in the
                        // tail. If the match runs past the window end, that part is copied first
                        // and the copy continues from 0; e.g. size 32768, write 5, distance 10,
                        // length 8 copies 5 bytes, then 3.
                        from = write - dist;
                        do
                        {
                            from += blocks.WindowSize;
                        }
                        while (from < 0);
                        exop = blocks.WindowSize - from;
                        if (length > exop)
                        {
                            length -= exop;
                            if (write - from > 0 && exop > write - from)
                            {
                                do blocks.Window[write++] = blocks.Window[from++];
                                while (--exop != 0);
                            }
                            else
                            {
                                System.Buffer.BlockCopy(blocks.Window, from, blocks.Window, write, exop);
                                write += exop;
                                from += exop;
                                exop = 0;
                            }
                            from = 0;
                        }
                    }
                    // A byte loop is used when the source is fewer bytes behind than the remaining
                    // length, so bytes written earlier in this copy are read again; otherwise one
                    // BlockCopy.
                    if (write - from > 0 && length > write - from)
                    {
                        do blocks.Window[write++] = blocks.Window[from++];
                        while (--length != 0);
                    }
                    else
                    {
                        System.Buffer.BlockCopy(blocks.Window, from, blocks.Window, write, length);
                        write += length;
                        from += length;
                        length = 0;
                    }
                    copied = true;
                    break;
                }
                // 64 with 32 is end of block (1); 64 alone is a bad code.
                if ((exop & 64) != 0)
                {
                    if ((exop & 32) != 0)
                    {
                        return Finish(blocks, stream, bits, bitCount, inputCount, inputIndex, write, 1);
                    }
                    stream.Tag = EmbeddedStrings.GetString(-1351901873);
                    return Finish(blocks, stream, bits, bitCount, inputCount, inputIndex, write, -3);
                }
                // Descend into the subtable using the next exop bits.
                index += tree[(treeBase + index) * 3 + 2];
                index += bits & InflateMask[exop];
                next = tree[(treeBase + index) * 3];
                exop = next;
            }
            while (next != 0);
            // Match copied; decode the next symbol.
            if (copied)
            {
                continue;
            }
            // A literal reached through a subtable.
            bits >>= tree[(treeBase + index) * 3 + 1];
            bitCount -= tree[(treeBase + index) * 3 + 1];
            blocks.Window[write++] = (byte)tree[(treeBase + index) * 3 + 2];
            space--;
        }
        while (space >= 258 && inputCount >= 10);
        return Finish(blocks, stream, bits, bitCount, inputCount, inputIndex, write, 0);
    }
}
