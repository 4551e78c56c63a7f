/*
 * Reads a single-component raw image file. A one-line text header gives byte order, an optional
 * sign, bit depth, width and height, and sample bytes follow right after the header's newline. The
 * constructor parses the header and picks 1, 2 or 4 bytes per sample. Transform then seeks to each
 * requested row, reads its raw bytes and unpacks them into an int array, sign-extending signed
 * samples and centering unsigned ones on zero. The open FileStream and the byte buffer are kept
 * across Transform calls until Reset releases them.
 */
using System;
using System.IO;

internal sealed class PackedBitmapReader : CompressionStreamBase, IStreamSeek
{
    /// <summary>
    /// Byte offset of the first sample: the header line length plus one newline byte.
    /// </summary>
    private int headerLength;

    private FileStream stream;

    private int bitDepth;

    private bool isSigned;

    /// <summary>
    /// 1, 2 or 4, chosen from bitDepth in the constructor. It is also the distance in bytes between
    /// samples in the file.
    /// </summary>
    private int bytesPerSample;

    /// <summary>
    /// 0 assembles multi-byte samples with the first byte most significant; 1 assembles them with
    /// the first byte least significant.
    /// </summary>
    private int byteOrder;

    /// <summary>
    /// Scratch space for one row of raw bytes, grown when needed and reused across Transform calls.
    /// </summary>
    private byte[] buffer;

    private ChannelState channelState;

