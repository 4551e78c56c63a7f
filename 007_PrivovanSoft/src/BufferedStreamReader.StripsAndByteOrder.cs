/*
 * Writes and reads the strips and tiles of the image described by Entries. It also supplies static
 * helpers for byte-order swapping, per-byte table remapping and reinterpreting between byte and
 * integer arrays. The encoding write paths follow one sequence: a mode check, index bounds
 * handling, setting the current strip or tile position, and a one-time Block setup marked by
 * Header bit 32. The data then goes through Block, is optionally remapped byte by byte, and the
 * first Mark bytes of Buffer are flushed through Z. The raw variants skip Block and pass the
 * caller's bytes straight to Z. Failure returns -1, a Block that declines the data returns 0, and
 * success returns the byte count.
 */
#nullable disable

using System;

internal sealed partial class BufferedStreamReader : IDisposable
{
    public delegate void ReadState(BufferedStreamReader reader);

    public delegate void FrameInfo(byte[] buffer, int offset, int[] values, int x, int y, int count);

    internal string EntryName;

    internal HeaderInfo Header;

    internal ImageDirectory Entries;

    internal int EntryCount;

    internal int EntryIndex;

    internal int EntrySize;

    internal int EntryFlags;

    internal ValidationRuleBase Block;

    internal int Position;

    internal byte[] Buffer;

    internal int Capacity;

    /// <summary>
    /// Count of pending bytes at the start of Buffer; the encoding write paths flush
    /// Buffer[0..Mark) and then zero Mark together with Capacity.
    /// </summary>
    internal int Mark;

    internal object Tag;

    private ulong savedPosition;

    /// <summary>
    /// Reset to zero when a strip or tile that already has a positive byte count is written again;
    /// SetCounter keeps only the low 32 bits of its argument.
    /// </summary>
    private ulong counter;

    private ulong savedLength;

    private ulong savedLimit;

    /// <summary>
    /// First column of the current tile, set by WriteRawTile from the tile index.
    /// </summary>
    private int columnOffset;

    /// <summary>
    /// Encodes count bytes of data into strip through Block and flushes the result. An index at or
    /// past Entries.Pages is refused for separate planar layout; otherwise it is accepted once t(1)
    /// succeeds and Lines has been recomputed.
    /// </summary>
    public int WriteStrip(int strip, byte[] data, int offset, int count)
    {
        if (!lmm(EmbeddedStrings.GetString(-1352117376)))
        {
            return -1;
        }
        if (strip >= Entries.Pages)
        {
            if (Entries.SampleFormat == PlanarConfiguration.SEPARATE)
            {
                Z(this, Tag, EntryName, EmbeddedStrings.GetString(-1352117336));
                return -1;
            }
            if (!t(1))
            {
                return -1;
            }
            // Lines is recomputed only after t(1) succeeds, so a failed t leaves the old value in
            // place.
            Entries.Lines = u(Entries.Height, Entries.ThresholdSetting);
        }
        U();
        EntryIndex = strip;
        EntryCount = strip % Entries.Lines * Entries.ThresholdSetting;
        // Block.AllowsTrailing runs only on the first write, and bit 32 then records that it
        // succeeded, so later writes skip it.
        if ((Header & (HeaderInfo)32) != (HeaderInfo)32)
        {
            if (!Block.AllowsTrailing())
            {
                return -1;
            }
            Header |= (HeaderInfo)32;
        }
        Mark = 0;
        Capacity = 0;
        if (Entries.StripByteCounts[strip] > 0)
        {
            counter = 0uL;
        }
        // -4097 is the complement of 4096, so this clears bit 4096 and leaves every other flag as
        // it was.
        Header &= (HeaderInfo)(-4097);
        short plane = (short)(strip / Entries.Lines);
        if (!Block.IsShortInRange(plane))
        {
            return -1;
        }
        Z(data, offset, count);
        // A Block that declines the bytes ends the call with 0, not -1, and nothing is flushed.
        if (!Block.CheckBytesTrailing(data, offset, count, plane))
        {
            return 0;
        }
        if (!Block.AllowsLeading())
        {
            return -1;
        }
        // Buffer is remapped only when Z rejects the fill order and Header bit 256 is clear.
        if (!Z(Entries.FillOrder) && (Header & (HeaderInfo)256) != (HeaderInfo)256)
        {
            ReverseBits(Buffer, Mark);
        }
        // Only the first Mark bytes of Buffer are written out, and an empty buffer skips the
        // write.
        if (Mark > 0 && !Z(strip, Buffer, 0, Mark))
        {
            return -1;
        }
        Mark = 0;
        Capacity = 0;
        return count;
    }

