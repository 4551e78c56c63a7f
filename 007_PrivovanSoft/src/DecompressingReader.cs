/*
 * Wraps a stream and returns data produced by an InflateStream, refilling a 512-byte input buffer
 * from the wrapped stream as needed. The one-argument constructor starts the engine with
 * InitHeader and drives it through ParseHeaderBits, while the constructor taking a level starts it
 * with BeginBody and uses ReadBody. Read and Skip both go through ReadBlock, which points the
 * engine's window at the caller's array.
 */
using System.IO;

internal sealed class DecompressingReader : BinaryReader
{
    protected int           position;
    protected byte[]        buffer;
    protected bool          isDeflate;

    internal Stream         innerStream;
    internal bool           endOfInput;
    protected InflateStream zStream = new InflateStream();
    protected int           bufferSize = 0x200;
    protected byte[]        singleByte = new byte[1];

    public DecompressingReader(Stream input) : base(input)
	{
        // ResetBuffer must run before the buffer is handed to zStream below, so the engine reads
        // the same array that ReadBlock refills.
        ResetBuffer();
        this.innerStream = input;
        zStream.InitHeader();
        this.isDeflate = false;

        zStream.InputBuffer = this.buffer;
        zStream.InputOffset = 0;
        zStream.InputAvailable = 0;
    }

    public DecompressingReader(Stream input, int level) : base(input)
	{
        ResetBuffer();
        this.innerStream = input;
        zStream.BeginBody(level);
        this.isDeflate = true;

        zStream.InputBuffer = this.buffer;
        zStream.InputOffset = 0;
        zStream.InputAvailable = 0;
    }

    internal void ResetBuffer()
	{
        this.position = 0;
        this.buffer = new byte[this.bufferSize];
    }

    public int Position()
	{
		return this.position;
    }

    public void Position(int value)
	{
        this.position = value;
    }

    public long TotalBytesIn()
	{
		return (long)zStream.TotalOutput;
    }

    public long TotalBytesOut()
	{
		return zStream.TotalWritten;
    }

    public override int Read()
	{
		if (this.ReadBlock(this.singleByte, 0, 1) <= 0)
		{
			return -1;
        }

        return this.singleByte[0] & 0xFF;
    }

    public int ReadBlock(byte[] output, int offset, int count)
	{
        // A zero-length request returns before any input is read.
        if (count == 0)
		{
			return 0;
        }

        zStream.Window = output;
        zStream.WindowPosition = offset;
        zStream.Remaining = count;

        while (true)
		{
            if (zStream.InputAvailable == 0 && !this.endOfInput)
			{
                zStream.InputOffset = 0;
                zStream.InputAvailable = StreamIo.Z(innerStream, this.buffer, 0, this.bufferSize);
                if (zStream.InputAvailable == -1)
				{
					zStream.InputAvailable = 0;
                    this.endOfInput = true;
                }
            }

            int status;
			if (this.isDeflate)
			{
                status = zStream.ReadBody(this.position);
            }
			else
			{
                status = zStream.ParseHeaderBits(this.position);
            }

            // Status -5 after the wrapped stream is exhausted ends the read with -1.
            if (this.endOfInput && status == -5)
			{
				return -1;
            }

            if (status != 0 && status != 1)
			{
				throw new DataFormatException2((this.isDeflate ? "inflate" : "deflate") + " returned " + zStream.Tag);
            }

            // At end of input with nothing written, -1 is returned rather than 0, and Read maps
            // this to -1 too.
            if (this.endOfInput && zStream.Remaining == count)
			{
				return -1;
            }

            // The loop repeats only while nothing was written and the status is 0; status 1 or any
            // written byte ends it.
            if (zStream.Remaining != count || status != 0)
			{
				break;
            }
        }

        // Returns the bytes written: a count of 100 with 40 left gives 60.
        return count - zStream.Remaining;
    }

    public long Skip(long count)
	{
        // Skips at most 512 bytes per call, reading decompressed bytes through the inflater.
        int n = 0x200;
        if (count < n)
            n = (int)count;

        byte[] scratch = new byte[n];
        return this.ReadBlock(scratch, 0, scratch.Length);
    }

    public override void Close()
	{
        innerStream.Close();
    }
}
