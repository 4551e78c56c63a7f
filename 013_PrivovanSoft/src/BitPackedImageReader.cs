/*
 * Reads a single-band raster stored as one text header line followed by raw samples that are 1, 2
 * or 4 bytes wide. The constructor opens the file, parses the header tokens (an identifier, a
 * byte-order token, an optional signedness token, the bit count and two integers kept in base.Z
 * and base.u) and derives bytesPerSample. ReadBlock then seeks to each requested row and unpacks
 * its bytes into the int array of a Tensor. The open stream, rowBuffer and outputBuffer persist
 * between calls and are reused, so the constructor must run first and Close last.
 */
using System;
using System.IO;

using PrivovanSoft.Excel;

/// <summary>
/// Every member that takes a band accepts only band 0 and throws ArgumentException for any other
/// index, so callers must treat the reader as having exactly one band.
/// </summary>
internal sealed class BitPackedImageReader : Bz, oz
{
    /// <summary>
    /// Problems with the header all surface as an IOException that carries the file name, while a
    /// path that does not exist yields an ArgumentException.
    /// </summary>
    public BitPackedImageReader(FileInfo file)
    {
        // Test existence
        if (!File.Exists(file.FullName) && !Directory.Exists(file.FullName))
        {
            // A path naming an existing directory also passes this check, because either test
            // succeeding is enough.
            throw new ArgumentException(StringTable.Z(401824924) + file.Name + StringTable.Z(401824940));
        }

        // Open the file
        this.stream = @if.U.Z(file, StringTable.Z(401824871));

        // Read the header
        String header;
        try
        {
            // The StreamReader is never disposed, which leaves the stream open, but it reads ahead
            // in buffered chunks, so the stream position after this call is not the end of the
            // header; ReadBlock therefore always seeks from headerLength instead of reading on
            // from here.
            header = new StreamReader(this.stream).ReadLine();
        }
        catch (IOException)
        {
            throw new IOException(file.Name + StringTable.Z(401825094));
        }
        // ReadLine returns null only when the stream is already at its end, that is, when the file
        // is empty.
        if (header == null)
        {
            throw new IOException(file.Name + StringTable.Z(401825119));
        }

        // Length of Header
        this.headerLength = header.Length + 1;

        // headerLength, set just above, counts the header characters plus one terminator byte, so
        // for a 20-character header the samples start at byte 21; this matches the file only while
        // the header text is one byte per character.
        @if.t tokenizer = new @if.t(header);
        try
        {
            // The token count decides the layout: exactly 6 tokens means the optional signedness
            // token sits third, and any other count skips that token and leaves isSigned false.
            int numberOfTokens = tokenizer.lbg();

            // First value of the array should be our Magic ID
            if (!tokenizer.Z().Equals(StringTable.Z(401825143)))
            {
                throw new IOException(file.Name + StringTable.Z(401825094));
            }

            // Second one is a byte order mark
            String byteOrder = tokenizer.Z();
            // Only the two recognised byte-order tokens are accepted; they set byteOrder to 1 or
            // 0, which the 2-byte and 4-byte cases of ReadBlock switch on.
            if (byteOrder.Equals(StringTable.Z(401825148)))
            {
                this.byteOrder = 1;
            }
            else if (byteOrder.Equals(StringTable.Z(401825029)))
            {
                this.byteOrder = 0;
            }
            else
            {
                throw new IOException(file.Name + StringTable.Z(401825094));
            }

            // An optional token tells whether the data is signed
            if (numberOfTokens == 6)
            {
                // The local byteOrder string is reused here to hold the signedness token; the
                // byteOrder field set above is not touched.
                byteOrder = tokenizer.Z();
                if (byteOrder.Equals(StringTable.Z(401677313)))
                {
                    this.isSigned = false;
                }
                else if (byteOrder.Equals(StringTable.Z(401671459)))
                {
                    this.isSigned = true;
                }
                else
                {
                    throw new IOException(file.Name + StringTable.Z(401825094));
                }
            }

            // Number of bits, columns and rows
            try
            {
                // Capping the bit count at 31 keeps shift = 32 - bitCount at 1 or more, and keeps
                // 1 << (bitCount - 1) a positive int in ReadBlock.
                this.bitCount = int.Parse(tokenizer.Z());
                if (this.bitCount <= 0 || this.bitCount > 31)
                {
                    throw new IOException(file.Name + StringTable.Z(401825042));
                }

                // The next two tokens are parsed into base.Z and base.u; ReadBlock multiplies the
                // row number by base.Z to get its seek offset.
                base.Z = int.Parse(tokenizer.Z());
                base.u = int.Parse(tokenizer.Z());
            }
            catch (FormatException)
            {
                throw new IOException(file.Name + StringTable.Z(401825094));
            }
        }
        catch (ArgumentOutOfRangeException)
        {
            // An ArgumentOutOfRangeException raised anywhere inside header parsing is also
            // reported as an IOException with the file name, so callers deal with a single
            // exception type for bad headers.
            throw new IOException(file.Name + StringTable.Z(401825094));
        }

        // band layer initialized
        base.C = 1;

        // Bytes per sample
        if (this.bitCount <= 8)
        {
            // Samples take the smallest of 1, 2 or 4 bytes that holds bitCount bits: 1..8 bits use
            // 1 byte, 9..16 use 2 and 17..31 use 4, so 12 bits are stored in 2 bytes.
            this.bytesPerSample = 1;
        }
        else if (this.bitCount <= 16)
        {
            this.bytesPerSample = 2;
        }
        else
        {
            this.bytesPerSample = 4;
        }
    }