    /// <summary>
    /// Despite the name, this goes to the raw path with offset 0, so no Block encoding takes place.
    /// </summary>
    public int WriteStripAt(int strip, byte[] data, int count)
    {
        return WriteRawStrip(strip, data, 0, count);
    }

    /// <summary>
    /// Writes caller bytes unchanged to strip. Unlike WriteStrip, Lines is recomputed before t(1),
    /// and only when strip is at or past Lines.
    /// </summary>
    public int WriteRawStrip(int strip, byte[] data, int offset, int count)
    {
        if (!lmm(EmbeddedStrings.GetString(-1352117270)))
        {
            return -1;
        }
        if (strip >= Entries.Pages)
        {
            if (Entries.SampleFormat == PlanarConfiguration.SEPARATE)
            {
                Z(this, Tag, EntryName, EmbeddedStrings.GetString(-1352117336));
                return -1;
            }
            if (strip >= Entries.Lines)
            {
                Entries.Lines = u(Entries.Height, Entries.ThresholdSetting);
            }
            if (!t(1))
            {
                return -1;
            }
        }
        EntryIndex = strip;
        EntryCount = strip % Entries.Lines * Entries.ThresholdSetting;
        if (!Z(strip, data, offset, count))
        {
            return -1;
        }
        return count;
    }

    public int WriteTile(int tile, byte[] data, int count)
    {
        return WriteRawTile(tile, data, 0, count);
    }

    /// <summary>
    /// Encodes a tile much as WriteStrip encodes a strip, but a tile index at or past Entries.Pages
    /// is always an error that reports both the tile and Pages.
    /// </summary>
    public int WriteRawTile(int tile, byte[] data, int offset, int count)
    {
        if (!lna(EmbeddedStrings.GetString(-1352117738)))
        {
            return -1;
        }
        if (tile >= Entries.Pages)
        {
            Z(this, Tag, EmbeddedStrings.GetString(-1352117738), EmbeddedStrings.GetString(-1352117759), EntryName, tile, Entries.Pages);
            return -1;
        }
        U();
        // EntrySize holds the current tile index on this path.
        EntrySize = tile;
        Mark = 0;
        Capacity = 0;
        if (Entries.StripByteCounts[tile] > 0)
        {
            counter = 0uL;
        }
        // Row and column origins come from the tile index modulo the u result; for example, if u
        // returns 3 and StripCount is 16, tile 7 gives 7 % 3 * 16 = 16.
        EntryCount = tile % u(Entries.Height, Entries.StripCount) * Entries.StripCount;
        columnOffset = tile % u(Entries.Width, Entries.Depth) * Entries.Depth;
        if ((Header & (HeaderInfo)32) != (HeaderInfo)32)
        {
            if (!Block.AllowsTrailing())
            {
                return -1;
            }
            Header |= (HeaderInfo)32;
        }
        Header &= (HeaderInfo)(-4097);
        short plane = (short)(tile / Entries.Lines);
        if (!Block.IsShortInRange(plane))
        {
            return -1;
        }
        // A count below 1 or above EntryFlags is replaced with EntryFlags; for example, 0 with
        // EntryFlags 4096 becomes 4096.
        if (count < 1 || count > EntryFlags)
        {
            count = EntryFlags;
        }
        Z(data, offset, count);
        // Tiles go through CheckBytesLeading, where strips go through CheckBytesTrailing.
        if (!Block.CheckBytesLeading(data, offset, count, plane))
        {
            return 0;
        }
        if (!Block.AllowsLeading())
        {
            return -1;
        }
        if (!Z(Entries.FillOrder) && (Header & (HeaderInfo)256) != (HeaderInfo)256)
        {
            ReverseBits(Buffer, Mark);
        }
        if (Mark > 0 && !Z(tile, Buffer, 0, Mark))
        {
            return -1;
        }
        Mark = 0;
        Capacity = 0;
        return count;
    }

    public int ReadTile(int tile, byte[] data, int count)
    {
        return ReadRawTile(tile, data, 0, count);
    }

