/// <summary>
/// Converts rows of Y, Cb and Cr samples into interleaved three-byte pixels, each chroma sample
/// feeding two adjacent pixels. Channel offsets come from 256-entry tables in 16.16 fixed point,
/// built from the standard JPEG YCbCr coefficients or from twice those in Extended mode. Green adds
/// two table entries and then shifts right by 16. When context.bA is 2, one chroma row serves luma
/// rows 2n and 2n+1. If only one output slot remains, the second row goes to spareRow, is copied
/// out first on the next call, and only then does inputRow advance. Process resets the spare flag
/// and rowsLeft.
/// </summary>
internal sealed class YCbCrToRgbConverter : ScalerBase
{
	private DeviceContext context;

	private bool upsampleRows;

	private int[] crToRed;

	private int[] cbToBlue;

	private int[] crToGreen;

	private int[] cbToGreen;

	private byte[] spareRow;

	private bool hasSpareRow;

	private int rowWidth;

	private int rowsLeft;

	public YCbCrToRgbConverter(DeviceContext context)
	{
		this.context = context;
		this.isDirty = false;
		this.rowWidth = context.H * context.c;
		if (context.bA == 2)
		{
			this.upsampleRows = true;
			this.spareRow = new byte[this.rowWidth];
		}
		else
		{
			this.upsampleRows = false;
		}
		if (context.bpo == sm.Extended)
		{
			this.BuildDoubledTables();
			return;
		}
		this.BuildTables();
	}

	public override void Process()
	{
		this.hasSpareRow = false;
		this.rowsLeft = this.context.q;
	}

	public override void ProcessBatch(RowBuffer[] input, ref int inputRow, int inputLimit, byte[][] output, ref int outputRow, int outputLimit)
	{
		if (this.upsampleRows)
		{
			this.ConvertUpsampled(input, ref inputRow, output, ref outputRow, outputLimit);
			return;
		}
		this.ConvertRow(input, ref inputRow, output, ref outputRow);
	}

	private void ConvertRow(RowBuffer[] input, ref int inputRow, byte[][] output, ref int outputRow)
	{
		this.ConvertSingleRow(input, inputRow, output, outputRow);
		outputRow++;
		inputRow++;
	}

	private void ConvertUpsampled(RowBuffer[] input, ref int inputRow, byte[][] output, ref int outputRow, int outputLimit)
	{
		int num;
		if (this.hasSpareRow)
		{
			BitmapOps.Z(new byte[][]
			{
				this.spareRow
			}, 0, output, outputRow, 1, this.rowWidth);
			num = 1;
			this.hasSpareRow = false;
		}
		else
		{
			num = 2;
			if (num > this.rowsLeft)
			{
				num = this.rowsLeft;
			}
			outputLimit -= outputRow;
			if (num > outputLimit)
			{
				num = outputLimit;
			}
			byte[][] array = new byte[2][];
			array[0] = output[outputRow];
			if (num > 1)
			{
				array[1] = output[outputRow + 1];
			}
			else
			{
				array[1] = this.spareRow;
				this.hasSpareRow = true;
			}
			this.ConvertRowPair(input, inputRow, array);
		}
		outputRow += num;
		this.rowsLeft -= num;
		if (!this.hasSpareRow)
		{
			inputRow++;
		}
	}

