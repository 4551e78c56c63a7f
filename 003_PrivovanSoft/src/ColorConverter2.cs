/// <summary>
/// Converts rows of interleaved pixel samples into separate per-component output planes. The
/// constructor picks one RowConverter from the pairing of the output space compressor.q with the
/// input space compressor.I. It also checks the sample counts O and H and the planar setting z
/// against those spaces, reporting each mismatch through Z. RgbToGray, RgbToYcc and CmykToYcck read
/// a shared fixed-point lookup table, so Prepare must run before converter is invoked for them. The
/// copy converters read no table.
/// </summary>
internal sealed class ColorConverter2
{
	public ColorConverter2(zm compressor)
	{
		this.compressor = compressor;
		// Starts true, and only the three branches that pick a table-driven converter set it to
		// false, so Prepare builds the table only when something will read it.
		this.skipTable = true;
		// This first switch requires compressor.O to be 1 for Grayscale, 3 for the RGB and YCbCr
		// variants and 4 for Cmyk and Ycck; any other space only needs at least 1.
		sm space = compressor.I;
		switch (space)
		{
		case sm.Grayscale:
			if (compressor.O != 1)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPixelBits);
			}
			break;
		case sm.Rgb:
		case sm.BgRgb:
			if (compressor.O != 3)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPixelBits);
			}
			break;
		case sm.YCbCr:
		case sm.BgYcc:
			if (compressor.O != 3)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPixelBits);
			}
			break;
		case sm.Cmyk:
		case sm.Ycck:
			if (compressor.O != 4)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPixelBits);
			}
			break;
		default:
			if (compressor.O < 1)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPixelBits);
			}
			break;
		}
		// A planar setting other than PLANARCONFIG_CONTIG is accepted only when lre() is Rgb or
		// BgRgb.
		if (compressor.z != wm.PLANARCONFIG_CONTIG && compressor.lre() != sm.Rgb && compressor.lre() != sm.BgRgb)
		{
			((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
		}
		// The second switch checks H against the component count of the output space, then chooses
		// the converter by the input space I.
		space = compressor.q;
		switch (space)
		{
		case sm.Grayscale:
			if (compressor.H != 1)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			switch (compressor.I)
			{
			case sm.Grayscale:
			case sm.YCbCr:
			case sm.BgYcc:
				this.converter = new RowConverter(this.CopyGrayscale);
				break;
			case sm.Rgb:
				this.skipTable = false;
				this.converter = new RowConverter(this.RgbToGray);
				break;
			default:
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
				break;
			}
			break;
		case sm.Rgb:
		case sm.BgRgb:
			if (compressor.H != 3)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			if (compressor.I == compressor.lre())
			{
				switch (compressor.z)
				{
				case wm.PLANARCONFIG_CONTIG:
					this.converter = new RowConverter(this.CopyRgb);
					break;
				case wm.PLANARCONFIG_SEPARATE:
					this.converter = new RowConverter(this.SubtractGreen);
					break;
				default:
					((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
					break;
				}
			}
			else
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
			}
			break;
		case sm.YCbCr:
			if (compressor.H != 3)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			switch (compressor.I)
			{
			case sm.Rgb:
				this.skipTable = false;
				this.converter = new RowConverter(this.RgbToYcc);
				break;
			case sm.YCbCr:
				this.converter = new RowConverter(this.CopyComponents);
				break;
			default:
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
				break;
			}
			break;
		case sm.BgYcc:
			if (compressor.H != 3)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			switch (compressor.I)
			{
			case sm.Rgb:
				// For BgYcc output from Rgb or YCbCr input, flag O is set on entries 1 and 2 of
				// lqz() before the converter is chosen; BgYcc input leaves them untouched.
				compressor.lqz()[1].O = true;
				compressor.lqz()[2].O = true;
				this.skipTable = false;
				this.converter = new RowConverter(this.RgbToYcc);
				break;
			case sm.YCbCr:
				compressor.lqz()[1].O = true;
				compressor.lqz()[2].O = true;
				this.converter = new RowConverter(this.CopyComponents);
				break;
			case sm.BgYcc:
				this.converter = new RowConverter(this.CopyComponents);
				break;
			default:
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
				break;
			}
			break;
		case sm.Cmyk:
			if (compressor.H != 4)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			if (compressor.I == sm.Cmyk)
			{
				this.converter = new RowConverter(this.CopyComponents);
			}
			else
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
			}
			break;
		case sm.Ycck:
			if (compressor.H != 4)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadSamples);
			}
			switch (compressor.I)
			{
			case sm.Cmyk:
				this.skipTable = false;
				this.converter = new RowConverter(this.CmykToYcck);
				break;
			case sm.Ycck:
				this.converter = new RowConverter(this.CopyComponents);
				break;
			default:
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
				break;
			}
			break;
		default:
			// Any other output space passes through only when the spaces and the component counts
			// match, and each component is copied as is.
			if (compressor.q != compressor.I || compressor.H != compressor.O)
			{
				((ChunkStoreFactory)compressor).Z(BufferError.BadPhotometric);
			}
			this.converter = new RowConverter(this.CopyComponents);
			break;
		}
	}

	/// <summary>
	/// Must be called before converter runs; without it table stays null and the table-driven
	/// converters throw NullReferenceException.
	/// </summary>
	public void Prepare()
	{
		if (!this.skipTable)
		{
			this.BuildTable();
		}
	}

	private void BuildTable()
	{
		// Eight 256-entry sections of 16.16 fixed-point products: 0, 256 and 512 hold the Y terms
		// for R, G and B, 768, 1024 and 1280 the Cb terms, and 1280, 1536 and 1792 the Cr terms.
		// Section 1280 (0.5 times the value) serves both as Cb's blue term and as Cr's red term.
		this.table = new int[2048];
		for (int i = 0; i <= 255; i++)
		{
			this.table[i] = ColorConverter2.ToFixed(0.299) * i;
			this.table[i + 256] = ColorConverter2.ToFixed(0.587) * i;
			// The 32768 added to the blue Y term is one half in 16.16, so the later >>16 rounds
			// instead of truncating; black gives 32768>>16 = 0.
			this.table[i + 512] = ColorConverter2.ToFixed(0.114) * i + 32768;
			this.table[i + 768] = -ColorConverter2.ToFixed(0.168735892) * i;
			this.table[i + 1024] = -ColorConverter2.ToFixed(0.331264108) * i;
			// 8388608 is 128<<16, which centres both chroma channels at 128, and the added 32767
			// rounds. For a gray pixel (v,v,v) the chroma coefficients cancel (-11058-21710+32768
			// = 0 and 32768-27439-5329 = 0), so Cb = Cr = (8388608+32767)>>16 = 128.
			this.table[i + 1280] = ColorConverter2.ToFixed(0.5) * i + 8388608 + 32768 - 1;
			this.table[i + 1536] = -ColorConverter2.ToFixed(0.418687589) * i;
			this.table[i + 1792] = -ColorConverter2.ToFixed(0.081312411) * i;
		}
	}

	/// <summary>
	/// Scales to 16.16 fixed point and rounds half up, e.g. 0.5 gives 32768 and 0.299 gives 19595;
	/// callers negate the result for negative coefficients instead of passing negative values.
	/// </summary>
	private static int ToFixed(double value)
	{
		return (int)(value * 65536.0 + 0.5);
	}

	private void RgbToYcc(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		// Every converter uses the same layout: hsz pixels per row, input rows read at inputRow +
		// i, and output indexed [component][row][column] with outputRow advanced once per row.
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				// Three interleaved bytes per pixel produce one byte in each of the three planes;
				// white (255,255,255) gives Y = (65536*255 + 32768)>>16 = 255.
				int num2 = (int)input[inputRow + i][num];
				int num3 = (int)input[inputRow + i][num + 1];
				int num4 = (int)input[inputRow + i][num + 2];
				num += 3;
				output[0][outputRow][j] = (byte)(this.table[num2] + this.table[num3 + 256] + this.table[num4 + 512] >> 16);
				output[1][outputRow][j] = (byte)(this.table[num2 + 768] + this.table[num3 + 1024] + this.table[num4 + 1280] >> 16);
				output[2][outputRow][j] = (byte)(this.table[num2 + 1280] + this.table[num3 + 1536] + this.table[num4 + 1792] >> 16);
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Computes only the Y sum of RgbToYcc for each pixel and writes it to plane 0.
	/// </summary>
	private void RgbToGray(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				int num2 = (int)input[inputRow + i][num];
				int num3 = (int)input[inputRow + i][num + 1];
				int num4 = (int)input[inputRow + i][num + 2];
				num += 3;
				output[0][outputRow][j] = (byte)(this.table[num2] + this.table[num3 + 256] + this.table[num4 + 512] >> 16);
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Handles four-byte pixels: the first three samples are inverted (255 - value) before the same
	/// Y, Cb and Cr sums as RgbToYcc, and the fourth is copied unchanged into plane 3.
	/// </summary>
	private void CmykToYcck(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				int num2 = 255 - (int)input[inputRow + i][num];
				int num3 = 255 - (int)input[inputRow + i][num + 1];
				int num4 = 255 - (int)input[inputRow + i][num + 2];
				output[3][outputRow][j] = input[inputRow + i][num + 3];
				num += 4;
				output[0][outputRow][j] = (byte)(this.table[num2] + this.table[num3 + 256] + this.table[num4 + 512] >> 16);
				output[1][outputRow][j] = (byte)(this.table[num2 + 768] + this.table[num3 + 1024] + this.table[num4 + 1280] >> 16);
				output[2][outputRow][j] = (byte)(this.table[num2 + 1280] + this.table[num3 + 1536] + this.table[num4 + 1792] >> 16);
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Keeps green in plane 1 and stores red and blue as differences from green, offset by 128. In
	/// an unchecked context the byte cast wraps, e.g. R=10 and G=200 give -62, stored as 194.
	/// </summary>
	private void SubtractGreen(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				int num2 = (int)input[inputRow + i][num];
				int num3 = (int)input[inputRow + i][num + 1];
				int num4 = (int)input[inputRow + i][num + 2];
				output[0][outputRow][j] = (byte)(num2 - num3 + 128);
				output[1][outputRow][j] = (byte)num3;
				output[2][outputRow][j] = (byte)(num4 - num3 + 128);
				num += 3;
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Takes only the first sample of each pixel, stepping by O bytes, so three-component YCbCr
	/// input yields just its first channel.
	/// </summary>
	private void CopyGrayscale(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int width = this.compressor.hsz;
		int o = this.compressor.O;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				output[0][outputRow][j] = input[inputRow + i][num];
				num += o;
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Deinterleaves three-byte pixels into three planes without changing any value.
	/// </summary>
	private void CopyRgb(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			int num = 0;
			for (int j = 0; j < width; j++)
			{
				output[0][outputRow][j] = input[inputRow + i][num];
				output[1][outputRow][j] = input[inputRow + i][num + 1];
				output[2][outputRow][j] = input[inputRow + i][num + 2];
				num += 3;
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Deinterleaves H components per pixel and uses H as the input stride, so sample j of pixel k
	/// is read at k*H + j.
	/// </summary>
	private void CopyComponents(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows)
	{
		int H = this.compressor.H;
		int width = this.compressor.hsz;
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < H; j++)
			{
				int num = 0;
				for (int k = 0; k < width; k++)
				{
					output[j][outputRow][k] = input[inputRow + i][num + j];
					num += H;
				}
			}
			outputRow++;
		}
	}

	private zm compressor;

	private bool skipTable;

	private int[] table;

	/// <summary>
	/// Set once by the constructor; callers invoke it for each batch of rows.
	/// </summary>
	internal RowConverter converter;

	/// <summary>
	/// input holds interleaved rows, output holds one row array per component, and rows is the
	/// number of rows to convert.
	/// </summary>
	internal delegate void RowConverter(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rows);
}
