/*
 * Writes one component of an ICellTransform image to a file as an ASCII header followed by a Width
 * by Height grid of raw samples, each 1, 2 or 4 bytes, most significant byte first. The
 * constructor replaces whatever is at the path, writes the header and fixes the sample size and
 * value range. WriteBlock or WriteAll then pull blocks through Source.Transform and seek to each
 * row's place, so blocks may arrive in any order. Close pads the file to full size and drops the
 * stream, so it must come last.
 */
using System;
using System.IO;
using System.Text;

internal sealed class RasterFileWriter : ImageWriterBase
{
    /// <summary>
    /// Clamp range for stored values: for 8 bits, 0 to 255 unsigned or -128 to 127 signed.
    /// </summary>
    internal int MaxValue;
    internal int MinValue;
    /// <summary>
    /// Added to each sample before clamping: 1 &lt;&lt; (bits - 1) when unsigned, for example 128
    /// for 8 bits, and 0 when signed.
    /// </summary>
    internal int Offset;
    internal bool IsSigned;

    int bitDepth;
    FileStream stream;
    /// <summary>
    /// The base of every seek offset and part of the expected file size checked in Close.
    /// </summary>
    int headerLength;
    int fractionBits;
    int component;
    int bytesPerSample;
    /// <summary>
    /// Reused for each row and grown only for a wider block; after ReleaseBuffer the next
    /// WriteBlock allocates again.
    /// </summary>
    byte[] buffer;
    ChannelState block = new ChannelState();

    public RasterFileWriter(FileInfo file, ICellTransform source, int component, bool isSigned)
    {
        this.component = component;

        // A file at the path is deleted, and a directory is deleted only when empty, since
        // non-recursive Directory.Delete throws otherwise.
        bool existed = File.Exists(file.FullName) || Directory.Exists(file.FullName);
        bool deleted;
        if (File.Exists(file.FullName))
        {
            File.Delete(file.FullName);
            deleted = true;
        }
        else if (Directory.Exists(file.FullName))
        {
            Directory.Delete(file.FullName);
            deleted = true;
        }
        else
        {
            deleted = false;
        }

        if (existed && !deleted)
            throw new IOException(EmbeddedStrings.GetString(-1351896384));

        stream = ByteHelper.FileHelper.OpenFile(file, EmbeddedStrings.GetString(-1351896345));
        IsSigned = isSigned;
        Source = source;
        Width = Source.GetImageWidth();
        Height = Source.GetImageHeight();
        fractionBits = source.ComputeIndex(component);
        bitDepth = Source.GetNominalBits(this.component);

        // Keeping the depth from 1 to 31 keeps shifts by it inside a 32-bit int.
        if (bitDepth <= 0 || bitDepth > 31)
            throw new IOException(EmbeddedStrings.GetString(-1351896967));

        // The smallest of 1, 2 or 4 bytes that fits is used, so 12 bits takes 2 bytes.
        if (bitDepth <= 8)
            bytesPerSample = 1;
        else if (bitDepth <= 16)
            bytesPerSample = 2;
        else
            bytesPerSample = 4;

        string header = EmbeddedStrings.GetString(-1351893685)
            + (IsSigned ? EmbeddedStrings.GetString(-1351893643) : EmbeddedStrings.GetString(-1351893636))
            + bitDepth.ToString()
            + EmbeddedStrings.GetString(-1352011435) + Width.ToString()
            + EmbeddedStrings.GetString(-1352011435) + Height.ToString()
            + EmbeddedStrings.GetString(-1352016235);
        byte[] headerBytes = Encoding.ASCII.GetBytes(header);
        stream.Write(headerBytes, 0, headerBytes.Length);
        headerLength = headerBytes.Length;

        int bits = Source.GetNominalBits(component);
        // Subtraction binds tighter than shift, so 1 << bits - 1 means 1 << (bits - 1).
        MaxValue = IsSigned ? (1 << bits - 1) - 1 : (1 << bits) - 1;
        MinValue = IsSigned ? -1 * (1 << bits - 1) : 0;
        Offset = IsSigned ? 0 : 1 << bits - 1;
    }

    public RasterFileWriter(string path, ICellTransform source, int component, bool isSigned)
        : this(new FileInfo(path), source, component, isSigned)
    {
    }

