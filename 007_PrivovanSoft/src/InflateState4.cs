/*
 * Decodes DEFLATE blocks into a circular output window, working as a resumable state machine.
 * Inflate pulls bits from the codec's input into a local bit buffer, works through block headers,
 * stored data and Huffman table definitions, and hands compressed data to LiteralDecoder. Finished
 * bytes reach the codec's output through Flush. Whenever input runs out or the window is full, it
 * saves its local cursors back into the fields and returns, so the next call with more input or
 * output space carries on from the same state. Reset clears the cursors and the running checksum,
 * and Free drops the buffers.
 */
using System;

internal sealed class InflateState4 {
    /// <summary>
    /// BitMasks[n] keeps the low n bits and equals 2^n - 1; for example, BitMasks[3] is 7.
    /// </summary>
    private static readonly int[] BitMasks = new int[17] {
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
    /// The fixed order in which DEFLATE sends the 19 code-length code lengths; state 4 stores the
    /// i-th 3-bit value at CodeOrder[i].
    /// </summary>
    internal static readonly int[] CodeOrder = new int[19] {
        16,
        17,
        18,
        0,
        8,
        7,
        9,
        6,
        10,
        5,
        11,
        4,
        12,
        3,
        13,
        2,
        14,
        1,
        15
    };

    /// <summary>
    /// Current step of the machine: 0 block header, 1 stored length, 2 stored copy, 3 table counts,
    /// 4 code-length codes, 5 literal and distance lengths, 6 compressed data, 7 final drain, 8
    /// finished, 9 failed. Any other value makes Inflate return -2.
    /// </summary>
    internal int state;

    /// <summary>
    /// Bytes still to be copied from the current stored block.
    /// </summary>
    internal int CopyRemaining;

    /// <summary>
    /// The 14 header bits of a dynamic block. Bits 0-4 hold the extra literal/length count, bits
    /// 5-9 the extra distance count, and bits 10-13 the extra code-length code count.
    /// </summary>
    internal int DynamicHeader;

    /// <summary>
    /// Next position to fill in CodeLengths. It is kept across calls so that states 4 and 5 can
    /// resume partway through a table.
    /// </summary>
    internal int CodeIndex;

    internal int[] CodeLengths;

    /// <summary>
    /// Bit 0 of the block header. When set, finishing the block leads to the drain state 7 instead
    /// of a new header.
    /// </summary>
    internal int IsLastBlock;

    /// <summary>
    /// Unconsumed bits, least significant first, and how many of them are valid. These fields are
    /// only meaningful between calls, since Inflate works on local copies.
    /// </summary>
    internal int BitBufferCount;

    internal int BitBuffer;

    /// <summary>
    /// Flat array of entries three ints wide. States 5 and 6 read an entry's bit length at offset 1
    /// and its value at offset 2.
    /// </summary>
    internal int[] HuffmanTable;

    internal byte[] Window;

    internal int WindowSize;

    /// <summary>
    /// Bytes from WindowRead up to WindowWrite, wrapping at WindowSize, are decoded but not yet
    /// flushed to the caller.
    /// </summary>
    internal int WindowRead;

    internal int WindowWrite;

    /// <summary>
    /// When this is null, no running checksum is kept and codec.adler is left alone.
    /// </summary>
    internal object Checksum;

    internal long RunningChecksum;

    /// <summary>
    /// One-element arrays used as in/out slots for the table builder. LengthTableBuf holds a bit
    /// width and DistTableBuf a start index into HuffmanTable.
    /// </summary>
    internal int[] LengthTableBuf = new int[1];

    internal int[] DistTableBuf = new int[1];

    internal InflateState3 LiteralDecoder = new InflateState3();

    internal DX CodeLengthDecoder = new DX();

    /// <summary>
    /// The window size is fixed for the object's life. Reset is called last so that the cursors and
    /// checksum start from their initial values.
    /// </summary>
    internal InflateState4(CodecState codec, object checksum, int windowSize) {
        HuffmanTable = new int[4320];
        Window = new byte[windowSize];
        WindowSize = windowSize;
        Checksum = checksum;
        this.state = 0;
        Reset(codec, null);
    }

    internal void Reset(CodecState codec, long[] checksum) {
        // When an array is given, its first slot receives the checksum as it stood before being
        // reset.
        if (checksum != null)
            checksum[0] = RunningChecksum;
        state = 0;
        BitBufferCount = 0;
        BitBuffer = 0;
        WindowRead = WindowWrite = 0;
        if (Checksum != null)
            codec.adler = RunningChecksum = bK.Z(0L, null, 0, 0);
    }

    internal int Inflate(CodecState codec, int result) {
        int temp;
        // Cursors are copied into locals. Every return path writes them back, because the next
        // call resumes from the fields.
        int inputIndex = codec.nextInIndex;
        int available = codec.availIn;
        int bits = BitBuffer;
        int bitCount = BitBufferCount;
        int write = WindowWrite;
        // Free window space. When the writer is behind the reader, one byte is kept unused so a
        // full window is not mistaken for an empty one; otherwise the space runs to the buffer
        // end. With size 32768, read 100 and write 50, space is 49; with read 0 and write 1000,
        // space is 31768.
        int space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
        while (true) {
            switch (state) {
                case 0: {
                    // Pulls whole bytes until at least 3 header bits are held. Having input sets
                    // result to 0; running out of input returns with the result as it stood.
                    while (bitCount < 3) {
                        if (available != 0) {
                            result = 0;
                        } else {
                            BitBuffer = bits;
                            BitBufferCount = bitCount;
                            codec.availIn = available;
                            codec.totalIn += inputIndex - codec.nextInIndex;
                            codec.nextInIndex = inputIndex;
                            WindowWrite = write;
                            return Flush(codec, result);
                        }
                        available--;
                        bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                        bitCount += 8;
                    }
                    // Bit 0 is the last-block flag and bits 1-2 are the block type. For example,
                    // low bits 101 give a last block of type 2.
                    temp = bits & 7;
                    IsLastBlock = temp & 1;
                    switch (BinaryHelpers.LogicalShiftRight(temp, 1)) {
                        case 0:
                            // Stored block: after the 3 header bits, the rest of the current byte
                            // is skipped so the length starts byte-aligned. With 10 bits held, 7
                            // remain after the header, and all 7 are dropped.
                            bits = BinaryHelpers.LogicalShiftRight(bits, 3);
                            bitCount -= 3;
                            temp = bitCount & 7;
                            bits = BinaryHelpers.LogicalShiftRight(bits, temp);
                            bitCount -= temp;
                            state = 1;
                            break;
                        case 1: {
                            int[] literalBits = new int[1];
                            int[] distanceBits = new int[1];
                            int[][] literalTable = new int[1][];
                            int[][] distanceTable = new int[1][];
                            // Fixed-code block: the results of DX.Z are read back from the
                            // one-element arrays and prime LiteralDecoder before state 6.
                            DX.Z(literalBits, distanceBits, literalTable, distanceTable, codec);
                            LiteralDecoder.Initialize(literalBits[0], distanceBits[0], literalTable[0], 0, distanceTable[0], 0, codec);
                            bits = BinaryHelpers.LogicalShiftRight(bits, 3);
                            bitCount -= 3;
                            state = 6;
                            break;
                        }
                        case 2:
                            bits = BinaryHelpers.LogicalShiftRight(bits, 3);
                            bitCount -= 3;
                            state = 3;
                            break;
                        case 3:
                            // Type 3 is not a valid block type, so decoding moves to state 9 with
                            // result -3.
                            bits = BinaryHelpers.LogicalShiftRight(bits, 3);
                            bitCount -= 3;
                            state = 9;
                            codec.message = EmbeddedStrings.GetString(-1351904555);
                            result = -3;
                            BitBuffer = bits;
                            BitBufferCount = bitCount;
                            codec.availIn = available;
                            codec.totalIn += inputIndex - codec.nextInIndex;
                            codec.nextInIndex = inputIndex;
                            WindowWrite = write;
                            return Flush(codec, result);
                    }
                    break;
                }
                case 1: {
                    while (bitCount < 32) {
                        if (available != 0) {
                            result = 0;
                        } else {
                            BitBuffer = bits;
                            BitBufferCount = bitCount;
                            codec.availIn = available;
                            codec.totalIn += inputIndex - codec.nextInIndex;
                            codec.nextInIndex = inputIndex;
                            WindowWrite = write;
                            return Flush(codec, result);
                        }
                        available--;
                        bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                        bitCount += 8;
                    }
                    // A stored block starts with a 16-bit length followed by its one's complement.
                    // For example, length 5 (0x0005) must be followed by 0xFFFA, which this check
                    // inverts back to 0x0005.
                    if ((BinaryHelpers.LogicalShiftRight(~bits, 16) & 0xFFFF) != (bits & 0xFFFF)) {
                        state = 9;
                        codec.message = EmbeddedStrings.GetString(-1351904518);
                        result = -3;
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    CopyRemaining = bits & 0xFFFF;
                    // The bit buffer is emptied because the copy in state 2 takes bytes straight
                    // from input.
                    bits = bitCount = 0;
                    // A zero-length stored block goes straight to the next header, or to the drain
                    // if it was the last block.
                    state = ((CopyRemaining != 0) ? 2 : ((IsLastBlock != 0) ? 7 : 0));
                    break;
                }
                case 2: {
                    // With no input there is no progress, so the call returns and resumes in state
                    // 2.
                    if (available == 0) {
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    if (space == 0) {
                        // When write has reached the end and the reader has moved off 0, writing
                        // wraps to the start of the window.
                        if ((write == WindowSize) && (WindowRead != 0)) {
                            write = 0;
                            space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
                        }
                        if (space == 0) {
                            // If the window is still full, it is flushed to the caller to free
                            // space and the wrap is retried. If nothing was freed, the call
                            // returns so the caller can supply output room.
                            WindowWrite = write;
                            result = Flush(codec, result);
                            write = WindowWrite;
                            space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
                            if ((write == WindowSize) && (WindowRead != 0)) {
                                write = 0;
                                space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
                            }
                            if (space == 0) {
                                BitBuffer = bits;
                                BitBufferCount = bitCount;
                                codec.availIn = available;
                                codec.totalIn += inputIndex - codec.nextInIndex;
                                codec.nextInIndex = inputIndex;
                                WindowWrite = write;
                                return Flush(codec, result);
                            }
                        }
                    }
                    result = 0;
                    // Copies as much as all three limits allow. For example, with 1000 bytes left,
                    // 300 available and 5000 space, 300 bytes are copied and the state stays 2 for
                    // the rest.
                    temp = CopyRemaining;
                    if (temp > available)
                        temp = available;
                    if (temp > space)
                        temp = space;
                    Array.Copy(codec.nextIn, inputIndex, Window, write, temp);
                    inputIndex += temp;
                    available -= temp;
                    write += temp;
                    space -= temp;
                    CopyRemaining -= temp;
                    if (CopyRemaining != 0)
                        break;
                    state = ((IsLastBlock != 0) ? 7 : 0);
                    break;
                }
                case 3: {
                    // Dynamic block: 14 bits give the three table sizes.
                    while (bitCount < 14) {
                        if (available != 0) {
                            result = 0;
                        } else {
                            BitBuffer = bits;
                            BitBufferCount = bitCount;
                            codec.availIn = available;
                            codec.totalIn += inputIndex - codec.nextInIndex;
                            codec.nextInIndex = inputIndex;
                            WindowWrite = write;
                            return Flush(codec, result);
                        }
                        available--;
                        bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                        bitCount += 8;
                    }
                    DynamicHeader = (temp = bits & 0x3FFF);
                    // A 5-bit count above 29 is rejected, which bounds the two tables to 286 and
                    // 30 lengths.
                    if ((temp & 0x1F) > 29 || ((temp >> 5) & 0x1F) > 29) {
                        state = 9;
                        codec.message = EmbeddedStrings.GetString(-1351901927);
                        result = -3;
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    // Total lengths to read are (257 + lit) + (1 + dist); for example, counts of
                    // 29 and 29 give 316. The array is zeroed and reused when it is large enough,
                    // and replaced otherwise.
                    temp = 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F);
                    if (CodeLengths == null || CodeLengths.Length < temp)
                        CodeLengths = new int[temp];
                    else {
                        for (int i = 0; i < temp; i++)
                            CodeLengths[i] = 0;
                    }
                    bits = BinaryHelpers.LogicalShiftRight(bits, 14);
                    bitCount -= 14;
                    CodeIndex = 0;
                    state = 4;
                    break;
                }
                case 4: {
                    // Reads 4 plus the top 4 header bits' worth of 3-bit lengths, which is between
                    // 4 and 19. Each is stored at its CodeOrder position, and the rest up to 19
                    // are set to zero.
                    while (CodeIndex < 4 + BinaryHelpers.LogicalShiftRight(DynamicHeader, 10)) {
                        while (bitCount < 3) {
                            if (available != 0) {
                                result = 0;
                            } else {
                                BitBuffer = bits;
                                BitBufferCount = bitCount;
                                codec.availIn = available;
                                codec.totalIn += inputIndex - codec.nextInIndex;
                                codec.nextInIndex = inputIndex;
                                WindowWrite = write;
                                return Flush(codec, result);
                            }
                            available--;
                            bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                            bitCount += 8;
                        }
                        CodeLengths[CodeOrder[CodeIndex++]] = bits & 7;
                        bits = BinaryHelpers.LogicalShiftRight(bits, 3);
                        bitCount -= 3;
                    }
                    while (CodeIndex < 19) {
                        CodeLengths[CodeOrder[CodeIndex++]] = 0;
                    }
                    // 7 is the starting bit width handed to the builder. On success, the slots
                    // hold the width and table start that state 5 uses.
                    LengthTableBuf[0] = 7;
                    temp = CodeLengthDecoder.Z(CodeLengths, LengthTableBuf, DistTableBuf, HuffmanTable, codec);
                    // A non-zero result is passed back to the caller. Only -3 also discards the
                    // lengths and moves to state 9; other codes leave the state at 4.
                    if (temp != 0) {
                        result = temp;
                        if (result == -3) {
                            CodeLengths = null;
                            state = 9;
                        }
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    CodeIndex = 0;
                    state = 5;
                    break;
                }
                case 5: {
                    while (true) {
                        // Loops until every literal/length and distance length is known. CodeIndex
                        // survives returns, so decoding resumes at the same symbol.
                        temp = DynamicHeader;
                        if (CodeIndex >= 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F))
                            break;
                        temp = LengthTableBuf[0];
                        while (bitCount < temp) {
                            if (available != 0) {
                                result = 0;
                            } else {
                                BitBuffer = bits;
                                BitBufferCount = bitCount;
                                codec.availIn = available;
                                codec.totalIn += inputIndex - codec.nextInIndex;
                                codec.nextInIndex = inputIndex;
                                WindowWrite = write;
                                return Flush(codec, result);
                            }
                            available--;
                            bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                            bitCount += 8;
                        }
                        // The peeked bits index the table from DistTableBuf[0]. The entry gives
                        // how many bits the symbol actually used, and the symbol itself.
                        temp = HuffmanTable[(DistTableBuf[0] + (bits & BitMasks[temp])) * 3 + 1];
                        int code = HuffmanTable[(DistTableBuf[0] + (bits & BitMasks[temp])) * 3 + 2];
                        // Symbols 0-15 are literal lengths. 16 repeats the previous length 3-6
                        // times (2 extra bits), 17 writes 3-10 zeros (3 extra bits), and 18 writes
                        // 11-138 zeros (7 extra bits).
                        if (code < 16) {
                            bits = BinaryHelpers.LogicalShiftRight(bits, temp);
                            bitCount -= temp;
                            CodeLengths[CodeIndex++] = code;
                        } else {
                            int extra = code == 18 ? 7 : code - 14;
                            int repeat = code == 18 ? 11 : 3;
                            // Waits until the symbol and its extra bits are both buffered before
                            // consuming either.
                            while (bitCount < temp + extra) {
                                if (available != 0) {
                                    result = 0;
                                } else {
                                    BitBuffer = bits;
                                    BitBufferCount = bitCount;
                                    codec.availIn = available;
                                    codec.totalIn += inputIndex - codec.nextInIndex;
                                    codec.nextInIndex = inputIndex;
                                    WindowWrite = write;
                                    return Flush(codec, result);
                                }
                                available--;
                                bits |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
                                bitCount += 8;
                            }
                            bits = BinaryHelpers.LogicalShiftRight(bits, temp);
                            bitCount -= temp;
                            // For example, symbol 18 with extra bits 0000101 gives 11 + 5 = 16
                            // zeros.
                            repeat += bits & BitMasks[extra];
                            bits = BinaryHelpers.LogicalShiftRight(bits, extra);
                            bitCount -= extra;
                            int index = CodeIndex;
                            temp = DynamicHeader;
                            // A run that goes past the table end, or a repeat with no previous
                            // length, moves to state 9 with -3.
                            if (index + repeat > 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F) || (code == 16 && index < 1)) {
                                CodeLengths = null;
                                state = 9;
                                codec.message = EmbeddedStrings.GetString(-1351901905);
                                result = -3;
                                BitBuffer = bits;
                                BitBufferCount = bitCount;
                                codec.availIn = available;
                                codec.totalIn += inputIndex - codec.nextInIndex;
                                codec.nextInIndex = inputIndex;
                                WindowWrite = write;
                                return Flush(codec, result);
                            }
                            code = code == 16 ? CodeLengths[index - 1] : 0;
                            do {
                                CodeLengths[index++] = code;
                            } while (--repeat != 0);
                            CodeIndex = index;
                        }
                    }
                    // The literal and distance tables are built with starting widths 9 and 6, from
                    // 257 + lit and 1 + dist lengths taken back-to-back out of CodeLengths.
                    DistTableBuf[0] = -1;
                    int[] literalBits = new int[1] { 9 };
                    int[] distanceBits = new int[1] { 6 };
                    int[] literalStart = new int[1];
                    int[] distanceStart = new int[1];
                    temp = DynamicHeader;
                    temp = CodeLengthDecoder.Z(257 + (temp & 0x1F), 1 + ((temp >> 5) & 0x1F), CodeLengths, literalBits, distanceBits, literalStart, distanceStart, HuffmanTable, codec);
                    if (temp != 0) {
                        if (temp == -3) {
                            CodeLengths = null;
                            state = 9;
                        }
                        result = temp;
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    // Both tables live in the shared HuffmanTable and are read from their own
                    // start offsets.
                    LiteralDecoder.Initialize(literalBits[0], distanceBits[0], HuffmanTable, literalStart[0], HuffmanTable, distanceStart[0], codec);
                    state = 6;
                    break;
                }
                case 6:
                    // The fields are written back because LiteralDecoder.Inflate receives this
                    // object and works on its state. Any result other than 1 is returned to the
                    // caller.
                    BitBuffer = bits;
                    BitBufferCount = bitCount;
                    codec.availIn = available;
                    codec.totalIn += inputIndex - codec.nextInIndex;
                    codec.nextInIndex = inputIndex;
                    WindowWrite = write;
                    if ((result = LiteralDecoder.Inflate(this, codec, result)) != 1)
                        return Flush(codec, result);
                    result = 0;
                    // Reloads the cursors that LiteralDecoder moved, then goes to the next header
                    // or to the drain.
                    inputIndex = codec.nextInIndex;
                    available = codec.availIn;
                    bits = BitBuffer;
                    bitCount = BitBufferCount;
                    write = WindowWrite;
                    space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
                    state = ((IsLastBlock != 0) ? 7 : 0);
                    break;
                case 7:
                    // After the last block, the window is flushed, and the call keeps returning
                    // until WindowRead catches up with WindowWrite.
                    WindowWrite = write;
                    result = Flush(codec, result);
                    write = WindowWrite;
                    space = write < WindowRead ? WindowRead - write - 1 : WindowSize - write;
                    if (WindowRead != WindowWrite) {
                        BitBuffer = bits;
                        BitBufferCount = bitCount;
                        codec.availIn = available;
                        codec.totalIn += inputIndex - codec.nextInIndex;
                        codec.nextInIndex = inputIndex;
                        WindowWrite = write;
                        return Flush(codec, result);
                    }
                    state = 8;
                    break;
                case 8:
                    // Finished: every later call returns 1.
                    result = 1;
                    BitBuffer = bits;
                    BitBufferCount = bitCount;
                    codec.availIn = available;
                    codec.totalIn += inputIndex - codec.nextInIndex;
                    codec.nextInIndex = inputIndex;
                    WindowWrite = write;
                    return Flush(codec, result);
                case 9:
                    // Failed: every later call returns -3.
                    result = -3;
                    BitBuffer = bits;
                    BitBufferCount = bitCount;
                    codec.availIn = available;
                    codec.totalIn += inputIndex - codec.nextInIndex;
                    codec.nextInIndex = inputIndex;
                    WindowWrite = write;
                    return Flush(codec, result);
                default:
                    result = -2;
                    BitBuffer = bits;
                    BitBufferCount = bitCount;
                    codec.availIn = available;
                    codec.totalIn += inputIndex - codec.nextInIndex;
                    codec.nextInIndex = inputIndex;
                    WindowWrite = write;
                    return Flush(codec, result);
            }
        }
    }

    internal void Free(CodecState codec) {
        // Reset runs first so the cursors and checksum are cleared; after the buffers are dropped,
        // Inflate has no window to write into.
        Reset(codec, null);
        Window = null;
        HuffmanTable = null;
    }

    internal int Flush(CodecState codec, int result) {
        // Copies decoded bytes from the window to the caller's output, at most availOut of them,
        // in up to two pieces when the data wraps past the window end.
        int outIndex = codec.nextOutIndex;
        int read = WindowRead;
        // The first piece runs to WindowWrite, or to the window end if the writer has wrapped. For
        // example, with size 32768, read 32000 and write 500, the first piece is 768 bytes and the
        // second is 500.
        int count = ((read <= WindowWrite) ? WindowWrite : WindowSize) - read;
        if (count > codec.availOut)
            count = codec.availOut;
        // A -5 result becomes 0 once any byte is delivered.
        if ((count != 0) && (result == -5))
            result = 0;
        codec.availOut -= count;
        codec.totalOut += count;
        // The checksum is updated over exactly the bytes handed out.
        if (Checksum != null)
            codec.adler = (RunningChecksum = bK.Z(RunningChecksum, Window, read, count));
        Array.Copy(Window, read, codec.nextOut, outIndex, count);
        outIndex += count;
        read += count;
        // Reaching the end wraps the reader to 0, and a writer sitting at the end wraps too, so
        // the second piece copies from the start up to WindowWrite.
        if (read == WindowSize) {
            read = 0;
            if (WindowWrite == WindowSize)
                WindowWrite = 0;
            count = WindowWrite - read;
            if (count > codec.availOut)
                count = codec.availOut;
            if ((count != 0) && (result == -5))
                result = 0;
            codec.availOut -= count;
            codec.totalOut += count;
            if (Checksum != null)
                codec.adler = (RunningChecksum = bK.Z(RunningChecksum, Window, read, count));
            Array.Copy(Window, read, codec.nextOut, outIndex, count);
            outIndex += count;
            read += count;
        }
        // Only the output cursor and WindowRead are stored; the result, possibly changed from -5,
        // is returned.
        codec.nextOutIndex = outIndex;
        WindowRead = read;
        return result;
    }
}
