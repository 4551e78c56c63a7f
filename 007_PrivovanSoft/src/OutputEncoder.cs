/// <summary>
/// Writes JPEG marker segments for an image described by a shared header object: every byte goes
/// through Emit, which hands it to header.jbm and reports CantSuspend when the byte is refused, and
/// problems are reported through header.Send or header.SendTo. The public methods follow stream
/// order: WriteHeader emits SOI and optional APP0 and APP14 segments, WriteModeCode writes
/// quantization tables and picks the SOF variant, WriteSegments writes per-scan tables, any changed
/// restart interval and the scan header, and WriteSectionEnd emits EOI; WriteSectionTables writes a
/// standalone tables-only stream. Quantization and Huffman tables carry a flag set once they are
/// written, so later calls skip them. The lastRestartInterval field, reset by WriteHeader, keeps a
/// DRI segment from repeating across scans when the interval is unchanged.
/// </summary>
internal sealed class OutputEncoder
{
    private ImageHeader4 header;

    /// <summary>
    /// Interval last written in a DRI segment; zero after WriteHeader, so a nonzero header.s forces
    /// a DRI before the first scan.
    /// </summary>
    private int lastRestartInterval;

    public OutputEncoder(ImageHeader4 header)
    {
        this.header = header;
    }
    public void WriteHeader()
    {
        WriteMarker(Wm.Soi);
        // Reset here so each new image writes its own DRI, even if the previous image used the
        // same interval.
        lastRestartInterval = 0;
        if (header.R)
        {
            WriteJfifMarker();
        }
        if (header.a)
        {
            WriteAdobeMarker();
        }
    }
    public void WriteModeCode()
    {
        int num = 0;
        // WriteQuantTable returns 1 for a table needing 16-bit precision, so a nonzero sum means
        // at least one such table exists.
        for (int i = 0; i < header.H; i++)
        {
            num += WriteQuantTable(header.oqw()[i].DestHeight());
        }
        bool flag;
        // Baseline SOF0 needs r and l both false, N and IA both 8, each component's Huffman table
        // indices at most 1, and only 8-bit quantization tables.
        if (header.r || header.l || header.N != 8 || header.IA != 8)
        {
            flag = false;
        }
        else
        {
            flag = true;
            for (int j = 0; j < header.H; j++)
            {
                if (header.oqw()[j].DestWidth() > 1 || header.oqw()[j].DestTop() > 1)
                {
                    flag = false;
                }
            }
            // With N 8, IA 8, indices 0 and 1, but one quantization value of 300, num is 1, so
            // SendTo reports SixteenBitTables and SOF1 is written instead of SOF0.
            if (num != 0 && flag)
            {
                flag = false;
                header.SendTo(0, ErrorCode.SixteenBitTables);
            }
        }
        // r picks SOF9, or SOF10 together with l; l alone picks SOF2; otherwise baseline gives
        // SOF0 and anything else SOF1.
        if (header.r)
        {
            if (header.l)
            {
                WriteFrameHeader(Wm.Sof10);
            }
            else
            {
                WriteFrameHeader(Wm.Sof9);
            }
        }
        else if (header.l)
        {
            WriteFrameHeader(Wm.Sof2);
        }
        else if (flag)
        {
            WriteFrameHeader(Wm.Sof0);
        }
        else
        {
            WriteFrameHeader(Wm.Sof1);
        }
        if (header.z != 0)
        {
            WriteColorTransform();
        }
        // A progressive stream whose IA is not 8 also gets the short scan header right after the
        // frame header.
        if (header.l && header.IA != 8)
        {
            WriteShortScanHeader();
        }
    }
    public void WriteSegments()
    {
        // In arithmetic mode this method writes the conditioning segment instead of Huffman tables.
        if (header.r)
        {
            WriteArithmeticConditioning();
        }
        // In Huffman mode the table selected by DestWidth is written when mA and pA are both zero,
        // and the one selected by DestTop when kA is nonzero, matching the selectors
        // WriteScanHeader puts in each component byte.
        for (int i = 0; !header.r && i < header.UA; i++)
        {
            RegionCell am = header.oqw()[header.bA[i]];
            if (header.mA == 0 && header.pA == 0)
            {
                WriteHuffmanTable(am.DestWidth(), false);
            }
            if (header.kA != 0)
            {
                WriteHuffmanTable(am.DestTop(), true);
            }
        }
        // DRI is written only when the interval differs from the last one written, then remembered
        // for the next scan.
        if (header.s != this.lastRestartInterval)
        {
            WriteRestartInterval();
            this.lastRestartInterval = header.s;
        }
        WriteScanHeader();
    }
    public void WriteSectionEnd()
    {
        WriteMarker(Wm.Eoi);
    }
    public void WriteSectionTables()
    {
        WriteMarker(Wm.Soi);
        // Each of the four slots is written only when present; tables whose flag is already set
        // are skipped inside the writers.
        for (int i = 0; i < 4; i++)
        {
            if (header.A[i] != null)
            {
                WriteQuantTable(i);
            }
        }
        for (int j = 0; j < 4; j++)
        {
            if (header.P[j] != null)
            {
                WriteHuffmanTable(j, false);
            }
            if (header.G[j] != null)
            {
                WriteHuffmanTable(j, true);
            }
        }
        WriteMarker(Wm.Eoi);
    }
    public void WriteRecordHeader(int marker, int length)
    {
        // The length field also counts its own two bytes, so 65533 is the largest payload whose
        // total still fits in 16 bits.
        if (length > 65533)
        {
            header.Send(ErrorCode.BadLength);
        }
        WriteMarker((Wm)marker);
        WriteWord(length + 2);
    }
    public void WriteByte(byte value)
    {
        Emit(value);
    }
    private void WriteScanHeader()
    {
        WriteMarker(Wm.Sos);
        // Two bytes per component plus the length word, the count byte and three trailing bytes;
        // with 3 components the length is 12.
        WriteWord(2 * header.UA + 2 + 1 + 3);
        Emit(header.UA);
        for (int i = 0; i < header.UA; i++)
        {
            int num = header.bA[i];
            RegionCell am = header.oqw()[num];
            Emit(am.Id());
            int num2 = ((header.mA == 0 && header.pA == 0) ? am.DestWidth() : 0);
            int num3 = ((header.kA != 0) ? am.DestTop() : 0);
            // High nibble selects the DestWidth table and low nibble the DestTop table, each zero
            // when unused in this scan.
            Emit((num2 << 4) + num3);
        }
        Emit(header.mA);
        Emit(header.kA);
        // The scan ends with mA, kA, and pA and OA packed into one byte as high and low nibbles.
        Emit((header.pA << 4) + header.OA);
    }
    private void WriteColorTransform()
    {
        // Only SubtractGreen with at least three components is supported; any other setting is
        // reported as ConversionNotImplemented.
        if (header.z != ColorMode2.SubtractGreen || header.U() < 3)
        {
            header.Send(ErrorCode.ConversionNotImplemented);
        }
        WriteMarker(Wm.Jpg8);
        WriteWord(24);
        Emit(13);
        WriteWord(255);
        Emit(3);
        // Component ids are written in the order 1, 0, 2.
        Emit(header.oqw()[1].Id());
        Emit(header.oqw()[0].Id());
        Emit(header.oqw()[2].Id());
        Emit(128);
        WriteWord(0);
        WriteWord(0);
        Emit(0);
        WriteWord(1);
        WriteWord(0);
        Emit(0);
        WriteWord(1);
        WriteWord(0);
    }
    private void WriteFrameHeader(Wm marker)
    {
        WriteMarker(marker);
        // Eight fixed bytes plus three per component; three components give 17.
        WriteWord(3 * header.H + 2 + 5 + 1);
        // Width and height are written as 16-bit words, so values above 65535 are reported as
        // ImageTooBig.
        if (header.v > 65535 || header.E > 65535)
        {
            header.Send(ErrorCode.ImageTooBig, new object[] { 65535 });
        }
        Emit(header.N);
        WriteWord(header.v);
        WriteWord(header.E);
        Emit(header.H);
        for (int i = 0; i < header.H; i++)
        {
            RegionCell am = header.oqw()[i];
            Emit(am.Id());
            // Per component: id, SourceTop and SourceLeft packed as high and low nibbles, then the
            // quantization table index from DestHeight.
            Emit((am.SourceTop() << 4) + am.SourceLeft());
            Emit(am.DestHeight());
        }
    }
    private void WriteAdobeMarker()
    {
        WriteMarker(Wm.App14);
        WriteWord(14);
        Emit(65);
        Emit(100);
        Emit(111);
        Emit(98);
        Emit(101);
        WriteWord(100);
        WriteWord(0);
        WriteWord(0);
        // The final byte is 1 for YCbCr, 2 for Ycck and 0 for every other kind.
        switch (header.q)
        {
            case ImageKind.YCbCr:
                Emit(1);
                break;
            case ImageKind.Ycck:
                Emit(2);
                break;
            default:
                Emit(0);
                break;
        }
    }
    private void WriteRestartInterval()
    {
        WriteMarker(Wm.Dri);
        WriteWord(4);
        WriteWord(header.s);
    }
    private void WriteHuffmanTable(int index, bool isAc)
    {
        // The table is taken from P first and replaced from G for the other kind; adding 16 sets
        // the class in the high nibble of the index byte written below.
        LookupTables im = header.P[index];
        if (isAc)
        {
            im = header.G[index];
            index += 16;
        }
        if (im == null)
        {
            // The reported index already includes the 16 offset for tables from G.
            header.Send(ErrorCode.NoHuffmanTable, new object[] { index });
        }
        if (!im.IsInitialized())
        {
            WriteMarker(Wm.Dht);
            int num = 0;
            // Entries 1 to 16 of SmallTable give per-length counts whose sum is the number of
            // LargeTable bytes that follow.
            for (int i = 1; i <= 16; i++)
            {
                num += im.SmallTable()[i];
            }
            // Length is the total count plus 2 for the length word, 1 for the index byte and 16
            // for the counts.
            WriteWord(num + 2 + 1 + 16);
            Emit(index);
            for (int j = 1; j <= 16; j++)
            {
                Emit(im.SmallTable()[j]);
            }
            for (int k = 0; k < num; k++)
            {
                Emit(im.LargeTable()[k]);
            }
            im.SetInitialized(true);
        }
    }
    private int WriteQuantTable(int index)
    {
        FlagState ym = header.A[index];
        if (ym == null)
        {
            header.Send(ErrorCode.NoQuantTable, new object[] { index });
        }
        int num = 0;
        // Precision is checked even when the table was already written, so callers still learn
        // whether it is 16-bit.
        for (int i = 0; i <= header.xA; i++)
        {
            if (ym.values[header.dA[i]] > 255)
            {
                num = 1;
            }
        }
        if (!ym.GetFlag())
        {
            WriteMarker(Wm.Dqt);
            // With xA 63 the length is 67 for 8-bit values and 131 for 16-bit values.
            WriteWord((num != 0) ? (header.xA * 2 + 2 + 1 + 2) : (header.xA + 1 + 1 + 2));
            // Precision goes in the high nibble of the index byte.
            Emit(index + (num << 4));
            for (int j = 0; j <= header.xA; j++)
            {
                int num2 = ym.values[header.dA[j]];
                if (num != 0)
                {
                    // 16-bit values are emitted high byte first.
                    Emit(num2 >> 8);
                }
                Emit(num2 & 0xFF);
            }
            ym.SetFlag(true);
        }
        return num;
    }
    private void WriteArithmeticConditioning()
    {
        // One flag per table index, for the DestWidth and DestTop kinds separately, marking which
        // indices this scan uses.
        byte[] array = new byte[16];
        byte[] array2 = new byte[16];
        for (int i = 0; i < header.UA; i++)
        {
            RegionCell am = header.oqw()[header.bA[i]];
            if (header.mA == 0 && header.pA == 0)
            {
                array[am.DestWidth()] = 1;
            }
            if (header.kA != 0)
            {
                array2[am.DestTop()] = 1;
            }
        }
        int num = 0;
        for (int j = 0; j < 16; j++)
        {
            num += array[j] + array2[j];
        }
        // Nothing is written when the scan uses no tables; a scan using DestWidth tables 0 and 1
        // and DestTop table 0 gives num 3 and length 8.
        if (num != 0)
        {
            WriteMarker(Wm.Dac);
            WriteWord(num * 2 + 2);
            for (int k = 0; k < 16; k++)
            {
                if (array[k] != 0)
                {
                    Emit(k);
                    // K fills the low nibble and T the high nibble of the byte for a DestWidth
                    // table index.
                    Emit(header.K[k] + (header.T[k] << 4));
                }
                if (array2[k] != 0)
                {
                    Emit(k + 16);
                    Emit(header.J[k]);
                }
            }
        }
    }
    private void WriteShortScanHeader()
    {
        WriteMarker(Wm.Sos);
        // Length 6 covers a zero component count and three parameter bytes; IA of 4 gives a middle
        // value of 15.
        WriteWord(6);
        Emit(0);
        Emit(0);
        Emit(header.IA * header.IA - 1);
        Emit(0);
    }
    private void WriteJfifMarker()
    {
        WriteMarker(Wm.App0);
        // Length 16: the length word, five identifier bytes, header.F, V and f as bytes, L and S
        // as words, and two zero bytes.
        WriteWord(16);
        Emit(74);
        Emit(70);
        Emit(73);
        Emit(70);
        Emit(0);
        Emit(header.F);
        Emit(header.V);
        Emit(header.f);
        WriteWord(header.L);
        WriteWord(header.S);
        Emit(0);
        Emit(0);
    }
    private void WriteMarker(Wm marker)
    {
        // Every marker is a 0xFF byte followed by its code.
        Emit(255);
        Emit((int)marker);
    }
    private void WriteWord(int value)
    {
        // Big-endian: 0x1234 is emitted as 0x12, then 0x34.
        Emit((value >> 8) & 0xFF);
        Emit(value & 0xFF);
    }
    private void Emit(int value)
    {
        // A refused byte is reported as CantSuspend rather than retried.
        if (!header.jbm.TmFgZ(value))
        {
            header.Send(ErrorCode.CantSuspend);
        }
    }
}