    public override void Close()
    {
        // The expected size is headerLength plus Width*Height*bytesPerSample; a 4 by 2 image with
        // 2-byte samples and a 15-byte header gives 31 bytes, and any shortfall is filled with
        // zero bytes.
        if (stream.Length != Width * Height * bytesPerSample + headerLength)
        {
            stream.Seek(stream.Length, SeekOrigin.Begin);
            for (int missing = headerLength + Width * Height * bytesPerSample - (int)stream.Length; missing > 0; missing--)
                stream.WriteByte(0);
        }

        // These fields are null afterwards, so any later call on the writer throws.
        stream.Dispose();
        Source = null;
        stream = null;
        block = null;
    }

    public override void ReleaseBuffer()
    {
        buffer = null;
    }

    public override void WriteBlock(int x, int y, int width, int height)
    {
        block.Channels = x;
        block.Stride = y;
        block.Length = width;
        block.Offset = height;

        // Gives the component's origin relative to the image in component samples: origin 5, image
        // origin 10 and subsampling 4 give 5 - ceil(2.5) = 2.
        int originX = Source.GetComponentOriginX(component)
            - (int)Math.Ceiling((double)Source.GetImageOriginX() / (double)Source.GetSubsamplingX(component));
        int originY = Source.GetComponentOriginY(component)
            - (int)Math.Ceiling((double)Source.GetImageOriginY() / (double)Source.GetSubsamplingY(component));

        // A pixel array too small for the block is dropped before Transform is asked for the
        // block.
        if (block.Pixels != null && block.Pixels.Length < width * height)
            block.Pixels = null;

        // Transform is called again for as long as the returned block has IsSigned set.
        do
        {
            block = (ChannelState)Source.Transform(block, component);
        }
        while (block.IsSigned);

        if (buffer == null || buffer.Length < bytesPerSample * width)
            buffer = new byte[bytesPerSample * width];

        for (int row = 0; row < height; row++)
        {
            // The file position depends only on x, y, row and the origins, so rows can be written
            // in any order.
            stream.Seek((long)(headerLength + bytesPerSample * (Width * (y + originY + row) + x + originX)), SeekOrigin.Begin);

            // Padding is the first sample and Depth the row stride in Pixels; the row is filled
            // from its last sample backwards.
            int sourceIndex = block.Padding + row * block.Depth + width - 1;
            int target = bytesPerSample * width - 1;
            while (target >= 0)
            {
                // Each sample is shifted only when fractionBits is nonzero, then Offset is added
                // and the result is clamped to the nearest limit.
                int value = fractionBits == 0
                    ? block.Pixels[sourceIndex]
                    : ByteHelper.ShiftRightUnsigned(block.Pixels[sourceIndex], fractionBits);
                value += Offset;
                value = value < MinValue ? MinValue : value > MaxValue ? MaxValue : value;

                // The low byte lands last in each sample's slot, giving big-endian order, so
                // 0x1234 in 2 bytes is written as 0x12, 0x34.
                for (int shift = 0; shift < 8 * bytesPerSample; shift += 8)
                    buffer[target--] = (byte)(shift == 0 ? value : ByteHelper.ShiftRightUnsigned(value, shift));

                sourceIndex--;
            }

            stream.Write(buffer, 0, bytesPerSample * width);
        }
    }

    public override void WriteAll()
    {
        int tile = Source.GetTileIndex();
        int tileWidth = Source.GetTileComponentWidth(tile, component);
        int tileHeight = Source.GetTileComponentHeight(tile, component);

        // Writes the current tile in strips of up to 64 rows, so a 150-row tile gives strips of
        // 64, 64 and 22 rows.
        for (int row = 0; row < tileHeight; row += 64)
            WriteBlock(0, row, tileWidth, tileHeight - row < 64 ? tileHeight - row : 64);
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1351893654) + Width.ToString()
            + EmbeddedStrings.GetString(-1352088955) + Height.ToString()
            + EmbeddedStrings.GetString(-1351893615) + component.ToString()
            + EmbeddedStrings.GetString(-1351893574) + bitDepth.ToString()
            + EmbeddedStrings.GetString(-1351896889) + IsSigned.ToString()
            + EmbeddedStrings.GetString(-1351893714) + stream.ToString();
    }
}
