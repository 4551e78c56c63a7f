/// <summary>
/// Reduces sample rows to output size for up to ten components, the RegionCell entries from
/// header.oqw(). The constructor compares each component's input size with a size computed from
/// header and RegionCell values, then records a sampling mode, a row-group height and, for integer
/// ratios, horizontal and vertical factors. Decode dispatches each component to its method and
/// writes at outputGroup times that component's row-group height. The smoothing modes also read one
/// row above and one below the group, which NeedsFallback reports.
/// </summary>
sealed class TileDecoder
{
	private enum SampleMode
	{
		FullSizeSmooth,
		FullSize,
		HorizontalDouble,
		DoubleSmooth,
		Double,
		Integral
	}

	private ImageHeader4 header;

	/// <summary>
	/// Becomes true once any component uses a smoothing mode. Those modes read rows inputRow - 1
	/// and inputRow + header.ZA, so the caller must supply them.
	/// </summary>
	private bool needsContextRows;

	/// <summary>
	/// Indexed by component index. These arrays of 10 hold entries for indices 0–9.
	/// </summary>
	private SampleMode[] methods = new SampleMode[10];

	private int[] rowGroupHeights = new int[10];

	private byte[] horizontalFactors = new byte[10];

	private byte[] verticalFactors = new byte[10];

	public TileDecoder(ImageHeader4 header)
	{
		this.header = header;
		needsContextRows = false;
		if (header.j)
		{
			header.Send(ErrorCode.Ccir601NotImplemented);
		}
		bool smoothingSupported = true;
		for (int i = 0; i < header.H; i++)
		{
			RegionCell component = header.oqw()[i];
			// num and num2 are the scaled column and row counts that the input size is compared
			// against. num2 is also the number of rows this component writes per Decode group.
			int num = component.SourceTop() * component.columns / this.header.uA;
			int num2 = component.SourceLeft() * component.rows / this.header.CA;
			int inputColumns = this.header.o;
			int inputRows = this.header.ZA;
			rowGroupHeights[i] = num2;
			// Equal sizes use the full-size mode, and the smoothing variant is chosen when
			// header.W is nonzero.
			if (inputColumns == num && inputRows == num2)
			{
				if (header.W != 0)
				{
					methods[i] = SampleMode.FullSizeSmooth;
					needsContextRows = true;
				}
				else
				{
					methods[i] = SampleMode.FullSize;
				}
			}
			else if (inputColumns == num * 2 && inputRows == num2)
			{
				smoothingSupported = false;
				methods[i] = SampleMode.HorizontalDouble;
			}
			else if (inputColumns == num * 2 && inputRows == num2 * 2)
			{
				if (header.W != 0)
				{
					methods[i] = SampleMode.DoubleSmooth;
					needsContextRows = true;
				}
				else
				{
					methods[i] = SampleMode.Double;
				}
			}
			else if (inputColumns % num == 0 && inputRows % num2 == 0)
			{
				// Any other whole-number ratio is stored as byte factors. Example: input 24×8
				// against num 8 and num2 8 gives factors 3 and 1.
				smoothingSupported = false;
				methods[i] = SampleMode.Integral;
				horizontalFactors[i] = (byte)(inputColumns / num);
				verticalFactors[i] = (byte)(inputRows / num2);
			}
			else
			{
				header.Send(ErrorCode.FractionalSampleNotImplemented);
			}
		}
		// Horizontal-only doubling and the integral mode have no smoothing path. If any component
		// uses them, a nonzero header.W is reported once through SendTo.
		if (header.W != 0 && !smoothingSupported)
		{
			header.SendTo(0, ErrorCode.SmoothingNotImplemented);
		}
	}

	public void Decode(byte[][][] input, int inputRow, byte[][][] output, int outputGroup)
	{
		for (int i = 0; i < header.H; i++)
		{
			// Example: outputGroup 2 with a row-group height of 8 writes from output row 16.
			int num = outputGroup * rowGroupHeights[i];
			switch (methods[i])
			{
			case SampleMode.FullSizeSmooth:
				FullSizeSmoothDownsample(i, input[i], inputRow, output[i], num);
				break;
			case SampleMode.FullSize:
				FullSizeDownsample(i, input[i], inputRow, output[i], num);
				break;
			case SampleMode.HorizontalDouble:
				HorizontalDoubleDownsample(i, input[i], inputRow, output[i], num);
				break;
			case SampleMode.DoubleSmooth:
				DoubleSmoothDownsample(i, input[i], inputRow, output[i], num);
				break;
			case SampleMode.Double:
				DoubleDownsample(i, input[i], inputRow, output[i], num);
				break;
			case SampleMode.Integral:
				IntegralDownsample(i, input[i], inputRow, output[i], num);
				break;
			}
		}
	}

	public bool NeedsFallback()
	{
		return needsContextRows;
	}