    /// <summary>
    /// Checks the mode and the tile bound, then hands the call to Z, returning count on success and
    /// -1 otherwise.
    /// </summary>
    public int ReadRawTile(int tile, byte[] data, int offset, int count)
    {
        if (!lna(EmbeddedStrings.GetString(-1352117673)))
        {
            return -1;
        }
        if (tile >= Entries.Pages)
        {
            Z(this, Tag, EmbeddedStrings.GetString(-1352117673), EmbeddedStrings.GetString(-1352117759), EntryName, tile, Entries.Pages);
            return -1;
        }
        if (!Z(tile, data, offset, count))
        {
            return -1;
        }
        return count;
    }

    /// <summary>
    /// The cast to uint keeps the low 32 bits, so -1 is stored as 4294967295.
    /// </summary>
    public void SetCounter(long value)
    {
        counter = (uint)value;
    }

    /// <summary>
    /// Byte width of one value of each type; any type not listed gives 0.
    /// </summary>
    public static int GetElementSize(CompressionType type)
    {
        return type switch
        {
            CompressionType.NOTYPE => 1,
            CompressionType.BYTE => 1,
            CompressionType.Ascii => 1,
            CompressionType.SBYTE => 1,
            CompressionType.UNDEFINED => 1,
            CompressionType.SHORT => 2,
            CompressionType.SSHORT => 2,
            CompressionType.LONG => 4,
            CompressionType.SLONG => 4,
            CompressionType.FLOAT => 4,
            CompressionType.Ifd => 4,
            CompressionType.RATIONAL => 8,
            CompressionType.SRATIONAL => 8,
            CompressionType.DOUBLE => 8,
            CompressionType.LONG8 => 8,
            CompressionType.SLONG8 => 8,
            CompressionType.Ifd8 => 8,
            _ => 0,
        };
    }

    /// <summary>
    /// Reverses the two bytes, so 0x1234 becomes 0x3412.
    /// </summary>
    public static void SwapBytes16(ref short value)
    {
        byte[] array = new byte[2] { (byte)value, (byte)(value >> 8) };
        byte b = array[1];
        array[1] = array[0];
        array[0] = b;
        value = (short)(array[0] & 0xFF);
        value = (short)(value + (short)((array[1] & 0xFF) << 8));
    }

    /// <summary>
    /// Reverses all four bytes, so 0x11223344 becomes 0x44332211.
    /// </summary>
    public static void SwapBytes32(ref int value)
    {
        byte[] array = new byte[4] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        byte b = array[3];
        array[3] = array[0];
        array[0] = b;
        b = array[2];
        array[2] = array[1];
        array[1] = b;
        value = array[0] & 0xFF;
        value += (array[1] & 0xFF) << 8;
        value += (array[2] & 0xFF) << 16;
        value += array[3] << 24;
    }

    /// <summary>
    /// Reverses all eight bytes, the first with the eighth, the second with the seventh, and so on.
    /// </summary>
    private static void SwapBytes64(ref ulong value)
    {
        byte[] array = new byte[8]
        {
            (byte)value,
            (byte)(value >> 8),
            (byte)(value >> 16),
            (byte)(value >> 24),
            (byte)(value >> 32),
            (byte)(value >> 40),
            (byte)(value >> 48),
            (byte)(value >> 56)
        };
        byte b = array[7];
        array[7] = array[0];
        array[0] = b;
        b = array[6];
        array[6] = array[1];
        array[1] = b;
        b = array[5];
        array[5] = array[2];
        array[2] = b;
        b = array[4];
        array[4] = array[3];
        array[3] = b;
        value = array[0] & 0xFFuL;
        value += (ulong)(array[1] & 0xFF) << 8;
        value += (ulong)(array[2] & 0xFF) << 16;
        value += (ulong)(array[3] & 0xFF) << 24;
        value += (ulong)(array[4] & 0xFF) << 32;
        value += (ulong)(array[5] & 0xFF) << 40;
        value += (ulong)(array[6] & 0xFF) << 48;
        value += (ulong)(array[7] & 0xFF) << 56;
    }

    /// <summary>
    /// isLong8 takes precedence over isShort; when both are false the low 32 bits are swapped.
    /// </summary>
    private static void SwapBytes(ref ulong value, bool isLong8, bool isShort)
    {
        if (isLong8)
        {
            SwapBytes64(ref value);
            return;
        }
        if (isShort)
        {
            short num = (short)value;
            SwapBytes16(ref num);
            value = (ulong)num;
            return;
        }
        int num2 = (int)value;
        SwapBytes32(ref num2);
        value = (ulong)num2;
    }

