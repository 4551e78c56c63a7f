/// <summary>
/// Decodes a zlib-wrapped or raw deflate stream as a resumable state machine over the input buffer
/// of a CompressionStream3. Initialize must come first: it checks the window size, creates the
/// OutputWindow and resets state. Decompress then reads the two header bytes and an optional
/// four-byte dictionary id, hands the blocks to the window, and checks the four-byte trailer. After
/// a dictionary id it returns 2, and SetInput must supply the matching dictionary before decoding
/// continues. SyncFlush skips ahead to a 00 00 FF FF marker to resume after damaged data, and End
/// releases the window.
/// </summary>
internal sealed class InflateEngine
{
    /// <summary>
    /// Each mode names what Decompress expects next; Dict4 to Dict1 and Check4 to Check1 count down
    /// the bytes of a four-byte big-endian value still to read.
    /// </summary>
    private enum InflateMode
    {
        Method,
        Flag,
        Dict4,
        Dict3,
        Dict2,
        Dict1,
        Dict0,
        Blocks,
        Check4,
        Check3,
        Check2,
        Check1,
        Done,
        Bad
    }
    /// <summary>
    /// The four bytes that end a deflate sync flush; SyncFlush matches them one byte at a time and
    /// keeps its progress in pendingBytes.
    /// </summary>
    private static readonly byte[] syncMarker = new byte[]
    {
        0,
        0,
        255,
        255
    };
    private InflateMode mode;
    internal CompressionStream3 stream;
    internal int lastByte;
    /// <summary>
    /// checksum is the value the trailer must match; accumulator gathers the four big-endian bytes
    /// of the dictionary id or of the trailer.
    /// </summary>
    internal uint checksum;
    internal uint accumulator;
    /// <summary>
    /// Count of sync-marker bytes matched so far. Error paths set it to 5, so a later SyncFlush
    /// skips its loop (which runs only below 4) and returns -3 at once.
    /// </summary>
    internal int pendingBytes;
    internal int windowBits;
    internal OutputWindow window;
    /// <summary>
    /// True means a two-byte zlib header and a four-byte trailer surround the deflate data; false
    /// means raw deflate data with neither.
    /// </summary>
    private bool zlibHeader = true;
    public InflateEngine()
    {
    }
    public InflateEngine(bool zlibHeader)
    {
        this.zlibHeader = zlibHeader;
    }
    internal bool IsZlibHeader()
    {
        return this.zlibHeader;
    }
    internal void SetUseZlibHeader(bool value)
    {
        this.zlibHeader = value;
    }
    /// <summary>
    /// Needs window to be set already; without a zlib header the engine starts directly at the
    /// blocks.
    /// </summary>
    internal int ResetState()
    {
        this.stream.TotalIn = (this.stream.TotalOut = 0L);
        this.stream.Message = null;
        this.mode = (this.IsZlibHeader() ? InflateMode.Method : InflateMode.Blocks);
        this.window.Z();
        return 0;
    }
    /// <summary>
    /// The window call is skipped when window is null, as it is when Initialize rejects the size
    /// before creating it.
    /// </summary>
    internal int End()
    {
        if (this.window != null)
        {
            this.window.ngk();
        }
        this.window = null;
        return 0;
    }
    internal int Initialize(CompressionStream3 source, int bits)
    {
        this.stream = source;
        this.stream.Message = null;
        this.window = null;
        // Only 8 to 15 bits are accepted; 1 << bits below is the window size, for example 15 bits
        // gives 32768 bytes.
        if (bits < 8 || bits > 15)
        {
            this.End();
            throw new ProcessingException(EmbeddedStrings.GetString(-1351902740));
        }
        this.windowBits = bits;
        this.window = new OutputWindow(source, this.IsZlibHeader() ? this : null, 1 << bits);
        this.ResetState();
        return 0;
    }
    internal int Decompress(Dictionary2 flush)
    {
        if (this.stream.InputBuffer == null)
        {
            throw new ProcessingException(EmbeddedStrings.GetString(-1351903209));
        }
        // num2 starts at -5, which is returned when a call consumes no input; it becomes 0 once a
        // byte is read, so running out of input after some progress returns 0 instead.
        int num = 0;
        int num2 = -5;
        while (true)
        {
            switch (this.mode)
            {
                case InflateMode.Done:
                    return 1;
                case InflateMode.Bad:
                    throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351903121), this.stream.Message));
                case InflateMode.Method:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.lastByte = ((int)this.stream.InputBuffer[this.stream.InputOffset++]);
                    // The low four bits of the first byte must be 8, the deflate method, and the
                    // high four bits plus 8 give the sender's window bits, which may not exceed
                    // ours. Example: 0x78 is method 8 with 7 + 8 = 15 bits, accepted after
                    // Initialize with 15 and rejected with 12.
                    if ((this.lastByte & 15) != 8)
                    {
                        this.mode = InflateMode.Bad;
                        this.stream.Message = string.Format(EmbeddedStrings.GetString(-1351903173), this.lastByte);
                        this.pendingBytes = 5;
                        continue;
                    }
                    if ((this.lastByte >> 4) + 8 > this.windowBits)
                    {
                        this.mode = InflateMode.Bad;
                        this.stream.Message = string.Format(EmbeddedStrings.GetString(-1351903153), (this.lastByte >> 4) + 8);
                        this.pendingBytes = 5;
                        continue;
                    }
                    this.mode = InflateMode.Flag;
                    continue;
                case InflateMode.Flag:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    int num3 = ((int)this.stream.InputBuffer[this.stream.InputOffset++] & 255);
                    // The two header bytes read as one big-endian number must be a multiple of 31:
                    // 0x78 0x9C gives 30876 = 31 × 996. Bit 0x20 of the second byte announces a
                    // dictionary id; 0x9C lacks it, so decoding goes straight to Blocks.
                    if (((this.lastByte << 8) + num3) % 31 != 0)
                    {
                        this.mode = InflateMode.Bad;
                        this.stream.Message = EmbeddedStrings.GetString(-1351902009);
                        this.pendingBytes = 5;
                        continue;
                    }
                    this.mode = (((num3 & 32) == 0) ? InflateMode.Blocks : InflateMode.Dict4);
                    continue;
                case InflateMode.Dict4:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    // The mask keeps only the top byte after the shift, so a byte of 0x80 or more
                    // still gives the right unsigned value; bytes 01 02 03 04 end as 0x01020304.
                    this.accumulator = (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 24 & -16777216);
                    this.mode = InflateMode.Dict3;
                    continue;
                case InflateMode.Dict3:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 16 & 16711680);
                    this.mode = InflateMode.Dict2;
                    continue;
                case InflateMode.Dict2:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 8 & 65280);
                    this.mode = InflateMode.Dict1;
                    continue;
                case InflateMode.Dict1:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] & 255);
                    // The dictionary id stays in stream.Checksum for SetInput to compare, and 2
                    // tells the caller that a dictionary is needed.
                    this.stream.Checksum = this.accumulator;
                    this.mode = InflateMode.Dict0;
                    return 2;
                case InflateMode.Dict0:
                    // Reaching Dict0 here means Decompress was called again without SetInput; this
                    // returns -2 and leaves the engine in Bad.
                    this.mode = InflateMode.Bad;
                    this.stream.Message = EmbeddedStrings.GetString(-1351904711);
                    this.pendingBytes = 0;
                    return -2;
                case InflateMode.Blocks:
                    // -3 from the window means corrupt data and 1 means the last block has
                    // finished; any other code goes back to the caller, who can supply more input
                    // and call again.
                    num2 = this.window.Z(num2);
                    if (num2 == -3)
                    {
                        this.mode = InflateMode.Bad;
                        this.pendingBytes = 0;
                        continue;
                    }
                    if (num2 == 0)
                    {
                        num2 = num;
                    }
                    if (num2 != 1)
                    {
                        return num2;
                    }
                    num2 = num;
                    // The result of this window call is what the trailer bytes are compared
                    // against; raw streams have no trailer and finish here.
                    this.checksum = this.window.Z();
                    if (!this.IsZlibHeader())
                    {
                        this.mode = InflateMode.Done;
                        return 1;
                    }
                    this.mode = InflateMode.Check4;
                    continue;
                case InflateMode.Check4:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator = (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 24 & -16777216);
                    this.mode = InflateMode.Check3;
                    continue;
                case InflateMode.Check3:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 16 & 16711680);
                    this.mode = InflateMode.Check2;
                    continue;
                case InflateMode.Check2:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] << 8 & 65280);
                    this.mode = InflateMode.Check1;
                    continue;
                case InflateMode.Check1:
                    if (this.stream.InputAvailable == 0)
                    {
                        return num2;
                    }
                    num2 = num;
                    this.stream.InputAvailable--;
                    this.stream.TotalIn += 1L;
                    this.accumulator += (uint)((int)this.stream.InputBuffer[this.stream.InputOffset++] & 255);
                    // A trailer that differs puts the engine in Bad, and the next turn of the loop
                    // throws with the message set here.
                    if (this.checksum == this.accumulator)
                    {
                        this.mode = InflateMode.Done;
                        return 1;
                    }
                    this.mode = InflateMode.Bad;
                    this.stream.Message = EmbeddedStrings.GetString(-1351901976);
                    this.pendingBytes = 5;
                    continue;
                default:
                    throw new ProcessingException(EmbeddedStrings.GetString(-1351901563));
            }
        }
    }
    /// <summary>
    /// Valid only right after Decompress returned 2. The Adler-32 of the dictionary, started from
    /// 1, must equal the id from the header; otherwise -3 is returned and the mode stays Dict0.
    /// </summary>
    internal int SetInput(byte[] dictionary)
    {
        int num = 0;
        int num2 = dictionary.Length;
        if (this.mode != InflateMode.Dict0)
        {
            throw new ProcessingException(EmbeddedStrings.GetString(-1351901563));
        }
        if (Adler32.Update(1u, dictionary, 0, dictionary.Length) != this.stream.Checksum)
        {
            return -3;
        }
        this.stream.Checksum = Adler32.Update(0u, null, 0, 0);
        // A dictionary at least as large as the window keeps only its last window-size minus one
        // bytes: with 8 bits and 300 bytes, 255 bytes are used from offset 45.
        if (num2 >= 1 << this.windowBits)
        {
            num2 = (1 << this.windowBits) - 1;
            num = dictionary.Length - num2;
        }
        this.window.Z(dictionary, num, num2);
        this.mode = InflateMode.Blocks;
        return 0;
    }
    /// <summary>
    /// Forces Bad; only when the engine was already in Bad does pendingBytes from an earlier call
    /// carry over into the scan.
    /// </summary>
    internal int SyncFlush()
    {
        if (this.mode != InflateMode.Bad)
        {
            this.mode = InflateMode.Bad;
            this.pendingBytes = 0;
        }
        int num;
        if ((num = this.stream.InputAvailable) == 0)
        {
            return -5;
        }
        int num2 = this.stream.InputOffset;
        int i = this.pendingBytes;
        // A mismatched nonzero byte restarts the match. A mismatched zero can only come where 0xFF
        // was expected, and 4 - i keeps the recent zeros as a partial match: after 00 00, a third
        // 00 leaves the count at 2, so 00 00 00 FF FF still reaches 4.
        while (num != 0 && i < 4)
        {
            if (this.stream.InputBuffer[num2] == InflateEngine.syncMarker[i])
            {
                i++;
            }
            else if (this.stream.InputBuffer[num2] != 0)
            {
                i = 0;
            }
            else
            {
                i = 4 - i;
            }
            num2++;
            num--;
        }
        // Scanned bytes count as consumed even when the marker is incomplete, and the partial
        // count is kept so a marker split across buffers can be finished on the next call.
        this.stream.TotalIn += (long)(num2 - this.stream.InputOffset);
        this.stream.InputOffset = num2;
        this.stream.InputAvailable = num;
        this.pendingBytes = i;
        if (i != 4)
        {
            return -3;
        }
        // ResetState zeroes the byte totals, so they are saved around it; decoding then resumes at
        // Blocks rather than at the header.
        long totalIn = this.stream.TotalIn;
        long totalOut = this.stream.TotalOut;
        this.ResetState();
        this.stream.TotalIn = totalIn;
        this.stream.TotalOut = totalOut;
        this.mode = InflateMode.Blocks;
        return 0;
    }
    internal int GetRemaining(CompressionStream3 source)
    {
        return this.window.ngl();
    }
}
