/*
 * Reads single-band integer samples from a file with a one-line text header followed by packed raw
 * pixels. The constructor parses byte order, optional signedness, bit depth, width and height from
 * the header and derives the bytes per sample. ReadRaster then seeks to each requested row, reads
 * it into a reusable buffer and decodes it into int samples. Unsigned samples are shifted down to
 * centre on zero, and signed ones are sign-extended. Close must come last, since reading needs the
 * open stream.
 */
using System;
using System.IO;

internal sealed class PackedPixelReader : RasterReaderBase, IRasterReader {
	private int headerLength;
	private FileStream? stream;
	private int bitDepth;
	private bool isSigned;
	private int bytesPerSample;
	private int byteOrder;
	private byte[]? rowBuffer;
	private LayerData? layer;

	public PackedPixelReader(FileInfo file) {
		bool exists;
		// A path naming a directory also passes this check, and opening it then fails.
		if (!File.Exists(file.FullName)) {
			exists = Directory.Exists(file.FullName);
		} else {
			exists = true;
		}
		if (!exists) {
			throw new ArgumentException(StringTable.Get(-1806869222) + file.Name + StringTable.Get(-1806869238));
		}
		this.stream = IoUtil.FileOpener.Open(file, StringTable.Get(-1806869933));
		string? header;
		try {
			header = new StreamReader(this.stream).ReadLine();
		}
		catch (IOException) {
			throw new IOException(file.Name + StringTable.Get(-1806869132));
		}
		if (header == null) {
			throw new IOException(file.Name + StringTable.Get(-1806869157));
		}

		// The pixel data offset is the header length plus one newline byte, which holds only when
		// each header character is one byte. Rows are always reached by absolute seeks, since the
		// StreamReader may have buffered past the header.
		this.headerLength = header.Length + 1;
		IoUtil.LineTokenizer tokens = new IoUtil.LineTokenizer(header);
		try
		{
			int tokenCount = tokens.CountTokens();
			if (!tokens.NextToken().Equals(StringTable.Get(-1806869181)))
			{
				throw new IOException(file.Name + StringTable.Get(-1806869132));
			}

			string token = tokens.NextToken();
			if (token.Equals(StringTable.Get(-1806869318)))
			{
				this.byteOrder = 1;
			}
			else if (token.Equals(StringTable.Get(-1806869327)))
			{
				this.byteOrder = 0;
			}
			else
			{
				throw new IOException(file.Name + StringTable.Get(-1806869132));
			}
			// Only a six-token header carries a signedness token; otherwise samples stay unsigned.
			if (tokenCount == 6)
			{
				token = tokens.NextToken();
				if (token.Equals(StringTable.Get(-1806754308)))
				{
					this.isSigned = false;
				}
				else if (token.Equals(StringTable.Get(-1806760715)))
				{
					this.isSigned = true;
				}
				else
				{
					throw new IOException(file.Name + StringTable.Get(-1806869132));
				}
			}
			try
			{
				this.bitDepth = int.Parse(tokens.NextToken());
				// Depth is capped at 31 so the shifts in ReadRaster stay within an int.
				if (this.bitDepth <= 0 || this.bitDepth > 31)
				{
					throw new IOException(file.Name + StringTable.Get(-1806869336));
				}
				base.Width = int.Parse(tokens.NextToken());
				base.Height = int.Parse(tokens.NextToken());
			}
			catch (FormatException)
			{
				throw new IOException(file.Name + StringTable.Get(-1806869132));
			}
		}
		catch (ArgumentOutOfRangeException)
		{
			throw new IOException(file.Name + StringTable.Get(-1806869132));
		}
		base.BandCount = 1;
		if (this.bitDepth <= 8)
		{
			this.bytesPerSample = 1;
			return;
		}
		if (this.bitDepth <= 16)
		{
			this.bytesPerSample = 2;
			return;
		}
		this.bytesPerSample = 4;
	}

	public PackedPixelReader(string path) : this(new FileInfo(path)) {}

	public override void Close() {
		this.stream!.Dispose();
		this.stream = null;
		this.rowBuffer = null;
	}

	public override int GetBitDepth(int band) {
		if (band != 0) {
			throw new ArgumentException();
		}
		return this.bitDepth;
	}

	public override int GetSampleOffset(int band) {
		if (band != 0) {
			throw new ArgumentException();
		}
		return 0;
	}