    public PackedBitmapReader(FileInfo file)
    {
        // The path must exist, otherwise ArgumentException naming the file is thrown.
        if (!File.Exists(file.FullName) && !Directory.Exists(file.FullName))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351896670) + file.Name + EmbeddedStrings.GetString(-1351896622));
        }
        stream = ByteHelper.FileHelper.OpenFile(file, EmbeddedStrings.GetString(-1351896803));
        string text;
        try
        {
            // Only the first line is taken from the StreamReader. Later reads seek the FileStream
            // by absolute offsets, so anything buffered past the line does not affect them.
            text = new StreamReader(stream).ReadLine();
        }
        catch (IOException)
        {
            throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
        }
        if (text == null)
        {
            throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896603));
        }
        // Counts one byte per header character plus one line-end byte. A 20-character header puts
        // the first sample at byte 21.
        headerLength = text.Length + 1;
        ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(text);
        try
        {
            // Exactly 6 tokens means a sign token follows the byte-order token. With any other
            // count no sign token is read and isSigned stays false.
            int tokenCount = tokenizer.CountTokens();
            // The first token must equal the expected identifier. The second token selects byte
            // order, and any other value rejects the file.
            if (!tokenizer.NextToken().Equals(EmbeddedStrings.GetString(-1351897075)))
            {
                throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
            }
            string token = tokenizer.NextToken();
            if (token.Equals(EmbeddedStrings.GetString(-1351897086)))
            {
                byteOrder = 1;
            }
            else
            {
                if (!token.Equals(EmbeddedStrings.GetString(-1351897029)))
                {
                    throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
                }
                byteOrder = 0;
            }
            if (tokenCount == 6)
            {
                token = tokenizer.NextToken();
                if (token.Equals(EmbeddedStrings.GetString(-1352011427)))
                {
                    isSigned = false;
                }
                else
                {
                    if (!token.Equals(EmbeddedStrings.GetString(-1352013697)))
                    {
                        throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
                    }
                    isSigned = true;
                }
            }
            try
            {
                // Bit depth must be 1 to 31. The next two tokens set Left, used below as the row
                // length in sample offsets, and Top.
                bitDepth = int.Parse(tokenizer.NextToken());
                if (bitDepth <= 0 || bitDepth > 31)
                {
                    throw new IOException(file.Name + EmbeddedStrings.GetString(-1351897040));
                }
                base.Left = int.Parse(tokenizer.NextToken());
                base.Top = int.Parse(tokenizer.NextToken());
            }
            catch (FormatException)
            {
                throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
            }
        }
        catch (ArgumentOutOfRangeException)
        {
            // An ArgumentOutOfRangeException raised while tokenizing or parsing is rethrown as
            // IOException naming the file.
            throw new IOException(file.Name + EmbeddedStrings.GetString(-1351896580));
        }
        // One component only; every per-component method here accepts only component 0.
        base.Depth = 1;
        // Bit depth 8 gives 1 byte per sample, 12 gives 2, and 20 gives 4.
        if (bitDepth <= 8)
        {
            bytesPerSample = 1;
        }
        else if (bitDepth <= 16)
        {
            bytesPerSample = 2;
        }
        else
        {
            bytesPerSample = 4;
        }
    }

    public PackedBitmapReader(string path)
        : this(new FileInfo(path))
    {
    }

    public override void Reset()
    {
        // Releases the file and the buffer. Transform needs the stream, so no samples can be read
        // after this call.
        stream.Dispose();
        stream = null;
        buffer = null;
    }

    public override int ClampIndex(int component)
    {
        if (component != 0)
        {
            throw new ArgumentException();
        }
        // Bit depth of the only component.
        return bitDepth;
    }

    public override int ComputeIndex(int component)
    {
        if (component != 0)
        {
            throw new ArgumentException();
        }
        return 0;
    }

    /// <summary>
    /// Fills data with the rectangle whose first column is data.Channels and first row is
    /// data.Stride, spanning data.Length columns and data.Offset rows. Samples are stored as one
    /// int each, row by row.
    /// </summary>
    public override SampleFormat Transform(SampleFormat data, int component)
    {
        // Parses as 1 << (bitDepth - 1), half the unsigned range, which is subtracted from
        // unsigned samples. At bit depth 8 it is 128, so raw 0 becomes -128 and 255 becomes 127.
        int offset = 1 << bitDepth - 1;
        if (component != 0)
        {
            throw new ArgumentException();
        }
        // A block of another data type is replaced by channelState carrying the same geometry, so
        // the returned object can differ from the one passed in.
        if (data.GetDataType() != 3)
        {
            if (channelState == null)
            {
                channelState = new ChannelState(data.Channels, data.Stride, data.Length, data.Offset);
            }
            else
            {
                channelState.Channels = data.Channels;
                channelState.Stride = data.Stride;
                channelState.Length = data.Length;
                channelState.Offset = data.Offset;
            }
            data = channelState;
        }
        int[] samples = (int[])data.GetData();
        // The int array is reused when it is large enough. Otherwise a Length × Offset array is
        // allocated and attached through WriteValue.
        if (samples == null || samples.Length < data.Length * data.Offset * bytesPerSample)
        {
            samples = new int[data.Length * data.Offset];
            data.WriteValue(samples);
        }
        // Shifting left by shift and back keeps only the low bitDepth bits: the arithmetic shift
        // back sign-extends, and ShiftRightUnsigned zero-extends. At bit depth 12, shift is 20, so
        // raw 0xFFF reads as -1 when signed and as 4095 - 2048 = 2047 when unsigned.
        int shift = 32 - bitDepth;
        // Grows to one row of raw bytes and is kept for later calls.
        if (buffer == null || buffer.Length < bytesPerSample * data.Length)
        {
            buffer = new byte[bytesPerSample * data.Length];
        }
        try
        {
            switch (bytesPerSample)
            {
                case 1:
                    {
                        int endRow = data.Stride + data.Offset;
                        if (isSigned)
                        {
                            int row = data.Stride;
                            for (; row < endRow; row++)
                            {
                                // File offset of the row's first requested sample is header + (row
                                // × Left + first column) × bytes per sample, here with one byte
                                // each. With headerLength 21, Left 100, row 2 and Channels 5, that
                                // is 21 + 205 = 226.
                                stream.Seek(headerLength + row * base.Left + data.Channels, SeekOrigin.Begin);
                                stream.Read(buffer, 0, data.Length);
                                // Rows are unpacked from their last sample backward, starting at
                                // the row's last slot in samples. With Stride 10, row 12 and
                                // Length 4, target starts at 11 and fills 11 down to 8.
                                int target = (row - data.Stride) * data.Length + data.Length - 1;
                                int source = data.Length - 1;
                                while (source >= 0)
                                {
                                    // Signed samples are sign-extended from bitDepth bits, so at
                                    // bit depth 8 the byte 0xFF gives -1.
                                    samples[target] = (buffer[source--] & 0xFF) << shift >> shift;
                                    target--;
                                }
                            }
                        }
                        else
                        {
                            int row = data.Stride;
                            for (; row < endRow; row++)
                            {
                                stream.Seek(headerLength + row * base.Left + data.Channels, SeekOrigin.Begin);
                                stream.Read(buffer, 0, data.Length);
                                int target = (row - data.Stride) * data.Length + data.Length - 1;
                                int source = data.Length - 1;
                                while (source >= 0)
                                {
                                    // Unsigned samples keep their low bitDepth bits and are then
                                    // lowered by offset.
                                    samples[target] = ByteHelper.ShiftRightUnsigned((buffer[source--] & 0xFF) << shift, shift) - offset;
                                    target--;
                                }
                            }
                        }
                        break;
                    }
                case 2:
                    {
                        int endRow = data.Stride + data.Offset;
                        if (isSigned)
                        {
                            for (int row = data.Stride; row < endRow; row++)
                            {
                                // With two bytes per sample, both the seek offset and the read
                                // length are doubled.
                                stream.Seek(headerLength + 2 * (row * base.Left + data.Channels), SeekOrigin.Begin);
                                stream.Read(buffer, 0, data.Length << 1);
                                switch (byteOrder)
                                {
                                    // byteOrder 0 treats the earlier byte as high, so the bytes
                                    // 0x01 0x02 give 0x0102 = 258.
                                    case 0:
                                        {
                                            int target = (row - data.Stride) * data.Length + data.Length - 1;
                                            for (int source = (data.Length << 1) - 1; source >= 0; source -= 2)
                                            {
                                                samples[target] = ((buffer[source] & 0xFF) | ((buffer[source - 1] & 0xFF) << 8)) << shift >> shift;
                                                target--;
                                            }
                                            break;
                                        }
                                    // byteOrder 1 treats the earlier byte as low, so the same
                                    // bytes give 0x0201 = 513.
                                    case 1:
                                        {
                                            int target = (row - data.Stride) * data.Length + data.Length - 1;
                                            for (int source = (data.Length << 1) - 1; source >= 0; source -= 2)
                                            {
                                                samples[target] = (((buffer[source] & 0xFF) << 8) | (buffer[source - 1] & 0xFF)) << shift >> shift;
                                                target--;
                                            }
                                            break;
                                        }
                                    default:
                                        throw new Exception(EmbeddedStrings.GetString(-1351897005));
                                }
                            }
                            break;
                        }
                        // Unsigned two-byte path with the same byte layouts, zero-extended and
                        // centered by offset. It is reached only when isSigned is false, since the
                        // signed branch breaks out first.
                        for (int row = data.Stride; row < endRow; row++)
                        {
                            stream.Seek(headerLength + 2 * (row * base.Left + data.Channels), SeekOrigin.Begin);
                            stream.Read(buffer, 0, data.Length << 1);
                            switch (byteOrder)
                            {
                                case 0:
                                    {
                                        int target = (row - data.Stride) * data.Length + data.Length - 1;
                                        for (int source = (data.Length << 1) - 1; source >= 0; source -= 2)
                                        {
                                            samples[target] = ByteHelper.ShiftRightUnsigned(((buffer[source] & 0xFF) | ((buffer[source - 1] & 0xFF) << 8)) << shift, shift) - offset;
                                            target--;
                                        }
                                        break;
                                    }
                                case 1:
                                    {
                                        int target = (row - data.Stride) * data.Length + data.Length - 1;
                                        for (int source = (data.Length << 1) - 1; source >= 0; source -= 2)
                                        {
                                            samples[target] = ByteHelper.ShiftRightUnsigned((((buffer[source] & 0xFF) << 8) | (buffer[source - 1] & 0xFF)) << shift, shift) - offset;
                                            target--;
                                        }
                                        break;
                                    }
                                default:
                                    throw new Exception(EmbeddedStrings.GetString(-1351897005));
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        int endRow = data.Stride + data.Offset;
                        if (isSigned)
                        {
                            for (int row = data.Stride; row < endRow; row++)
                            {
                                // With four bytes per sample, offsets and read lengths are four
                                // times the sample counts.
                                stream.Seek(headerLength + 4 * (row * base.Left + data.Channels), SeekOrigin.Begin);
                                stream.Read(buffer, 0, data.Length << 2);
                                switch (byteOrder)
                                {
                                    case 0:
                                        {
                                            int target = (row - data.Stride) * data.Length + data.Length - 1;
                                            for (int source = (data.Length << 2) - 1; source >= 0; source -= 4)
                                            {
                                                // byteOrder 0 takes the first of the four bytes as
                                                // most significant, then sign-extends from bitDepth
                                                // bits.
                                                samples[target] = (((buffer[source] & 0xFF) | ((buffer[source - 1] & 0xFF) << 8) | ((buffer[source - 2] & 0xFF) << 16) | ((buffer[source - 3] & 0xFF) << 24)) << shift) >> shift;
                                                target--;
                                            }
                                            break;
                                        }
                                    case 1:
                                        {
                                            int target = (row - data.Stride) * data.Length + data.Length - 1;
                                            for (int source = (data.Length << 2) - 1; source >= 0; source -= 4)
                                            {
                                                // byteOrder 1 takes the first of the four bytes as
                                                // least significant.
                                                samples[target] = ((((buffer[source] & 0xFF) << 24) | ((buffer[source - 1] & 0xFF) << 16) | ((buffer[source - 2] & 0xFF) << 8) | (buffer[source - 3] & 0xFF)) << shift) >> shift;
                                                target--;
                                            }
                                            break;
                                        }
                                    default:
                                        throw new Exception(EmbeddedStrings.GetString(-1351897005));
                                }
                            }
                            break;
                        }
                        // Unsigned four-byte path, reached only when isSigned is false; samples
                        // are zero-extended and centered by offset.
                        for (int row = data.Stride; row < endRow; row++)
                        {
                            stream.Seek(headerLength + 4 * (row * base.Left + data.Channels), SeekOrigin.Begin);
                            stream.Read(buffer, 0, data.Length << 2);
                            switch (byteOrder)
                            {
                                case 0:
                                    {
                                        int target = (row - data.Stride) * data.Length + data.Length - 1;
                                        for (int source = (data.Length << 2) - 1; source >= 0; source -= 4)
                                        {
                                            samples[target] = ByteHelper.ShiftRightUnsigned(((buffer[source] & 0xFF) | ((buffer[source - 1] & 0xFF) << 8) | ((buffer[source - 2] & 0xFF) << 16) | ((buffer[source - 3] & 0xFF) << 24)) << shift, shift) - offset;
                                            target--;
                                        }
                                        break;
                                    }
                                case 1:
                                    {
                                        int target = (row - data.Stride) * data.Length + data.Length - 1;
                                        for (int source = (data.Length << 2) - 1; source >= 0; source -= 4)
                                        {
                                            samples[target] = ByteHelper.ShiftRightUnsigned((((buffer[source] & 0xFF) << 24) | ((buffer[source - 1] & 0xFF) << 16) | ((buffer[source - 2] & 0xFF) << 8) | (buffer[source - 3] & 0xFF)) << shift, shift) - offset;
                                            target--;
                                        }
                                        break;
                                    }
                                default:
                                    throw new Exception(EmbeddedStrings.GetString(-1351897005));
                            }
                        }
                        break;
                    }
                default:
                    throw new IOException(EmbeddedStrings.GetString(-1351896967));
            }
        }
        catch (IOException exception)
        {
            ExceptionThrower.Throw(exception);
        }
        // Whichever branch ran, the block is marked unsigned with no padding, and Depth is set to
        // the number of columns per row.
        data.IsSigned = false;
        data.Padding = 0;
        data.Depth = data.Length;
        return data;
    }

    public override SampleFormat InverseTransform(SampleFormat data, int component)
    {
        // Reading works the same in both directions, so the inverse repeats Transform.
        return Transform(data, component);
    }

    public override bool TryStep(int component)
    {
        if (component != 0)
        {
            throw new ArgumentException();
        }
        // Reports whether samples are stored signed.
        return isSigned;
    }

    public override string ToString()
    {
        // Text made from width, height, bit depth, signedness and the stream.
        return EmbeddedStrings.GetString(-1351896956) + base.Left + EmbeddedStrings.GetString(-1352088955) + base.Top + EmbeddedStrings.GetString(-1351896917) + bitDepth + EmbeddedStrings.GetString(-1351896889) + isSigned + EmbeddedStrings.GetString(-1351896843) + stream;
    }
}