    /// <summary>
    /// Splits the double into two ints, reverses the bytes of each and then exchanges them, which
    /// reverses all eight bytes of the double.
    /// </summary>
    public static void SwapDouble(ref double value)
    {
        byte[] array = BitConverter.GetBytes(value);
        int[] array2 = new int[2]
        {
            BitConverter.ToInt32(array, 0),
            BitConverter.ToInt32(array, 4)
        };
        SwapInt32s(array2, 2);
        int num = array2[0];
        array2[0] = array2[1];
        array2[1] = num;
        System.Buffer.BlockCopy(BitConverter.GetBytes(array2[0]), 0, array, 0, 4);
        System.Buffer.BlockCopy(BitConverter.GetBytes(array2[1]), 0, array, 4, 4);
        value = BitConverter.ToDouble(array, 0);
    }

    public static void SwapInt16s(short[] values, int count)
    {
        SwapInt16Range(values, 0, count);
    }

    /// <summary>
    /// Swaps in place count elements starting at offset; a count of 0 changes nothing.
    /// </summary>
    public static void SwapInt16Range(short[] values, int offset, int count)
    {
        byte[] array = new byte[2];
        int num = 0;
        while (num < count)
        {
            array[0] = (byte)values[offset];
            array[1] = (byte)(values[offset] >> 8);
            byte b = array[1];
            array[1] = array[0];
            array[0] = b;
            values[offset] = (short)(array[0] & 0xFF);
            values[offset] += (short)((array[1] & 0xFF) << 8);
            num++;
            offset++;
        }
    }

    public static void ReverseTriples(byte[] data, int count)
    {
        ReverseTriplesRange(data, 0, count);
    }

    /// <summary>
    /// count is the number of 3-byte groups; the first and third byte of each group trade places,
    /// so 1,2,3 becomes 3,2,1.
    /// </summary>
    public static void ReverseTriplesRange(byte[] data, int offset, int count)
    {
        while (count-- > 0)
        {
            byte b = data[offset + 2];
            data[offset + 2] = data[offset];
            data[offset] = b;
            offset += 3;
        }
    }

    public static void SwapInt32s(int[] values, int count)
    {
        SwapInt32Range(values, 0, count);
    }

    public static void SwapInt64s(long[] values, int count)
    {
        SwapInt64Range(values, 0, count);
    }

    /// <summary>
    /// Reverses in place the bytes of count ints starting at offset.
    /// </summary>
    public static void SwapInt32Range(int[] values, int offset, int count)
    {
        byte[] array = new byte[4];
        int num = 0;
        while (num < count)
        {
            array[0] = (byte)values[offset];
            array[1] = (byte)(values[offset] >> 8);
            array[2] = (byte)(values[offset] >> 16);
            array[3] = (byte)(values[offset] >> 24);
            byte b = array[3];
            array[3] = array[0];
            array[0] = b;
            b = array[2];
            array[2] = array[1];
            array[1] = b;
            values[offset] = array[0] & 0xFF;
            values[offset] += (array[1] & 0xFF) << 8;
            values[offset] += (array[2] & 0xFF) << 16;
            values[offset] += array[3] << 24;
            num++;
            offset++;
        }
    }

    public static void SwapInt64Range(long[] values, int offset, int count)
    {
        byte[] array = new byte[8];
        int num = 0;
        while (num < count)
        {
            array[0] = (byte)values[offset];
            array[1] = (byte)(values[offset] >> 8);
            array[2] = (byte)(values[offset] >> 16);
            array[3] = (byte)(values[offset] >> 24);
            array[4] = (byte)(values[offset] >> 32);
            array[5] = (byte)(values[offset] >> 40);
            array[6] = (byte)(values[offset] >> 48);
            array[7] = (byte)(values[offset] >> 56);
            byte b = array[7];
            array[7] = array[0];
            array[0] = b;
            b = array[6];
            array[6] = array[1];
            array[1] = b;
            b = array[5];
            array[5] = array[2];
            array[2] = b;
            b = array[4];
            array[4] = array[3];
            array[3] = b;
            values[offset] = array[0] & 0xFF;
            values[offset] += (array[1] & 0xFF) << 8;
            values[offset] += (array[2] & 0xFF) << 16;
            values[offset] += (long)(array[3] & 0xFF) << 24;
            values[offset] += (long)(array[4] & 0xFF) << 32;
            values[offset] += (long)(array[5] & 0xFF) << 40;
            values[offset] += (long)(array[6] & 0xFF) << 48;
            values[offset] += (long)array[7] << 56;
            num++;
            offset++;
        }
    }