	public override ItemSlot ReadRaster(ItemSlot slot, int band) {
		// Subtraction binds tighter than shift, so this is 2 to the power bitDepth - 1; with 12
		// bits it is 2048, the value subtracted to centre unsigned samples.
		int offset = 1 << this.bitDepth - 1;
		if (band != 0) {
			throw new ArgumentException();
		}
		// Slots of other data types are swapped for one reused layer covering the same area, and
		// that layer is returned instead of the slot passed in.
		if (slot.DataType() != 3) {
			if (this.layer == null) {
				this.layer = new LayerData(slot.X, slot.Y, slot.Width, slot.Height);
			} else {
				this.layer.X = slot.X;
				this.layer.Y = slot.Y;
				this.layer.Width = slot.Width;
				this.layer.Height = slot.Height;
			}
			slot = this.layer;
		}
		int[]? samples = (int[]?)slot.Data();
		if (samples == null || samples.Length < slot.Width * slot.Height * this.bytesPerSample) {
			samples = new int[slot.Width * slot.Height];
			slot.SetData(samples);
		}
		int shift = 32 - this.bitDepth;
		if (this.rowBuffer == null || this.rowBuffer.Length < this.bytesPerSample * slot.Width) {
			this.rowBuffer = new byte[this.bytesPerSample * slot.Width];
		}
		try {
			int end;
			switch (this.bytesPerSample) {
				case 1:
					end = slot.Y + slot.Height;
					for (int row = slot.Y; row < end; row++) {
						// The file offset is the header length plus bytes per sample times the
						// sample index, row times image width plus the slot's X.
						this.stream!.Seek(this.headerLength + row * base.Width + slot.X, SeekOrigin.Begin);
						this.stream.Read(this.rowBuffer, 0, slot.Width);
						int index = (row - slot.Y) * slot.Width + slot.Width - 1;
						int pos = slot.Width - 1;
						while (pos >= 0) {
							int value = this.rowBuffer[pos--] & 255;
							// Rows are decoded from their last sample to their first. With 12 bits
							// the shift is 20: unsigned 4095 becomes 2047 and 0 becomes -2048,
							// while signed 0xFFF moves to the top bits and shifts back
							// arithmetically as -1.
							samples[index--] = this.isSigned ? value << shift >> shift : IoUtil.UnsignedShiftRight(value << shift, shift) - offset;
						}
					}
					break;
				case 2:
					end = slot.Y + slot.Height;
					for (int row = slot.Y; row < end; row++) {
						this.stream!.Seek(this.headerLength + 2 * (row * base.Width + slot.X), SeekOrigin.Begin);
						this.stream.Read(this.rowBuffer, 0, slot.Width << 1);
						if (this.byteOrder != 0 && this.byteOrder != 1) {
							throw new Exception(StringTable.Get(-1806869367));
						}
						int index = (row - slot.Y) * slot.Width + slot.Width - 1;
						int pos = (slot.Width << 1) - 1;
						while (pos >= 0) {
							// Bytes are consumed from the end, so with bytes 0x12 0x34 byte order
							// 1 yields 0x3412, the later byte being high, and byte order 0 yields
							// 0x1234.
							int value = this.byteOrder == 1
								? (this.rowBuffer[pos--] & 255) << 8 | (this.rowBuffer[pos--] & 255)
								: (this.rowBuffer[pos--] & 255) | (this.rowBuffer[pos--] & 255) << 8;
							samples[index--] = this.isSigned ? value << shift >> shift : IoUtil.UnsignedShiftRight(value << shift, shift) - offset;
						}
					}
					break;
				case 4:
					end = slot.Y + slot.Height;
					for (int row = slot.Y; row < end; row++) {
						this.stream!.Seek(this.headerLength + 4 * (row * base.Width + slot.X), SeekOrigin.Begin);
						this.stream.Read(this.rowBuffer, 0, slot.Width << 2);
						if (this.byteOrder != 0 && this.byteOrder != 1) {
							throw new Exception(StringTable.Get(-1806869367));
						}
						int index = (row - slot.Y) * slot.Width + slot.Width - 1;
						int pos = (slot.Width << 2) - 1;
						while (pos >= 0) {
							// The same end-first reading applies to four bytes: byte order 1 makes
							// the last byte the highest, byte order 0 the first.
							int value = this.byteOrder == 1
								? (this.rowBuffer[pos--] & 255) << 24 | (this.rowBuffer[pos--] & 255) << 16 | (this.rowBuffer[pos--] & 255) << 8 | (this.rowBuffer[pos--] & 255)
								: (this.rowBuffer[pos--] & 255) | (this.rowBuffer[pos--] & 255) << 8 | (this.rowBuffer[pos--] & 255) << 16 | (this.rowBuffer[pos--] & 255) << 24;
							samples[index--] = this.isSigned ? value << shift >> shift : IoUtil.UnsignedShiftRight(value << shift, shift) - offset;
						}
					}
					break;
				default:
					throw new IOException(StringTable.Get(-1806869265));
			}
		}
		catch (IOException exception)
		{
			// IO failures while seeking or reading go through ThrowHelper rather than propagating
			// directly.
			ThrowHelper.Throw(exception);
		}

		// The samples are packed one row after another from index zero, so the offset is zero and
		// the stride is the slot width.
		slot.Dirty = false;
		slot.Offset = 0;
		slot.Stride = slot.Width;
		return slot;
	}

	public override ItemSlot GetRaster(ItemSlot slot, int band) => ReadRaster(slot, band);

	public override bool IsSigned(int band) {
		if (band != 0) {
			throw new ArgumentException();
		}
		return this.isSigned;
	}

	public override string ToString() => StringTable.Get(-1806869444) + base.Width.ToString() + StringTable.Get(-1806815685) + base.Height.ToString() + StringTable.Get(-1806869471) + this.bitDepth.ToString() + StringTable.Get(-1806869379) + this.isSigned.ToString() + StringTable.Get(-1806869397) + this.stream.ToString();
}