    /// <summary>
    /// All validation happens in the FileInfo constructor this forwards to.
    /// </summary>
    public BitPackedImageReader(String path)
        : this(new FileInfo(path))
    {
    }

    /// <summary>
    /// Because stream becomes null, any ReadBlock after Close fails at its first Seek, so Close
    /// must be the last call; outputBuffer is kept.
    /// </summary>
    public override void Close()
    {
        this.stream.Dispose();
        this.stream = null;
        this.rowBuffer = null;
    }

    /// <summary>
    /// Returns the number of significant bits
    /// </summary>
    public override int GetBitDepth(int band)
    {
        // Only band 0 exists, so every other index is rejected.
        if (band != 0)
        {
            throw new ArgumentException();
        }
        return this.bitCount;
    }

    /// <summary>
    /// Returns zero for the only band.
    /// </summary>
    public override int GetLowerBound(int band)
    {
        if (band != 0)
        {
            throw new ArgumentException();
        }
        return 0;
    }

    /// <summary>
    /// Fills a rectangle of the Raster provided as an argument with pixels from the underlying Grid.
    /// </summary>
    public override Tensor ReadBlock(Tensor raster, int band)
    {
        if (band != 0)
        {
            throw new ArgumentException();
        }
        // offset is 2^(bitCount-1), for example 128 for 8 bits or 2048 for 12 bits; the unsigned
        // paths subtract it from the @if.Z result.
        int offset = 1 << (this.bitCount - 1);
        // When raster.RzFgZ() is not 3, samples go into the reused outputBuffer instead. It is
        // created once, later calls overwrite its djm, u, C and y with the caller's values, and it
        // is what gets filled and returned, so callers must use the returned Tensor rather than
        // their argument.
        if (raster.RzFgZ() != 3)
        {
            if (this.outputBuffer == null)
            {
                this.outputBuffer = new OutputBuffer(raster.djm, raster.u, raster.C, raster.y);
            }
            else
            {
                this.outputBuffer.djm = raster.djm;
                this.outputBuffer.u = raster.u;
                this.outputBuffer.C = raster.C;
                this.outputBuffer.y = raster.y;
            }
            raster = this.outputBuffer;
        }

        // The sample array is replaced by a new array of raster.C * raster.y ints when it is
        // missing or shorter than that product times bytesPerSample, and the new array is attached
        // through RzFgZ(array).
        int[] array = (int[])raster.RzFgZ();
        if (array == null || array.Length < raster.C * raster.y * this.bytesPerSample)
        {
            array = new int[raster.C * raster.y];
            raster.RzFgZ(array);
        }
        // shift moves a bitCount-bit sample to the top of the int, and in the signed paths >>
        // shift brings it back with its top bit copied downward. Example with bitCount 12: raw
        // 0xFFF << 20 gives 0xFFF00000, and >> 20 gives -1; raw 0x7FF gives 2047.
        int shift = 32 - this.bitCount;
        int j, ptr, k, rowOffset;
        // rowBuffer holds one row of raw bytes, bytesPerSample * raster.C long; it only ever
        // grows, so one wide request leaves a large buffer in place for later narrow ones.
        if (this.rowBuffer == null || this.rowBuffer.Length < this.bytesPerSample * raster.C)
        {
            this.rowBuffer = new byte[this.bytesPerSample * raster.C];
        }

        try
        {
            // Each case reads rows raster.u through raster.u + raster.y - 1, seeking to the first
            // requested sample of the row and reading raster.C samples. The byte offset scales
            // with bytesPerSample: with headerLength 21, base.Z 100, raster.djm 5, row 3 and
            // 2-byte samples it is 21 + 2 * (3 * 100 + 5) = 631.
            switch (this.bytesPerSample)
            {
                case 1:
                    k = raster.u + raster.y;
                    if (this.isSigned)
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + j * base.Z + raster.djm, SeekOrigin.Begin);
                            this.stream.Read(this.rowBuffer, 0, raster.C);
                            // ptr starts at this row's last slot in the output, (j - raster.u) *
                            // raster.C + raster.C - 1, and both ptr and rowOffset walk backwards;
                            // with raster.u 10, raster.C 4 and j 12 the row fills slots 11 down to
                            // 8.
                            ptr = (j - raster.u) * raster.C + raster.C - 1;
                            for (rowOffset = raster.C - 1; rowOffset >= 0; ptr--)
                            {
                                // & 0xFF turns the byte into 0..255 before the shifts, so the sign
                                // comes only from bit bitCount - 1; with bitCount 8, the byte 0xFF
                                // becomes -1.
                                array[ptr] = ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << shift >> shift;
                            }
                        }
                    }
                    else
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + j * base.Z + raster.djm, SeekOrigin.Begin);
                            this.stream.Read(this.rowBuffer, 0, raster.C);
                            ptr = (j - raster.u) * raster.C + raster.C - 1;
                            for (rowOffset = raster.C - 1; rowOffset >= 0; ptr--)
                            {
                                // Each unsigned sample is passed to @if.Z with the same shift, and
                                // offset is then subtracted from the result.
                                array[ptr] = @if.Z(((int)(this.rowBuffer[rowOffset--]) & 0xFF) << shift, shift) - offset;
                            }
                        }
                    }
                    break;
                case 2:
                    k = raster.u + raster.y;
                    if (this.isSigned)
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + 2 * (j * base.Z + raster.djm), SeekOrigin.Begin);
                            // raster.C << 1 is the row length in bytes for 2-byte samples.
                            this.stream.Read(this.rowBuffer, 0, (raster.C << 1));
                            switch (this.byteOrder)
                            {
                                case 0:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 1) - 1; rowOffset >= 0; ptr--)
                                    {
                                        // C# evaluates operands left to right, so the first
                                        // rowOffset-- takes the later byte of the pair and that
                                        // byte becomes bits 0..7, while the earlier byte becomes
                                        // bits 8..15.
                                        array[ptr] = (((int)(this.rowBuffer[rowOffset--]) & 0xFF |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8) << shift) >> shift;
                                    }
                                    break;
                                case 1:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 1) - 1; rowOffset >= 0; ptr--)
                                    {
                                        // For byteOrder 1 the roles swap: the later byte is
                                        // shifted by 8, so the first byte in the file is the low
                                        // one.
                                        array[ptr] = (((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF)) << shift >> shift;
                                    }
                                    break;
                                default:
                                    // The constructor sets byteOrder only to 0 or 1 and the field
                                    // is private, so this branch is not taken for a constructed
                                    // reader.
                                    throw new Exception(StringTable.Z(401825069));
                            }
                        }
                    }
                    else
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + 2 * (j * base.Z + raster.djm), SeekOrigin.Begin);
                            this.stream.Read(this.rowBuffer, 0, (raster.C << 1));
                            switch (this.byteOrder)
                            {
                                case 0:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 1) - 1; rowOffset >= 0; ptr--)
                                    {
                                        array[ptr] = @if.Z(((int)(this.rowBuffer[rowOffset--]) & 0xFF |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8) << shift, shift) - offset;
                                    }
                                    break;
                                case 1:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 1) - 1; rowOffset >= 0; ptr--)
                                    {
                                        array[ptr] = @if.Z(((((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8) |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF)) << shift, shift) - offset;
                                    }
                                    break;
                                default:
                                    throw new Exception(StringTable.Z(401825069));
                            }
                        }
                    }
                    break;
                case 4:
                    k = raster.u + raster.y;
                    if (this.isSigned)
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + 4 * (j * base.Z + raster.djm), SeekOrigin.Begin);
                            this.stream.Read(this.rowBuffer, 0, (raster.C << 2));
                            switch (this.byteOrder)
                            {
                                case 0:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 2) - 1; rowOffset >= 0; ptr--)
                                    {
                                        // Four bytes combine the same way: for byteOrder 0, the
                                        // bytes b0 b1 b2 b3 in file order give b0 << 24 | b1 << 16
                                        // | b2 << 8 | b3.
                                        array[ptr] = (((int)(this.rowBuffer[rowOffset--]) & 0xFF |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 16 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 24) << shift) >> shift;
                                    }
                                    break;
                                case 1:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 2) - 1; rowOffset >= 0; ptr--)
                                    {
                                        // For byteOrder 1 the same bytes give b3 << 24 | b2 << 16
                                        // | b1 << 8 | b0.
                                        array[ptr] = ((((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 24 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 16 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF)) << shift) >> shift;
                                    }
                                    break;
                                default:
                                    throw new Exception(StringTable.Z(401825069));
                            }
                        }
                    }
                    else
                    {
                        for (j = raster.u; j < k; j++)
                        {
                            this.stream.Seek(this.headerLength + 4 * (j * base.Z + raster.djm), SeekOrigin.Begin);
                            this.stream.Read(this.rowBuffer, 0, (raster.C << 2));
                            switch (this.byteOrder)
                            {
                                case 0:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 2) - 1; rowOffset >= 0; ptr--)
                                    {
                                        array[ptr] = @if.Z(((int)(this.rowBuffer[rowOffset--]) & 0xFF |
                                                       ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8 |
                                                       ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 16 |
                                                       ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 24) << shift, shift) - offset;
                                    }
                                    break;
                                case 1:
                                    ptr = (j - raster.u) * raster.C + raster.C - 1;
                                    for (rowOffset = (raster.C << 2) - 1; rowOffset >= 0; ptr--)
                                    {
                                        array[ptr] = @if.Z((((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 24 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 16 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF) << 8 |
                                                        ((int)(this.rowBuffer[rowOffset--]) & 0xFF)) << shift, shift) - offset;
                                    }
                                    break;
                                default:
                                    throw new Exception(StringTable.Z(401825069));
                            }
                        }

                    }
                    break;
                default:
                    // The constructor sets bytesPerSample only to 1, 2 or 4, so this case does not
                    // occur for a constructed reader.
                    throw new IOException(StringTable.Z(401825227));
            }
        }
        catch (IOException mtl_e)
        {
            To.Z(mtl_e);
        }
        // These assignments run after the try block whenever To.Z returns; raster.b is given the
        // value of raster.C.
        raster.D = false;
        raster.U = 0;
        raster.b = raster.C;
        return raster;
    }

    /// <summary>
    /// Forwards both arguments to ReadBlock unchanged.
    /// </summary>
    public override Tensor ReadRegion(Tensor raster, int band)
    {
        return this.ReadBlock(raster, band);
    }


    /// <summary>
    /// Return true if the data is unsigned.
    /// </summary>
    public override bool IsUnsigned(int band)
    {
        if (band != 0)
        {
            throw new ArgumentException();
        }
        // isSigned stays false unless a 6-token header marked the data as signed, so files with
        // 5-token headers report unsigned.
        return !this.isSigned;
    }

    /// <summary>
    /// After Close the stream part of this text is empty, because concatenating a null reference
    /// adds nothing.
    /// </summary>
    public override String ToString()
    {
        return StringTable.Z(401825278) + base.Z + StringTable.Z(401616888) + base.u + StringTable.Z(401825173) + this.bitCount +
            StringTable.Z(401825209) + this.isSigned + StringTable.Z(401825359) + this.stream;
    }

    // Length of the header line
    private int headerLength;

    /* input source */
    private FileStream stream;
    private int bitCount; // number of significant bits
    /// <summary>
    /// This stays false unless the optional header token sets it.
    /// </summary>
    private bool isSigned;
    private int bytesPerSample; // 1, 2 or 4.
    private int byteOrder; // byte order. 0: MSB first, 1: LSB first
    // Buffer for a single row
    private byte[] rowBuffer;
    /// <summary>
    /// Created by the first ReadBlock call that needs it and reused afterwards; Close does not
    /// clear it.
    /// </summary>
    private OutputBuffer outputBuffer;
}