    public static void SwapDoubles(double[] values, int count)
    {
        SwapDoubleRange(values, 0, count);
    }

    /// <summary>
    /// Copies the doubles into twice as many ints, reverses each int's bytes and exchanges each
    /// pair, then copies the result back. This reverses all eight bytes of every double.
    /// </summary>
    public static void SwapDoubleRange(double[] values, int offset, int count)
    {
        int[] array = new int[count * 8 / 4];
        System.Buffer.BlockCopy(values, offset * 8, array, 0, array.Length * 4);
        SwapInt32s(array, array.Length);
        int i = 0;
        while (count-- > 0)
        {
            int num = array[i];
            array[i] = array[i + 1];
            array[i + 1] = num;
            i += 2;
        }
        System.Buffer.BlockCopy(array, 0, values, offset * 8, array.Length * 4);
    }

    public static void ReverseBits(byte[] data, int count)
    {
        ReverseBitsRange(data, 0, count);
    }

    /// <summary>
    /// Replaces each byte with its uA entry, eight per pass while more than eight remain, then one
    /// at a time.
    /// </summary>
    public static void ReverseBitsRange(byte[] data, int offset, int count)
    {
        while (count > 8)
        {
            data[offset] = uA[data[offset]];
            data[offset + 1] = uA[data[offset + 1]];
            data[offset + 2] = uA[data[offset + 2]];
            data[offset + 3] = uA[data[offset + 3]];
            data[offset + 4] = uA[data[offset + 4]];
            data[offset + 5] = uA[data[offset + 5]];
            data[offset + 6] = uA[data[offset + 6]];
            data[offset + 7] = uA[data[offset + 7]];
            offset += 8;
            count -= 8;
        }
        while (count-- > 0)
        {
            data[offset] = uA[data[offset]];
            offset++;
        }
    }

    /// <summary>
    /// Returns the shared table arrays themselves, so writing into the result changes them for
    /// every caller.
    /// </summary>
    public static byte[] GetBitTable(bool reversed)
    {
        if (reversed)
        {
            return uA;
        }
        return CA;
    }

    /// <summary>
    /// count is in bytes and any 1 to 3 left-over bytes are dropped; for example, count 10 gives 2
    /// ints from 8 bytes, in the machine's byte order.
    /// </summary>
    public static int[] ToInt32Array(byte[] data, int offset, int count)
    {
        int num = count / 4;
        int[] array = new int[num];
        System.Buffer.BlockCopy(data, offset, array, 0, num * 4);
        return array;
    }

    public static long[] ToInt64Array(byte[] data, int offset, int count)
    {
        int num = count / 8;
        long[] array = new long[num];
        System.Buffer.BlockCopy(data, offset, array, 0, num * 8);
        return array;
    }

    /// <summary>
    /// offset and count are in longs, while targetOffset is in bytes.
    /// </summary>
    public static void CopyToBytes64(long[] values, int offset, int count, byte[] target, int targetOffset)
    {
        System.Buffer.BlockCopy(values, offset * 8, target, targetOffset, count * 8);
    }

    public static void CopyToBytes32(int[] values, int offset, int count, byte[] target, int targetOffset)
    {
        System.Buffer.BlockCopy(values, offset * 4, target, targetOffset, count * 4);
    }

    public static short[] ToInt16Array(byte[] data, int offset, int count)
    {
        int num = count / 2;
        short[] array = new short[num];
        System.Buffer.BlockCopy(data, offset, array, 0, num * 2);
        return array;
    }

    public static void CopyToBytes16(short[] values, int offset, int count, byte[] target, int targetOffset)
    {
        System.Buffer.BlockCopy(values, offset * 2, target, targetOffset, count * 2);
    }

    /// <summary>
    /// Reads each int as unsigned, so -1 becomes 4294967295.
    /// </summary>
    private static long[] ToUnsignedInt64Array(int[] values)
    {
        long[] array = new long[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            array[i] = (uint)values[i];
        }
        return array;
    }

    /// <summary>
    /// Keeps the low 32 bits of each value.
    /// </summary>
    private static uint[] ToUInt32Array(ulong[] values)
    {
        uint[] array = new uint[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            array[i] = (uint)values[i];
        }
        return array;
    }

    /// <summary>
    /// Keeps the low 32 bits of each value; for example, 0x100000001 becomes 1.
    /// </summary>
    private static int[] TruncateToInt32Array(long[] values)
    {
        int[] array = new int[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            array[i] = (int)values[i];
        }
        return array;
    }
}
