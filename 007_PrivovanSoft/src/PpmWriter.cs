/*
 * Writes three components of an ICellTransform source to a binary PPM file with one byte per
 * channel. The constructor checks the components, replaces any file or directory at the path,
 * opens the stream and writes the header, whose length later serves as the offset of pixel data.
 * WriteRegion, or WriteAll in 64-row strips, fetches each row per channel from the source, maps
 * samples to bytes and writes them at their place in the file. Close pads the file to full size
 * and releases the stream, after which the writer cannot be used.
 */
using System;
using System.IO;

/// <summary>
/// A PPM image <see cref="ImageWriterBase"/>.
/// </summary>
internal sealed class PpmWriter : ImageWriterBase
{
    private FileStream stream;

    /// <summary>
    /// Byte count of the header; pixel (x, y) starts at headerLength + 3 * (width * y + x).
    /// </summary>
    private int headerLength;

    private byte[] rowBuffer;

    /// <summary>
    /// Per channel 2^(bitDepth - 1), added to each sample before clamping; for 8 bits it is 128.
    /// </summary>
    private int[] levelShifts = new int[3];

    private int[] components = new int[3];

    private int[] shifts = new int[3];

    private ChannelState state = new ChannelState();

    public PpmWriter(FileInfo file, ICellTransform source, int red, int green, int blue)
    {
        // Each index must name a component of the source with at most 8 bits, so a sample fits one
        // byte.
        if (red < 0 || red >= source.GetComponentCount() || green < 0 || green >= source.GetComponentCount() || blue < 0 ||
            blue >= source.GetComponentCount() || source.GetBitDepth(red) > 8 || source.GetBitDepth(green) > 8 || source.GetBitDepth(blue) > 8)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351893593));
        }
        base.width = source.GetComponentWidth(red);
        base.height = source.GetComponentHeight(red);
        if (base.width != source.GetComponentWidth(green) || base.width != source.GetComponentWidth(blue) ||
            base.height != source.GetComponentHeight(green) || base.height != source.GetComponentHeight(blue))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351893561));
        }
        // Image size, not component size, sets the header and the row offsets.
        base.width = source.GetImageWidth();
        base.height = source.GetImageHeight();
        // An existing file is deleted; a directory is removed only when empty, otherwise
        // Directory.Delete throws.
        var existed  = File.Exists(file.FullName) || Directory.Exists(file.FullName);
        var deleted  = false;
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
        if (existed && !deleted)
        {
            throw new IOException(EmbeddedStrings.GetString(-1351896384));
        }
        this.stream = ByteHelper.FileHelper.OpenFile(file, EmbeddedStrings.GetString(-1351896345));
        base.source = source;
        this.components[0] = red;
        this.components[1] = green;
        this.components[2] = blue;
        this.shifts[0] = source.ComputeIndex(red);
        this.shifts[1] = source.ComputeIndex(green);
        this.shifts[2] = source.ComputeIndex(blue);
        levelShifts[0] = 1 << (source.GetBitDepth(red) - 1);
        levelShifts[1] = 1 << (source.GetBitDepth(green) - 1);
        levelShifts[2] = 1 << (source.GetBitDepth(blue) - 1);
        // The header is written last, once width and height are final.
        this.WriteHeader();
    }

    public PpmWriter(string path, ICellTransform source, int red, int green, int blue) : this(new FileInfo(path), source, red, green, blue) {}

    public override void Close()
    {
        // Pads with zero bytes up to header plus 3 * width * height; for 2 x 2 with an 11-byte
        // header the file ends at 23 bytes.
        if ((long)(3 * base.width * base.height + this.headerLength) != this.stream.Length)
        {
            this.stream.Seek(this.stream.Length, SeekOrigin.Begin);
            for (var i = 3 * base.width * base.height + this.headerLength - this.stream.Length; i > 0; i--)
            {
                this.stream.WriteByte(0);
            }
        }
        // Stream, source and state are cleared, so the writer is not reusable.
        this.stream.Dispose();
        base.source = null;
        this.stream = null;
        this.state = null;
    }

    public override void ReleaseBuffer()
    {
        this.rowBuffer = null;
    }

    public override void WriteRegion(int x, int y, int width, int height)
    {
        // Offset of the component origin from the image origin divided by subsampling and rounded
        // up, e.g. component origin 5, image origin 9, subsampling 2 gives 5 - 5 = 0.
        var offsetX = base.source.GetComponentOriginX(this.components[0]) - (int)Math.Ceiling(base.source.GetImageOriginX() / (double)base.source.GetSubsamplingX(this.components[0]));
        var offsetY = base.source.GetComponentOriginY(this.components[0]) - (int)Math.Ceiling(base.source.GetImageOriginY() / (double)base.source.GetSubsamplingY(this.components[0]));
        // A pixel array shorter than this region's width is dropped before the source is asked for
        // rows.
        if (this.state.Pixels != null && this.state.Pixels.Length < width)
        {
            this.state.Pixels = null;
        }
        // The row buffer only grows, holding width interleaved three-byte pixels.
        if (this.rowBuffer == null || this.rowBuffer.Length < 3 * width)
        {
            this.rowBuffer = new byte[3 * width];
        }
        for (var row = 0; row < height; row++)
        {
            for (var k = 0; k < 3; k++)
            {
                var maxValue   = (1 << base.source.GetBitDepth(this.components[k])) - 1;
                var levelShift = levelShifts[k];
                this.state.Channels = x;
                this.state.Stride = y + row;
                this.state.Length = width;
                this.state.Offset = 1;

                // Transform is called again for as long as the returned state has IsSigned set.
                do
                {
                    this.state = (ChannelState)base.source.Transform(this.state, this.components[k]);
                } while (this.state.IsSigned);

                // process the pixels
                var shift = this.shifts[k];
                // Shift 0 uses samples as they are; otherwise they are shifted right unsigned
                // before the level shift.
                if (shift == 0)
                {
                    // Fills from the last pixel backwards: position starts at 3 * width - 3 + k,
                    // so for width 2 channel 0 writes bytes 3 and 0, channel 2 bytes 5 and 2.
                    var index    = this.state.Padding + width - 1;
                    var position = 3 * width - 1 + k - 2;
                    while (position >= 0)
                    {
                        var value = this.state.Pixels[index] + levelShift;
                        // Clamps to [0, maxValue]; with 8 bits a sample of -200 plus 128 stores 0.
                        this.rowBuffer[position] = (byte)((value < 0) ? 0 : ((value > maxValue) ? maxValue : value));
                        position -= 3;
                        index -= 1;
                    }
                }
                else
                {
                    var index    = this.state.Padding + width - 1;
                    var position = 3 * width - 1 + k - 2;
                    while (position >= 0)
                    {
                        var value = ByteHelper.ShiftRightUnsigned(this.state.Pixels[index], shift) + levelShift;
                        this.rowBuffer[position] = (byte)((value < 0) ? 0 : ((value > maxValue) ? maxValue : value));
                        position -= 3;
                        index--;
                    }
                }
            }
            // Each row is written at its own offset, so regions may be written in any order.
            this.stream.Seek(this.headerLength + 3 * (base.width * (y + offsetY + row) + x + offsetX), SeekOrigin.Begin);
            this.stream.Write(this.rowBuffer, 0, 3 * width);
        }
    }

    public override void WriteAll()
    {
        var tile = base.source.GetTileIndex();

        var width = base.source.GetTileComponentWidth(tile, 0);
        {
            var height = base.source.GetTileComponentHeight(tile, 0);
            // Strips of 64 rows; height 150 gives strips of 64, 64 and 22. Only component 0 of the
            // tile sets the size.
            for (var row = 0; row < height; row += 64)
            {
                this.WriteRegion(0, row, width, ((height - row) < 64) ? (height - row) : 64);
            }
        }
    }

    private void WriteHeader()
    {
        // Header: a fixed three-byte line, the width in ASCII digits, one separator byte, the
        // height, then five fixed bytes; 640 x 480 gives 3 + 3 + 1 + 3 + 5 = 15 bytes.
        this.stream.Seek(0L, SeekOrigin.Begin);
        this.stream.WriteByte(80);
        this.stream.WriteByte(54);
        this.stream.WriteByte(10);
        this.headerLength = 3;
        var text = Convert.ToString(base.width);
        var array = System.Text.Encoding.ASCII.GetBytes(text);
        for (var i = 0; i < array.Length; i++)
        {
            this.stream.WriteByte(array[i]);
            this.headerLength++;
        }
        this.stream.WriteByte(32);
        this.headerLength++;
        text  = Convert.ToString(base.height);
        array = System.Text.Encoding.ASCII.GetBytes(text);
        for (var j = 0; j < array.Length; j++)
        {
            this.stream.WriteByte(array[j]);
            this.headerLength++;
        }
        this.stream.WriteByte(10);
        this.stream.WriteByte(50);
        this.stream.WriteByte(53);
        this.stream.WriteByte(53);
        this.stream.WriteByte(10);
        this.headerLength += 5;
    }

    public override string ToString() =>
        EmbeddedStrings.GetString(-1351894015) + base.width + EmbeddedStrings.GetString(-1352088955) + base.height + EmbeddedStrings.GetString(-1351893980) + this.components[0] + EmbeddedStrings.GetString(-1352019671) +
        this.components[1] + EmbeddedStrings.GetString(-1352019671) + this.components[2] + EmbeddedStrings.GetString(-1351893714) + this.stream;
}
