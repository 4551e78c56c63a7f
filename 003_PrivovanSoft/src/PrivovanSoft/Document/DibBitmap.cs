/*
 * Reads a device-independent bitmap from a metafile stream and turns it into a SkiaSharp bitmap
 * with 4 bytes per pixel. The constructor stores offsets relative to streamStart. ReadPixelData
 * skips to the header, chooses a core or info header by size and reads any extra header bytes as a
 * color table. It then skips to the pixel bits and, for uncompressed or bitfield images, expands
 * them to opaque BGRA. Finally it reverses the rows and installs the pinned buffer into an
 * SKBitmap, which releases the pin through a callback.
 */
using System;
using System.Runtime.InteropServices;
using SkiaSharp;
using System.IO;

namespace PrivovanSoft.Document
{
    internal sealed class DibBitmap : BinaryRecordBase
    {
        /// <summary>
        /// Absolute stream position that pixelDataOffset and imageOffset are added to.
        /// </summary>
        private long streamStart;
        /// <summary>
        /// Offset from streamStart at which the bitmap header begins.
        /// </summary>
        private uint pixelDataOffset;
        /// <summary>
        /// Header plus color table size in bytes: 0 means nothing is read, 12 selects the core
        /// header, and any other value selects the info header, with bytes past 40 taken as the
        /// color table.
        /// </summary>
        private uint headerSize;
        /// <summary>
        /// Offset from streamStart at which the pixel bits begin.
        /// </summary>
        private uint imageOffset;
        private uint imageSize;
        private BinaryRecordBase header;
        /// <summary>
        /// Holds the pixel bits as read. The conversion replaces them with a 4-byte-per-pixel
        /// buffer, and that buffer is then replaced by the row-reversed copy that the SKBitmap
        /// points into.
        /// </summary>
        private byte[] rawData;
        /// <summary>
        /// Stays null unless an info header is larger than 40 bytes; entries are 4 bytes each, and
        /// the first three bytes of an entry are copied per pixel.
        /// </summary>
        private byte[] colorTable;
        /// <summary>
        /// Wraps the pinned rawData array without copying it; the release callback passed to
        /// InstallPixels frees the pin.
        /// </summary>
        private SKBitmap bitmap;

        public DibBitmap(uint pixelDataOffset, uint headerSize, uint imageOffset, uint imageSize, long streamStart)
        {
            SetPixelDataOffset(pixelDataOffset);
            SetHeaderSize(headerSize);
            SetImageOffset(imageOffset);
            SetImageSize(imageSize);
            SetStreamStart(streamStart);
        }
        public long GetStreamStart()
        {
            return this.streamStart;
        }
        public void SetStreamStart(long value)
        {
            this.streamStart = value;
        }
        public uint GetPixelDataOffset()
        {
            return this.pixelDataOffset;
        }
        public void SetPixelDataOffset(uint value)
        {
            this.pixelDataOffset = value;
        }
        public uint GetHeaderSize()
        {
            return this.headerSize;
        }
        public void SetHeaderSize(uint value)
        {
            this.headerSize = value;
        }
        public uint GetImageOffset()
        {
            return this.imageOffset;
        }
        public void SetImageOffset(uint value)
        {
            this.imageOffset = value;
        }
        public uint GetImageSize()
        {
            return this.imageSize;
        }
        public void SetImageSize(uint value)
        {
            this.imageSize = value;
        }
        public BinaryRecordBase GetHeader()
        {
            return this.header;
        }
        public void SetHeader(BinaryRecordBase value)
        {
            this.header = value;
        }
        public byte[] GetRawData()
        {
            return this.rawData;
        }
        public void SetRawData(byte[] value)
        {
            this.rawData = value;
        }
        public byte[] GetColorTable()
        {
            return this.colorTable;
        }
        public void SetColorTable(byte[] value)
        {
            this.colorTable = value;
        }
        public SKBitmap GetBitmap()
        {
            return this.bitmap;
        }
        public void SetBitmap(SKBitmap value)
        {
            this.bitmap = value;
        }

