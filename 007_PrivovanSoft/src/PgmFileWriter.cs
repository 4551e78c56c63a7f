/*
 * Writes one component of an image source as a binary 8-bit grayscale PGM file with a P5 header
 * and a maxval of 255. The constructor validates the component, deletes any file or directory
 * already at the path, and writes the header. WriteBlock, called directly or through WriteAll,
 * pulls sample blocks through the source's Transform, shifts them to unsigned values, clamps them,
 * reduces them to a byte and writes each row at its place in the file. Finish pads the file to the
 * full width*height size and drops the stream and source, so later writes have no stream to use.
 */
using System;
using System.IO;

internal sealed class PgmFileWriter : bM
{
	private int levelShift;

	private FileStream stream;

	private int component;

	private int fractionBits;

	private int headerLength;

	private byte[] rowBuffer;

	private ChannelState block = new ChannelState();

	public PgmFileWriter(FileInfo file, ICellTransform source, int component)
	{
		// The component must be below the source's component count. Depths over 8 bits are
		// reported to the current format handler but still accepted; WriteBlock shifts them down
		// to 8 bits.
		if (component < 0 || component >= ((ICodec2)source).NvFgD())
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351896538));
		}
		if (((ICodec2)source).NvFgU(component) > 8)
		{
			HandlerRegistry4.CurrentFormat().FMFgZ(EmbeddedStrings.GetString(-1351896507) + component + EmbeddedStrings.GetString(-1351896469) + ((ICodec2)source).NvFgU(component) + EmbeddedStrings.GetString(-1351896436), 8, 8);
		}
		bool flag = File.Exists(file.FullName) || Directory.Exists(file.FullName);
		bool flag2;
		if (File.Exists(file.FullName))
		{
			File.Delete(file.FullName);
			flag2 = true;
		}
		else if (Directory.Exists(file.FullName))
		{
			Directory.Delete(file.FullName);
			flag2 = true;
		}
		else
		{
			flag2 = false;
		}
		// If the path existed but neither delete branch ran, construction stops instead of opening
		// over it.
		if (flag && !flag2)
		{
			throw new IOException(EmbeddedStrings.GetString(-1351896384));
		}
		this.stream = ByteHelper.FileHelper.OpenFile(file, EmbeddedStrings.GetString(-1351896345));
		base.Z = source;
		this.component = component;
		base.u = ((ICodec2)source).NvFgU();
		base.C = ((ICodec2)source).NvFgb();
		this.fractionBits = source.ComputeIndex(component);
		// levelShift is 2^(bits-1), which turns signed samples centred on zero into unsigned
		// values; for 8 bits it is 128.
		this.levelShift = 1 << ((ICodec2)source).NvFgU(component) - 1;
		this.WriteHeader();
	}

	public PgmFileWriter(string path, ICellTransform source, int component)
		: this(new FileInfo(path), source, component)
	{
	}

	public override void Finish()
	{
		// If the written blocks left the file short, zeros are appended so its size equals the
		// header plus width*height bytes.
		if (this.stream.Length != (long)(base.u * base.C + this.headerLength))
		{
			this.stream.Seek(this.stream.Length, SeekOrigin.Begin);
			for (int num = this.headerLength + base.u * base.C - (int)this.stream.Length; num > 0; num--)
			{
				this.stream.WriteByte(0);
			}
		}
		this.stream.Dispose();
		base.Z = null;
		this.stream = null;
		this.block = null;
	}

	public override void ResetBuffer()
	{
		this.rowBuffer = null;
	}

	public override void WriteBlock(int x, int y, int width, int height)
	{
		int num = this.fractionBits;
		this.block.Channels = x;
		this.block.Stride = y;
		this.block.Length = width;
		this.block.Offset = height;
		// Column and row offsets taken from the source; they are added to x and y when each row is
		// seeked.
		int num2 = ((ICodec2)base.Z).NvFgb(this.component) - (int)Math.Ceiling((double)base.Z.NvFgm() / (double)((ICodec2)base.Z).NvFgZ(this.component));
		int num3 = ((ICodec2)base.Z).NvFgD(this.component) - (int)Math.Ceiling((double)base.Z.NvFgk() / (double)((ICodec2)base.Z).NvFgu(this.component));
		if (this.block.Z != null && this.block.Z.Length < width * height)
		{
			this.block.Z = null;
		}
		// Transform is called again for as long as the returned block reports IsSigned.
		do
		{
			this.block = (ChannelState)base.Z.Transform(this.block, this.component);
		}
		while (this.block.IsSigned);
		// num4 is the largest value for the component's bit depth, and num5 is the right shift
		// that reduces it to 8 bits. For example, 12 bits give a maximum of 4095 and a shift of 4,
		// so 2048 becomes 128.
		int num4 = (1 << ((ICodec2)base.Z).NvFgU(this.component)) - 1;
		int num5 = ((ICodec2)base.Z).NvFgU(this.component) - 8;
		if (num5 < 0)
		{
			num5 = 0;
		}
		if (this.rowBuffer == null || this.rowBuffer.Length < width)
		{
			this.rowBuffer = new byte[width];
		}
		for (int i = 0; i < height; i++)
		{
			// Each row is positioned at header + width*row + column, so blocks can be written in
			// any order.
			this.stream.Seek(this.headerLength + base.u * (y + num3 + i) + x + num2, SeekOrigin.Begin);
			if (num == 0)
			{
				// The row is filled back to front from the block data, starting at Padding +
				// row*Depth. Values below zero become 0, and values above the maximum are capped
				// before the shift.
				int num6 = this.block.Padding + i * this.block.Depth + width - 1;
				int num7 = width - 1;
				while (num7 >= 0)
				{
					int num8 = this.block.Z[num6] + this.levelShift;
					this.rowBuffer[num7] = (byte)((num8 < 0) ? 0 : ((num8 <= num4) ? (num8 >> num5) : (num4 >> num5)));
					num7--;
					num6--;
				}
			}
			else
			{
				int num6 = this.block.Padding + i * this.block.Depth + width - 1;
				int num7 = width - 1;
				while (num7 >= 0)
				{
					// With fraction bits present, each sample is first shifted right by that count
					// to drop them, and only then level-shifted.
					int num8 = (this.block.Z[num6] >> num) + this.levelShift;
					this.rowBuffer[num7] = (byte)((num8 < 0) ? 0 : ((num8 <= num4) ? (num8 >> num5) : (num4 >> num5)));
					num7--;
					num6--;
				}
			}
			this.stream.Write(this.rowBuffer, 0, width);
		}
	}

	public override void WriteAll()
	{
		// Writes the whole component in strips of at most 64 rows; for example, 150 rows give
		// strips of 64, 64 and 22.
		int num = base.Z.NvFgt();
		int num2 = ((ICodec2)base.Z).NvFgZ(num, this.component);
		int num3 = ((ICodec2)base.Z).NvFgu(num, this.component);
		for (int i = 0; i < num3; i += 64)
		{
			this.WriteBlock(0, i, num2, ((num3 - i < 64) ? (num3 - i) : 64));
		}
	}

	private void WriteHeader()
	{
		// The header is "P5", then width and height in ASCII decimal separated by a space, then
		// 255, each line ending in a newline. headerLength counts every header byte so pixel
		// offsets start right after it; for example, 640x480 gives 15 bytes.
		this.stream.WriteByte(80);
		this.stream.WriteByte(53);
		this.stream.WriteByte(10);
		this.headerLength = 3;
		string s = Convert.ToString(base.u);
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(s);
		for (int i = 0; i < bytes.Length; i++)
		{
			this.stream.WriteByte(bytes[i]);
			this.headerLength++;
		}
		this.stream.WriteByte(32);
		this.headerLength++;
		s = Convert.ToString(base.C);
		bytes = System.Text.Encoding.ASCII.GetBytes(s);
		for (int i = 0; i < bytes.Length; i++)
		{
			this.stream.WriteByte(bytes[i]);
			this.headerLength++;
		}
		this.stream.WriteByte(10);
		this.stream.WriteByte(50);
		this.stream.WriteByte(53);
		this.stream.WriteByte(53);
		this.stream.WriteByte(10);
		this.headerLength += 5;
	}

	public override string ToString()
	{
		return EmbeddedStrings.GetString(-1351893732) + ((bM)this).u + EmbeddedStrings.GetString(-1352088955) + ((bM)this).C + EmbeddedStrings.GetString(-1351893757) + this.component + EmbeddedStrings.GetString(-1351893714) + this.stream;
	}
}