	private void IntegralDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		RegionCell component = header.oqw()[componentIndex];
		int num = component.DestLeft() * component.columns;
		// The factors are read at index component.SourceWidth(). The input is padded to the output
		// width times the horizontal factor.
		int num2 = horizontalFactors[component.SourceWidth()];
		ExpandRightEdge(input, inputRow, header.ZA, header.jbn, num * num2);
		int num3 = verticalFactors[component.SourceWidth()];
		int num4 = num2 * num3;
		int num5 = num4 / 2;
		int i = 0;
		int num6 = 0;
		while (i < header.ZA)
		{
			int j = 0;
			int num7 = 0;
			while (j < num)
			{
				int num8 = 0;
				for (int k = 0; k < num3; k++)
				{
					for (int l = 0; l < num2; l++)
					{
						num8 += input[inputRow + i + k][num7 + l];
					}
				}
				// Rounded block average: a 2×2 block of 10, 11, 12 and 13 sums to 46, plus half of
				// 4 gives 48, and dividing by 4 gives 12.
				output[outputRow + num6][j] = (byte)((num8 + num5) / num4);
				j++;
				num7 += num2;
			}
			i += num3;
			num6++;
		}
	}

	private void FullSizeDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		BitmapOps.Z(input, inputRow, output, outputRow, header.ZA, header.jbn);
		RegionCell component = header.oqw()[componentIndex];
		// After BitmapOps.Z, only the output rows are padded to the output width.
		ExpandRightEdge(output, outputRow, header.ZA, header.jbn, component.DestLeft() * component.columns);
	}

	private void HorizontalDoubleDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		RegionCell component = header.oqw()[componentIndex];
		int num = component.DestLeft() * component.columns;
		ExpandRightEdge(input, inputRow, header.ZA, header.jbn, num * 2);
		for (int i = 0; i < header.ZA; i++)
		{
			int num2 = 0;
			int num3 = 0;
			for (int j = 0; j < num; j++)
			{
				// The rounding bias alternates 0, 1, 0, 1 across columns so that halves are not
				// always rounded the same way. For example, 10 + 11 gives 10 at bias 0 and 11 at
				// bias 1.
				output[outputRow + i][j] = (byte)((input[inputRow + i][num3] + input[inputRow + i][num3 + 1] + num2) >> 1);
				num2 ^= 1;
				num3 += 2;
			}
		}
	}

	private void DoubleDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		RegionCell component = header.oqw()[componentIndex];
		int num = component.DestLeft() * component.columns;
		ExpandRightEdge(input, inputRow, header.ZA, header.jbn, num * 2);
		int i = 0;
		int num2 = 0;
		while (i < header.ZA)
		{
			int num3 = 1;
			int num4 = 0;
			for (int j = 0; j < num; j++)
			{
				// Averages a 2×2 block with a bias that alternates 1, 2 through num3 ^= 3. A sum
				// of 46 gives 11 at bias 1 and 12 at bias 2.
				output[outputRow + num2][j] = (byte)((input[inputRow + i][num4] + input[inputRow + i][num4 + 1] + input[inputRow + i + 1][num4] + input[inputRow + i + 1][num4 + 1] + num3) >> 2);
				num3 ^= 3;
				num4 += 2;
			}
			i += 2;
			num2++;
		}
	}

	private void DoubleSmoothDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		RegionCell component = header.oqw()[componentIndex];
		int num = component.DestLeft() * component.columns;
		// Also pads one row above and one below, because the neighbour terms read those rows.
		ExpandRightEdge(input, inputRow - 1, header.ZA + 2, header.jbn, num * 2);
		// Weights are scaled by 65536. The four block samples at num2, plus eight edge neighbours
		// counted twice and four corners at num3, total 4·16384, so flat areas keep their value.
		// With W = 0 and all samples 100: 100·4·16384 + 32768, shifted right by 16, gives 100.
		int num2 = 16384 - header.W * 80;
		int num3 = header.W * 16;
		int i = 0;
		int num4 = 0;
		while (i < header.ZA)
		{
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			int num8 = 0;
			int num9 = 0;
			// The first output column has no left neighbour, so the block's own left column at
			// offset 0 stands in for offset -1.
			int num10 = input[inputRow + i][num6] + input[inputRow + i][num6 + 1] + input[inputRow + i + 1][num7] + input[inputRow + i + 1][num7 + 1];
			int num11 = input[inputRow + i - 1][num8] + input[inputRow + i - 1][num8 + 1] + input[inputRow + i + 2][num9] + input[inputRow + i + 2][num9 + 1] + input[inputRow + i][num6] + input[inputRow + i][num6 + 2] + input[inputRow + i + 1][num7] + input[inputRow + i + 1][num7 + 2];
			num11 += num11;
			num11 += input[inputRow + i - 1][num8] + input[inputRow + i - 1][num8 + 2] + input[inputRow + i + 2][num9] + input[inputRow + i + 2][num9 + 2];
			num10 = num10 * num2 + num11 * num3;
			output[outputRow + num4][num5] = (byte)((num10 + 32768) >> 16);
			num5++;
			num6 += 2;
			num7 += 2;
			num8 += 2;
			num9 += 2;
			int num12 = num - 2;
			while (num12 > 0)
			{
				num10 = input[inputRow + i][num6] + input[inputRow + i][num6 + 1] + input[inputRow + i + 1][num7] + input[inputRow + i + 1][num7 + 1];
				num11 = input[inputRow + i - 1][num8] + input[inputRow + i - 1][num8 + 1] + input[inputRow + i + 2][num9] + input[inputRow + i + 2][num9 + 1] + input[inputRow + i][num6 - 1] + input[inputRow + i][num6 + 2] + input[inputRow + i + 1][num7 - 1] + input[inputRow + i + 1][num7 + 2];
				num11 += num11;
				num11 += input[inputRow + i - 1][num8 - 1] + input[inputRow + i - 1][num8 + 2] + input[inputRow + i + 2][num9 - 1] + input[inputRow + i + 2][num9 + 2];
				num10 = num10 * num2 + num11 * num3;
				output[outputRow + num4][num5] = (byte)((num10 + 32768) >> 16);
				num5++;
				num6 += 2;
				num7 += 2;
				num8 += 2;
				num9 += 2;
				num12--;
			}
			// The last column likewise reuses offset +1 in place of offset +2 on the right.
			num10 = input[inputRow + i][num6] + input[inputRow + i][num6 + 1] + input[inputRow + i + 1][num7] + input[inputRow + i + 1][num7 + 1];
			num11 = input[inputRow + i - 1][num8] + input[inputRow + i - 1][num8 + 1] + input[inputRow + i + 2][num9] + input[inputRow + i + 2][num9 + 1] + input[inputRow + i][num6 - 1] + input[inputRow + i][num6 + 1] + input[inputRow + i + 1][num7 - 1] + input[inputRow + i + 1][num7 + 1];
			num11 += num11;
			num11 += input[inputRow + i - 1][num8 - 1] + input[inputRow + i - 1][num8 + 1] + input[inputRow + i + 2][num9 - 1] + input[inputRow + i + 2][num9 + 1];
			num10 = num10 * num2 + num11 * num3;
			output[outputRow + num4][num5] = (byte)((num10 + 32768) >> 16);
			i += 2;
			num4++;
		}
	}

	private void FullSizeSmoothDownsample(int componentIndex, byte[][] input, int inputRow, byte[][] output, int outputRow)
	{
		RegionCell component = header.oqw()[componentIndex];
		int num = component.DestLeft() * component.columns;
		ExpandRightEdge(input, inputRow - 1, header.ZA + 2, header.jbn, num);
		// The centre weight num2 plus eight neighbours at num3 sums to 65536, so W = 0 leaves each
		// sample unchanged.
		int num2 = 65536 - header.W * 512;
		int num3 = header.W * 64;
		for (int i = 0; i < header.ZA; i++)
		{
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7 = 0;
			// num8 and num10 are column sums of the samples above, below and at the centre. The
			// neighbour total is the left sum, plus the centre sum minus the centre sample, plus
			// the right sum. At both ends the edge column's own sum is reused for the missing
			// side.
			int num8 = input[inputRow + i - 1][num6] + input[inputRow + i + 1][num7] + input[inputRow + i][num5];
			num6++;
			num7++;
			int num9 = input[inputRow + i][num5];
			num5++;
			int num10 = input[inputRow + i - 1][num6] + input[inputRow + i + 1][num7] + input[inputRow + i][num5];
			int num11 = num8 + (num8 - num9) + num10;
			num9 = num9 * num2 + num11 * num3;
			output[outputRow + i][num4] = (byte)((num9 + 32768) >> 16);
			num4++;
			int num12 = num8;
			num8 = num10;
			int num13 = num - 2;
			while (num13 > 0)
			{
				num9 = input[inputRow + i][num5];
				num5++;
				num6++;
				num7++;
				num10 = input[inputRow + i - 1][num6] + input[inputRow + i + 1][num7] + input[inputRow + i][num5];
				num11 = num12 + (num8 - num9) + num10;
				num9 = num9 * num2 + num11 * num3;
				output[outputRow + i][num4] = (byte)((num9 + 32768) >> 16);
				num4++;
				num12 = num8;
				num8 = num10;
				num13--;
			}
			num9 = input[inputRow + i][num5];
			num11 = num12 + (num8 - num9) + num8;
			num9 = num9 * num2 + num11 * num3;
			output[outputRow + i][num4] = (byte)((num9 + 32768) >> 16);
		}
	}

	private static void ExpandRightEdge(byte[][] rows, int firstRow, int rowCount, int inputColumns, int outputColumns)
	{
		// Copies the last real column into the padding: inputColumns 5 and outputColumns 8 set
		// columns 5–7 to column 4's value. Nothing changes when the output is not wider.
		int num = outputColumns - inputColumns;
		if (num <= 0)
		{
			return;
		}
		for (int i = firstRow; i < firstRow + rowCount; i++)
		{
			byte b = rows[i][inputColumns - 1];
			for (int j = 0; j < num; j++)
			{
				rows[i][inputColumns + j] = b;
			}
		}
	}
}