	private void ConvertSingleRow(RowBuffer[] input, int inputRow, byte[][] output, int outputRow)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		int num4 = 0;
		byte[] array = this.context.eA;
		int mA = this.context.mA;
		byte[] array2 = input[0][inputRow];
		byte[] array3 = input[1][inputRow];
		byte[] array4 = input[2][inputRow];
		int h = this.context.H;
		for (int i = h >> 1; i > 0; i--)
		{
			int num5 = (int)array3[num2++];
			int num6 = (int)array4[num3++];
			int num7 = this.crToRed[num6];
			int num8 = this.cbToGreen[num5] + this.crToGreen[num6] >> 16;
			int num9 = this.cbToBlue[num5];
			int num10 = (int)array2[num];
			num++;
			output[outputRow][num4] = array[mA + num10 + num7];
			output[outputRow][num4 + 1] = array[mA + num10 + num8];
			output[outputRow][num4 + 2] = array[mA + num10 + num9];
			num4 += 3;
			num10 = (int)array2[num];
			num++;
			output[outputRow][num4] = array[mA + num10 + num7];
			output[outputRow][num4 + 1] = array[mA + num10 + num8];
			output[outputRow][num4 + 2] = array[mA + num10 + num9];
			num4 += 3;
		}
		if ((this.context.H & 1) != 0)
		{
			int num11 = (int)array3[num2];
			int num12 = (int)array4[num3];
			int num13 = this.crToRed[num12];
			int num14 = this.cbToGreen[num11] + this.crToGreen[num12] >> 16;
			int num15 = this.cbToBlue[num11];
			int num16 = (int)array2[num];
			output[outputRow][num4] = array[mA + num16 + num13];
			output[outputRow][num4 + 1] = array[mA + num16 + num14];
			output[outputRow][num4 + 2] = array[mA + num16 + num15];
		}
	}

	private void ConvertRowPair(RowBuffer[] input, int inputRow, byte[][] output)
	{
		int num = inputRow * 2;
		int num2 = 0;
		int num3 = inputRow * 2 + 1;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		int num8 = 0;
		byte[] array = this.context.eA;
		int mA = this.context.mA;
		byte[] array2 = input[0][num];
		byte[] array3 = input[0][num3];
		byte[] array4 = input[1][inputRow];
		byte[] array5 = input[2][inputRow];
		int h = this.context.H;
		for (int i = h >> 1; i > 0; i--)
		{
			int num9 = (int)array4[num5++];
			int num10 = (int)array5[num6++];
			int num11 = this.crToRed[num10];
			int num12 = this.cbToGreen[num9] + this.crToGreen[num10] >> 16;
			int num13 = this.cbToBlue[num9];
			int num14 = (int)array2[num2++];
			output[0][num7] = array[mA + num14 + num11];
			output[0][num7 + 1] = array[mA + num14 + num12];
			output[0][num7 + 2] = array[mA + num14 + num13];
			num7 += 3;
			num14 = (int)array2[num2++];
			output[0][num7] = array[mA + num14 + num11];
			output[0][num7 + 1] = array[mA + num14 + num12];
			output[0][num7 + 2] = array[mA + num14 + num13];
			num7 += 3;
			num14 = (int)array3[num4++];
			output[1][num8] = array[mA + num14 + num11];
			output[1][num8 + 1] = array[mA + num14 + num12];
			output[1][num8 + 2] = array[mA + num14 + num13];
			num8 += 3;
			num14 = (int)array3[num4++];
			output[1][num8] = array[mA + num14 + num11];
			output[1][num8 + 1] = array[mA + num14 + num12];
			output[1][num8 + 2] = array[mA + num14 + num13];
			num8 += 3;
		}
		if ((this.context.H & 1) != 0)
		{
			int num15 = (int)array4[num5];
			int num16 = (int)array5[num6];
			int num17 = this.crToRed[num16];
			int num18 = this.cbToGreen[num15] + this.crToGreen[num16] >> 16;
			int num19 = this.cbToBlue[num15];
			int num20 = (int)array2[num2];
			output[0][num7] = array[mA + num20 + num17];
			output[0][num7 + 1] = array[mA + num20 + num18];
			output[0][num7 + 2] = array[mA + num20 + num19];
			num20 = (int)array3[num4];
			output[1][num8] = array[mA + num20 + num17];
			output[1][num8 + 1] = array[mA + num20 + num18];
			output[1][num8 + 2] = array[mA + num20 + num19];
		}
	}

	private void BuildTables()
	{
		this.crToRed = new int[256];
		this.cbToBlue = new int[256];
		this.crToGreen = new int[256];
		this.cbToGreen = new int[256];
		int num = 0;
		int num2 = -128;
		while (num <= 255)
		{
			this.crToRed[num] = YCbCrToRgbConverter.Fix(1.402) * num2 + 32768 >> 16;
			this.cbToBlue[num] = YCbCrToRgbConverter.Fix(1.772) * num2 + 32768 >> 16;
			this.crToGreen[num] = -YCbCrToRgbConverter.Fix(0.714136286) * num2;
			this.cbToGreen[num] = -YCbCrToRgbConverter.Fix(0.344136286) * num2 + 32768;
			num++;
			num2++;
		}
	}

	private void BuildDoubledTables()
	{
		this.crToRed = new int[256];
		this.cbToBlue = new int[256];
		this.crToGreen = new int[256];
		this.cbToGreen = new int[256];
		int num = 0;
		int num2 = -128;
		while (num <= 255)
		{
			this.crToRed[num] = YCbCrToRgbConverter.Fix(2.804) * num2 + 32768 >> 16;
			this.cbToBlue[num] = YCbCrToRgbConverter.Fix(3.544) * num2 + 32768 >> 16;
			this.crToGreen[num] = -YCbCrToRgbConverter.Fix(1.428272572) * num2;
			this.cbToGreen[num] = -YCbCrToRgbConverter.Fix(0.688272572) * num2 + 32768;
			num++;
			num2++;
		}
	}

	private static int Fix(double value)
	{
		return (int)(value * 65536.0 + 0.5);
	}
}