        public override void ReadPixelData(BinaryReader reader)
        {
            // With a zero header size nothing is read and bitmap stays null.
            if (GetHeaderSize() != 0U)
            {
                // Distance from the current position to streamStart + pixelDataOffset; e.g. start
                // 1000, offset 76 and position 1032 give 44 bytes skipped.
                long skip = GetPixelDataOffset() + GetStreamStart() - reader.BaseStream.Position;
                reader.ReadBytes(LimitToStream(reader, (int)skip));
                BinaryRecordBase bitmapHeader;
                // Only a 12-byte size selects the core header; every other nonzero size is parsed
                // as an info header.
                if (GetHeaderSize() != 12U)
                {
                    bitmapHeader = new BitmapInfoHeader();
                }
                else
                {
                    bitmapHeader = new BitmapCoreHeader();
                }
                SetHeader(bitmapHeader);
                GetHeader().ReadPixelData(reader);
                // Info header bytes beyond its 40 fixed bytes become the color table; e.g.
                // headerSize 1064 yields 1024 bytes, or 256 entries of 4 bytes.
                if (GetHeader() is BitmapInfoHeader && GetHeaderSize() > 40U)
                {
                    SetColorTable(reader.ReadBytes(LimitToStream(reader, (int)GetHeaderSize() - 40)));
                }
                // The skip is measured from wherever the header and color table reads left the
                // reader, so it lands on streamStart + imageOffset.
                skip = GetImageOffset() + GetStreamStart() - reader.BaseStream.Position;
                reader.ReadBytes(LimitToStream(reader, (int)skip));
                // LimitToStream caps the read at the bytes left, so rawData can be shorter than
                // imageSize; the EnsureLength calls below throw before any loop indexes past it.
                SetRawData(reader.ReadBytes(LimitToStream(reader, (int)GetImageSize())));
                BitmapInfoHeader infoHeader = GetHeader() as BitmapInfoHeader;
                if (infoHeader != null)
                {
                    BitmapCompression compression = infoHeader.GetCompression();
                    // Only uncompressed and bitfield images are converted; for any other
                    // compression rawData keeps the bits as read and no SKBitmap is made.
                    if (compression == BitmapCompression.BI_RGB || compression == BitmapCompression.BI_BITFIELDS)
                    {
                        // Every conversion writes alpha 255, so the premultiplied alpha type
                        // leaves the colors unchanged.
                        SKColorType kColorType = SKColorType.Bgra8888;
                        SKAlphaType kAlphaType = SKAlphaType.Premul;
                        BitCount bitCount = infoHeader.GetBitCount();
                        long width = (long)((ulong)infoHeader.GetWidth());
                        long height = (long)((ulong)infoHeader.GetHeight());
                        // The pixel count is capped at int.MaxValue / 4 = 536,870,911 so the width
                        // × height × 4 output size fits in an int; e.g. 30000 × 20000 =
                        // 600,000,000 throws.
                        if (width < 0L || height < 0L || width > int.MaxValue || height > int.MaxValue || width * height > int.MaxValue / 4)
                        {
                            throw new InvalidDataException();
                        }
                        switch (bitCount)
                        {
                            // This case reads 3 bytes per pixel and copies them in stored order.
                            case BitCount.BI_BITCOUNT_5:
                                {
                                    // Each row is 3 bytes per pixel plus width % 4 padding bytes,
                                    // which makes a multiple of 4; e.g. width 5 gives 15 + 1 = 16.
                                    // The last row needs no padding, so the required length is
                                    // (height − 1) rows plus 3 × width.
                                    long rowStep = width * 3L + width % 4L;
                                    EnsureLength(GetRawData(), (height - 1L) * rowStep + width * 3L);
                                    byte[] converted = new byte[(int)(infoHeader.GetWidth() * infoHeader.GetHeight()) * 4];
                                    int target = 0;
                                    int source = 0;
                                    for (int row = 0; row < (int)infoHeader.GetHeight(); row++)
                                    {
                                        for (int column = 0; column < (int)infoHeader.GetWidth(); column++)
                                        {
                                            converted[target] = GetRawData()[source];
                                            converted[target + 1] = GetRawData()[source + 1];
                                            converted[target + 2] = GetRawData()[source + 2];
                                            converted[target + 3] = 255;
                                            target += 4;
                                            source += 3;
                                        }
                                        // Skips the same width % 4 padding bytes counted in
                                        // rowStep.
                                        if ((int)infoHeader.GetWidth() % 4 != 0)
                                        {
                                            source += (int)infoHeader.GetWidth() % 4;
                                        }
                                    }
                                    SetRawData(converted);
                                    break;
                                }
                            // This case reads one index byte per pixel and looks each one up in
                            // the color table.
                            case BitCount.BI_BITCOUNT_3:
                                {
                                    // The row is padded up to a multiple of 4; e.g. width 5 gives
                                    // 5 + 3 = 8, and width 8 gives 8 + 0.
                                    long rowStep = width + (4L - width % 4L) % 4L;
                                    EnsureLength(GetRawData(), (height - 1L) * rowStep + width);
                                    byte[] converted = new byte[(int)(infoHeader.GetWidth() * infoHeader.GetHeight()) * 4];
                                    int source = 0;
                                    for (int row = 0; row < (long)((ulong)infoHeader.GetHeight()); row++)
                                    {
                                        for (int column = 0; column < (long)((ulong)infoHeader.GetWidth()); column++)
                                        {
                                            // Output offset is row × width × 4 + column × 4, and
                                            // the index byte times 4 selects the color table entry
                                            // whose first three bytes are copied.
                                            converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 4] = GetColorTable()[GetRawData()[source] * 4];
                                            converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 4 + 1] = GetColorTable()[GetRawData()[source] * 4 + 1];
                                            converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 4 + 2] = GetColorTable()[GetRawData()[source] * 4 + 2];
                                            converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 4 + 3] = 255;
                                            source++;
                                        }
                                        source += (4 - (int)infoHeader.GetWidth() % 4) % 4;
                                    }
                                    SetRawData(converted);
                                    break;
                                }
                            // This case reads one 16-bit little-endian pixel per 2 bytes.
                            case BitCount.BI_BITCOUNT_4:
                                {
                                    // Odd widths get 2 padding bytes to reach a multiple of 4;
                                    // e.g. width 3 gives 6 + 2 = 8.
                                    long rowStep = width * 2L + (width % 2L != 0L ? 2L : 0L);
                                    EnsureLength(GetRawData(), (height - 1L) * rowStep + width * 2L);
                                    byte[] converted = new byte[(int)(infoHeader.GetWidth() * infoHeader.GetHeight()) * 4];
                                    int target = 0;
                                    int source = 0;
                                    for (int row = 0; row < (int)infoHeader.GetHeight(); row++)
                                    {
                                        for (int column = 0; column < (int)infoHeader.GetWidth(); column++)
                                        {
                                            // Bits 10–14, 5–9 and 0–4 go to output offsets 2, 1
                                            // and 0. Each is multiplied by 8 to stretch 0–31 to
                                            // 0–248; e.g. 0x7FFF gives 248 for all three.
                                            converted[target + 2] = (byte)((GetRawData()[source + 1] & 124) >> 2);
                                            converted[target + 2] *= 8;
                                            converted[target + 1] = (byte)(((GetRawData()[source + 1] & 3) << 3) + ((GetRawData()[source] & 224) >> 5));
                                            converted[target + 1] *= 8;
                                            converted[target] = (byte)(GetRawData()[source] & 31);
                                            converted[target] *= 8;
                                            converted[target + 3] = 255;
                                            target += 4;
                                            source += 2;
                                        }
                                        // Skips the 2 padding bytes counted in rowStep for odd
                                        // widths.
                                        if ((int)infoHeader.GetWidth() % 2 != 0)
                                        {
                                            source += 2;
                                        }
                                    }
                                    SetRawData(converted);
                                    break;
                                }
                            // This case unpacks 8 pixels from each byte, most significant bit
                            // first.
                            case BitCount.BI_BITCOUNT_1:
                                {
                                    // Bits per row are rounded up to a multiple of 32 and then
                                    // divided by 8; e.g. a 10-bit product gives (10 + 31) & −32 =
                                    // 32 bits, or 4 bytes.
                                    long stride = ((long)(ulong)(infoHeader.GetWidth() * infoHeader.GetPlanes()) * (int)infoHeader.GetBitCount() + 31L & -32L) / 8L;
                                    EnsureLength(GetRawData(), height * stride);
                                    byte[] converted = new byte[(int)(infoHeader.GetWidth() * infoHeader.GetHeight()) * 4];
                                    for (int row = 0; row < (long)((ulong)infoHeader.GetHeight()); row++)
                                    {
                                        int pixel = 0;
                                        for (int column = 0; column < stride; column++)
                                        {
                                            // The pixel counter stops at width, so padding bits at
                                            // the end of a row are never written.
                                            for (int bit = 7; pixel < (long)((ulong)infoHeader.GetWidth()) && bit > -1; bit--)
                                            {
                                                // A set bit takes color table entry 1 (bytes 4–6)
                                                // and a clear bit takes entry 0 (bytes 0–2).
                                                if ((GetRawData()[row * stride + (long)column] & 1 << bit) != 0)
                                                {
                                                    // Each source byte covers 8 pixels of 4 bytes, hence
                                                    // column × 32, and the bit's position within the
                                                    // byte adds (7 − bit) × 4.
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4] = GetColorTable()[4];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 1] = GetColorTable()[5];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 2] = GetColorTable()[6];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 3] = 255;
                                                }
                                                else
                                                {
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4] = GetColorTable()[0];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 1] = GetColorTable()[1];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 2] = GetColorTable()[2];
                                                    converted[row * (long)((ulong)infoHeader.GetWidth()) * 4 + column * 32 + (7 - bit) * 4 + 3] = 255;
                                                }
                                                pixel++;
                                            }
                                        }
                                    }
                                    SetRawData(converted);
                                    break;
                                }
                            // This case, and any bit count not listed, leaves rawData as read, so
                            // it is used directly as 4-byte pixels.
                            case BitCount.BI_BITCOUNT_6:
                                    break;
                        }
                        SKImageInfo imageInfo = new SKImageInfo((int)infoHeader.GetWidth(), (int)infoHeader.GetHeight(), kColorType, kAlphaType);
                        // DIB rows are stored bottom-up, so they are reversed into the top-down
                        // order that SKBitmap reads.
                        SetRawData(FlipRows(GetRawData(), imageInfo.Width, imageInfo.Height, imageInfo.BytesPerPixel));
                        // Pinning keeps the array from moving while SkiaSharp reads it through a
                        // raw pointer; the release delegate frees the pin once the bitmap no
                        // longer needs the pixels.
                        GCHandle gCHandle = GCHandle.Alloc(GetRawData(), GCHandleType.Pinned);
                        try
                        {
                            IntPtr pixels = gCHandle.AddrOfPinnedObject();
                            int rowBytes = imageInfo.RowBytes;
                            
                            SKBitmap sKBitmap = new SKBitmap();
                            if (!sKBitmap.InstallPixels(imageInfo, pixels, rowBytes, (address, context) => gCHandle.Free()))
                            {
                                throw new InvalidOperationException(StringTable.Get(-1806930182));
                            }
                            SetBitmap(sKBitmap);
                        }
                        catch
                        {
                            // Frees the pin if it is still held, so a failed install does not
                            // leave the array pinned, and then rethrows.
                            if (gCHandle.IsAllocated)
                            {
                                gCHandle.Free();
                            }
                            throw;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Caps a read count at the bytes left in a seekable stream, never going below 0, and
        /// returns the count unchanged for streams that cannot seek; e.g. length 100, position 90
        /// and count 50 return 10.
        /// </summary>
        private static int LimitToStream(BinaryReader reader, int count)
        {
            Stream stream = reader.BaseStream;
            if (stream.CanSeek)
            {
                long remaining = Math.Max(0L, stream.Length - stream.Position);
                if (count > remaining)
                {
                    return (int)remaining;
                }
            }
            return count;
        }
        /// <summary>
        /// Throws InvalidDataException when data is null or shorter than required, so the
        /// conversion loops never index past rawData.
        /// </summary>
        private static void EnsureLength(byte[] data, long required)
        {
            if (data == null || data.Length < required)
            {
                throw new InvalidDataException();
            }
        }
        /// <summary>
        /// Copies rows into a new array in reverse order, with row i going to row height − 1 − i;
        /// e.g. with height 3, rows 0, 1, 2 land at 2, 1, 0. Any bytes beyond height × rowLength
        /// stay zero in the result.
        /// </summary>
        public static byte[] FlipRows(byte[] source, int width, int height, int bytesPerPixel)
        {
            int rowLength = width * bytesPerPixel;
            byte[] array = new byte[source.Length];
            for (int i = 0; i < height; i++)
            {
                int srcOffset = i * rowLength;
                int dstOffset = (height - 1 - i) * rowLength;
                Buffer.BlockCopy(source, srcOffset, array, dstOffset, rowLength);
            }
            return array;
        }
    }
}
