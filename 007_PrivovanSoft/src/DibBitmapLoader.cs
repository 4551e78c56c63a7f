/*
 * Turns a device-independent bitmap's pixel data into a SkiaSharp bitmap. Only a FileHeader2
 * header with identifier 0 is processed. The constructor expands three-byte rows or
 * one-bit-per-pixel palette rows to four bytes per pixel with opaque alpha, checks that the buffer
 * covers width × height × 4 bytes, reverses the row order, and installs the pinned array into an
 * SKBitmap. The result is read through GetBitmap, which stays null for other headers.
 */
using System;
using System.Runtime.InteropServices;
using SkiaSharp;

/// <summary>
/// Represents a bitmap provider.
/// </summary>
internal sealed class DibBitmapLoader
{
    private BitmapImage imageData;
    private SKBitmap bitmap;

    public DibBitmapLoader(BitmapImage image)
    {
        this.SetImageData(image);
        if (this.ImageData().GetHeader() is FileHeader2 header && (int)header.GetIdentifier() == 0)
        {
            // GetDepth is the width and GetRank the height, so the target holds width × height × 4
            // bytes.
            int pixelBytes = DibBitmapLoader.GetPixelBufferLength(header.GetDepth(), header.GetRank());
            switch (header.GetFormat())
            {
                case BitmapBitCount.BI_BITCOUNT_5:
                    // Source rows use three bytes per pixel, padded to a multiple of four; for
                    // example, width 5 gives 15 bytes rounded up to 16.
                    long sourceRowLength = ((long)header.GetDepth() * 3 + 3) & ~3L;
                    // The last row need not carry its padding, so the required length is (height -
                    // 1) padded rows plus width * 3 bytes. Height 0 requires nothing.
                    DibBitmapLoader.EnsureLength(this.ImageData().GetPixelData(), header.GetRank() == 0 ? 0 : (header.GetRank() - 1) * sourceRowLength + (long)header.GetDepth() * 3);
                    byte[] expanded = new byte[pixelBytes];
                    int target = 0;
                    int source = 0;
                    for (int y = 0; y < header.GetRank(); y++)
                    {
                        for (int x = 0; x < header.GetDepth(); x++)
                        {
                            expanded[target] = this.ImageData().GetPixelData()[source];
                            expanded[target + 1] = this.ImageData().GetPixelData()[source + 1];
                            expanded[target + 2] = this.ImageData().GetPixelData()[source + 2];
                            // Each pixel keeps its three color bytes in order and gains an opaque
                            // alpha byte.
                            expanded[target + 3] = byte.MaxValue;
                            target += 4;
                            source += 3;
                        }
                        // Skips the row padding; for example, width 5 leaves 15 % 4 = 3, so one
                        // byte is skipped.
                        if (header.GetDepth() * 3 % 4 != 0)
                        {
                            source += 4 - header.GetDepth() * 3 % 4;
                        }
                    }
                    this.ImageData().SetPixelData(expanded);
                    break;
                case BitmapBitCount.BI_BITCOUNT_1:
                    // Width times GetFormatCode() times the format value gives bits per row, which
                    // are rounded up to a multiple of 32 and converted to bytes. For example, 10
                    // bits become (10 + 31) & ~31 = 32 bits, or 4 bytes.
                    long strideLength = ((long)header.GetDepth() * header.GetFormatCode() * (int)header.GetFormat() + 31 & ~31L) / 8;
                    // Using long arithmetic lets negative or oversized strides be caught here
                    // before the cast to int.
                    if (strideLength < 0 || strideLength > int.MaxValue)
                    {
                        throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971807));
                    }
                    DibBitmapLoader.EnsureLength(this.ImageData().GetPixelData(), header.GetRank() * strideLength);
                    byte[] converted = new byte[pixelBytes];
                    int stride = (int)strideLength;
                    for (int row = 0; row < header.GetRank(); row++)
                    {
                        int column = 0;
                        for (int offset = 0; offset < stride; offset++)
                        {
                            // Bits are read from the highest down, eight pixels per byte. column
                            // stops at the width, so padding bits in the last bytes are ignored.
                            for (int bit = 7; column < header.GetDepth() && bit > -1; column++, bit--)
                            {
                                // Each source byte covers 32 output bytes, so a pixel lands at
                                // offset * 32 + (7 - bit) * 4 within its row. A set bit takes
                                // palette bytes 4 to 6 and a clear bit bytes 0 to 2, so the
                                // palette needs at least two four-byte entries.
                                if ((this.ImageData().GetPixelData()[row * stride + offset] & (1 << bit)) != 0)
                                {
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4] = this.ImageData().GetPalette()[4];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 1] = this.ImageData().GetPalette()[5];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 2] = this.ImageData().GetPalette()[6];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 3] = byte.MaxValue;
                                }
                                else
                                {
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4] = this.ImageData().GetPalette()[0];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 1] = this.ImageData().GetPalette()[1];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 2] = this.ImageData().GetPalette()[2];
                                    converted[row * header.GetDepth() * 4 + offset * 32 + (7 - bit) * 4 + 3] = byte.MaxValue;
                                }
                            }
                        }
                    }
                    this.ImageData().SetPixelData(converted);
                    break;
                default:
                    break;
            }
            // This also covers the default case, where the data is used unchanged and must already
            // hold four bytes per pixel.
            DibBitmapLoader.EnsureLength(this.ImageData().GetPixelData(), pixelBytes);
            // For both converted formats every alpha is 255, so premultiplication changes no
            // color.
            SKImageInfo imageInfo = new SKImageInfo(header.GetDepth(), header.GetRank(), SKColorType.Bgra8888, SKAlphaType.Premul);
            // Rows are reversed so the last stored row becomes the top of the image.
            this.ImageData().SetPixelData(DibBitmapLoader.FlipRows(this.ImageData().GetPixelData(), imageInfo.Width, imageInfo.Height, imageInfo.BytesPerPixel));
            // The array is pinned because InstallPixels keeps the raw address; on success the
            // bitmap frees the handle when it releases the pixels.
            GCHandle handle = GCHandle.Alloc(this.ImageData().GetPixelData(), GCHandleType.Pinned);
            try
            {
                IntPtr address = handle.AddrOfPinnedObject();
                int rowBytes = imageInfo.RowBytes;
                SKBitmap pinnedBitmap = new SKBitmap();
                if (!pinnedBitmap.InstallPixels(imageInfo, address, rowBytes, (pixels, context) => handle.Free()))
                {
                    throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971807));
                }
                this.SetBitmap(pinnedBitmap);
            }
            catch
            {
                // Unpins here only if the bitmap has not released the pixels already.
                if (handle.IsAllocated)
                {
                    handle.Free();
                }
                throw;
            }
        }
    }

    private static int GetPixelBufferLength(int width, int height)
    {
        // The size is computed in long so it is compared against Array.MaxLength instead of
        // wrapping; for example, 40000 × 40000 × 4 = 6.4 billion is rejected.
        long length = (long)width * height * 4;
        if (width < 0 || height < 0 || length > Array.MaxLength)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971807));
        }
        return (int)length;
    }

    private static void EnsureLength(byte[] data, long required)
    {
        // A null array counts as length 0, so it passes only when nothing is required.
        if (required > (data?.Length ?? 0))
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971807));
        }
    }

    public static byte[] FlipRows(byte[] data, int width, int height, int bytesPerPixel)
    {
        int rowLength = width * bytesPerPixel;
        // The result has the input's length, and any bytes past height × width × bytesPerPixel
        // stay zero.
        byte[] result = new byte[data.Length];
        for (int i = 0; i < height; i++)
        {
            int source = i * rowLength;
            // Row i goes to row height - 1 - i; with height 3, rows 0, 1 and 2 land at 2, 1 and 0.
            int dst = (height - 1 - i) * rowLength;
            Buffer.BlockCopy(data, source, result, dst, rowLength);
        }
        return result;
    }
    public BitmapImage ImageData() {
        return imageData;
    }
    public void SetImageData(BitmapImage value) {
        imageData = value;
    }
    
    public SKBitmap GetBitmap() {
        return this.bitmap;
    }
    
    public void SetBitmap(SKBitmap value) {
        bitmap = value;
    }

}
