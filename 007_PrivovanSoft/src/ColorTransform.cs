/*
 * Converts three channels of integer or float samples into three output channels. Each input
 * sample is clamped and looked up in its channel's curve table, and the results go into
 * per-instance scratch float buffers. Those three buffers are combined through a 3×3 matrix whose
 * rows are pre-scaled to integer table indices. Each product is then rounded, clamped and mapped
 * through one shared companding table. The constructor builds the curves, matrix and table once,
 * and ConvertIndexed and ConvertFloat reuse them and the scratch buffers on every call, so calls
 * on one instance share that buffer state.
 */
using System;

internal sealed class ColorTransform
{
	private static readonly string LineBreak;

	/// <summary>
	/// Row-major 3×3 coefficients: entry 3*i+j weights linear input channel j when producing output
	/// channel i, already multiplied by maxValues[i] so the sum lands directly in the companding
	/// table's index space.
	/// </summary>
	private double[] matrix;

	/// <summary>
	/// One output lookup shared by all three output channels, built from maxValues[0] alone.
	/// </summary>
	private CompandingTable gammaTable;

	/// <summary>
	/// Largest valid sample per channel; inputs are clamped to [0, maxValues[c]] before the curve
	/// lookup.
	/// </summary>
	private int[] maxValues;

	/// <summary>
	/// Per-channel shift values; in this class they are read only by ToString.
	/// </summary>
	private int[] shifts;

	/// <summary>
	/// Scratch linear buffers, one per channel, packed densely as width*height; reallocated only
	/// when a call needs more room, otherwise reused as they are.
	/// </summary>
	private float[][] buffers;

	/// <summary>
	/// Per-channel input curves, resampled to maxValues[c] + 1 points in the constructor.
	/// </summary>
	private ResampledBase[] curves = new ResampledBase[3];

	/// <summary>
	/// Channel positions used to pick primaries, buffers and targets; the static constructor sets
	/// them to 0, 1 and 2.
	/// </summary>
	private static readonly int FirstChannel;

	private static readonly int SecondChannel;

	private static readonly int ThirdChannel;

	/// <summary>
	/// Accepts only a definition whose GetMode() returns 1; anything else throws ArgumentException
	/// before any field is set. maxValues and shifts are kept by reference and must hold at least
	/// three entries.
	/// </summary>
	public ColorTransform(FontMetrics definition, int[] maxValues, int[] shifts)
	{
		if (definition.GetMode() != 1)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1352119597));
		}
		this.maxValues = maxValues;
		this.shifts = shifts;
		for (int i = 0; i < 3; i++)
		{
			this.curves[i] = ResampledBase.Create(definition.Curves[i], maxValues[i] + 1);
		}
		this.matrix = this.BuildMatrix(definition, maxValues);
		// Both size arguments are maxValues[0]; the five trailing constants are passed through
		// unchanged.
		this.gammaTable = CompandingTable.Create(maxValues[0], maxValues[0], 0.0031308, 12.92, 1.055, 0.4166666666666667, 0.055);
	}

	public override string ToString()
	{
		// Builds a nested text dump: a header, then an indented body holding the companding
		// constants, the max values and shifts joined by a separator, the three curves, the matrix
		// row by row and the gamma table, closed with brackets.
		System.Text.StringBuilder result = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1352125168));
		System.Text.StringBuilder body = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1352114549));
		body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125140)).Append(Convert.ToString(0.4166666666666667));
		body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125098)).Append(Convert.ToString(1.055));
		body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125059)).Append(Convert.ToString(0.055));
		body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125087)).Append(Convert.ToString(this.maxValues[0])).Append(EmbeddedStrings.GetString(-1352013694))
			.Append(Convert.ToString(this.maxValues[1]))
			.Append(EmbeddedStrings.GetString(-1352013694))
			.Append(Convert.ToString(this.maxValues[2]));
		body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125043)).Append(Convert.ToString(this.shifts[0])).Append(EmbeddedStrings.GetString(-1352013694))
			.Append(Convert.ToString(this.shifts[1]))
			.Append(EmbeddedStrings.GetString(-1352013694))
			.Append(Convert.ToString(this.shifts[2]));
		body.Append(LineBreak).Append(LineBreak).Append(EmbeddedStrings.GetString(-1352125001))
			.Append(LineBreak)
			.Append(ExtraChunkReader.Indent(EmbeddedStrings.GetString(-1352114549), EmbeddedStrings.GetString(-1352125016) + this.curves[0].ToString()))
			.Append(LineBreak)
			.Append(ExtraChunkReader.Indent(EmbeddedStrings.GetString(-1352114549), EmbeddedStrings.GetString(-1352124969) + this.curves[1].ToString()))
			.Append(LineBreak)
			.Append(ExtraChunkReader.Indent(EmbeddedStrings.GetString(-1352114549), EmbeddedStrings.GetString(-1352124990) + this.curves[2].ToString()));
		body.Append(LineBreak).Append(LineBreak).Append(EmbeddedStrings.GetString(-1352124943));
		for (int i = 0; i < 3; i++)
		{
			body.Append(LineBreak).Append(EmbeddedStrings.GetString(-1352114549));
			for (int j = 0; j < 3; j++)
			{
				body.Append(this.matrix[3 * i + j].ToString() + EmbeddedStrings.GetString(-1352124960));
			}
		}
		body.Append(']');
		body.Append(LineBreak).Append(LineBreak).Append(this.gammaTable.ToString());
		result.Append(ExtraChunkReader.Indent(EmbeddedStrings.GetString(-1352114549), body)).Append(']');
		return result.Append(']').ToString();
	}

	/// <summary>
	/// Each column j applies one fixed coefficient set to primary j's XYZ, and each row i is then
	/// scaled by maxValues[i]. For example, with maxValues[0] = 255 and a first primary of (0.4,
	/// 0.2, 0.02), entry 0 is 255 × (3.1337×0.4 − 1.6173×0.2 − 0.4907×0.02) ≈ 234.7.
	/// </summary>
	private double[] BuildMatrix(FontMetrics definition, int[] maxValues)
	{
		double firstX = PdfBoundsValue.ToDouble(definition.Primaries[FirstChannel].X);
		double secondX = PdfBoundsValue.ToDouble(definition.Primaries[SecondChannel].X);
		double thirdX = PdfBoundsValue.ToDouble(definition.Primaries[ThirdChannel].X);
		double firstY = PdfBoundsValue.ToDouble(definition.Primaries[FirstChannel].Y);
		double secondY = PdfBoundsValue.ToDouble(definition.Primaries[SecondChannel].Y);
		double thirdY = PdfBoundsValue.ToDouble(definition.Primaries[ThirdChannel].Y);
		double firstZ = PdfBoundsValue.ToDouble(definition.Primaries[FirstChannel].Z);
		double secondZ = PdfBoundsValue.ToDouble(definition.Primaries[SecondChannel].Z);
		double thirdZ = PdfBoundsValue.ToDouble(definition.Primaries[ThirdChannel].Z);
		return new double[9]
		{
			maxValues[0] * (3.1337 * firstX + -1.6173 * firstY + -0.4907 * firstZ),
			maxValues[0] * (3.1337 * secondX + -1.6173 * secondY + -0.4907 * secondZ),
			maxValues[0] * (3.1337 * thirdX + -1.6173 * thirdY + -0.4907 * thirdZ),
			maxValues[1] * (-0.9785 * firstX + 1.9162 * firstY + 0.0334 * firstZ),
			maxValues[1] * (-0.9785 * secondX + 1.9162 * secondY + 0.0334 * secondZ),
			maxValues[1] * (-0.9785 * thirdX + 1.9162 * thirdY + 0.0334 * thirdZ),
			maxValues[2] * (0.072 * firstX + -0.229 * firstY + 1.4056 * firstZ),
			maxValues[2] * (0.072 * secondX + -0.229 * secondY + 1.4056 * secondZ),
			maxValues[2] * (0.072 * thirdX + -0.229 * thirdY + 1.4056 * thirdZ)
		};
	}

	/// <summary>
	/// Height and width come from source[0].Offset and source[0].Length, and all three channels are
	/// taken to share that window size. Each target array is reused if it is long enough for the
	/// matching source data. Otherwise it is replaced and written back through WriteValue, so
	/// callers must re-read the target after the call.
	/// </summary>
	public void ConvertIndexed(ChannelState[] source, ChannelState[] target)
	{
		int channel;
		int index;
		int[][] sourceData = new int[3][];
		int[][] targetData = new int[3][];
		int height = source[0].Offset;
		int width = source[0].Length;
		// Grows the scratch buffers only; a smaller image reuses the larger buffers and fills just
		// the first width*height entries.
		if (this.buffers == null || this.buffers[0].Length < width * height)
		{
			float[][] newBuffers = new float[3][];
			for (channel = 0; channel < 3; channel++)
			{
				newBuffers[channel] = new float[width * height];
			}
			this.buffers = newBuffers;
		}
		for (channel = 0; channel < 3; channel++)
		{
			// The raw source array is read here only to size the target; Linearize reads the
			// source again itself.
			sourceData[channel] = (int[])((SampleFormat)source[channel]).ReadValue();
			targetData[channel] = (int[])((SampleFormat)target[channel]).ReadValue();
			if (targetData[channel] == null || targetData[channel].Length < sourceData[channel].Length)
			{
				targetData[channel] = new int[sourceData[channel].Length];
				target[channel].WriteValue(targetData[channel]);
			}
			ColorTransform.Linearize(source[channel], this.buffers[channel], this.maxValues[channel], this.curves[channel]);
		}
		float[] first = this.buffers[FirstChannel];
		float[] second = this.buffers[SecondChannel];
		float[] third = this.buffers[ThirdChannel];
		int[] firstTarget = targetData[FirstChannel];
		int[] secondTarget = targetData[SecondChannel];
		int[] thirdTarget = targetData[ThirdChannel];
		int[] table = this.gammaTable.Entries;
		index = 0;
		// index runs continuously over the packed buffers, and rowEnd advances it by one row of
		// width at a time.
		for (int row = 0; row < source[0].Offset; row++)
		{
			for (int rowEnd = index + source[0].Length; index < rowEnd; index++)
			{
				double x = first[index];
				double y = second[index];
				double z = third[index];
				// Adding 0.5 then truncating rounds non-negative results to the nearest index,
				// e.g. 12.6 becomes 13. Anything below 0 maps to table[0], and anything at or past
				// the end maps to the last entry.
				int value = (int)(this.matrix[0] * x + this.matrix[1] * y + this.matrix[2] * z + 0.5);
				if (value < 0)
				{
					firstTarget[index] = table[0];
				}
				else if (value >= table.Length)
				{
					firstTarget[index] = table[table.Length - 1];
				}
				else
				{
					firstTarget[index] = table[value];
				}
				value = (int)(this.matrix[3] * x + this.matrix[4] * y + this.matrix[5] * z + 0.5);
				if (value < 0)
				{
					secondTarget[index] = table[0];
				}
				else if (value >= table.Length)
				{
					secondTarget[index] = table[table.Length - 1];
				}
				else
				{
					secondTarget[index] = table[value];
				}
				value = (int)(this.matrix[6] * x + this.matrix[7] * y + this.matrix[8] * z + 0.5);
				if (value < 0)
				{
					thirdTarget[index] = table[0];
				}
				else if (value >= table.Length)
				{
					thirdTarget[index] = table[table.Length - 1];
				}
				else
				{
					thirdTarget[index] = table[value];
				}
			}
		}
	}

	/// <summary>
	/// Same pipeline as ConvertIndexed for float sample arrays; the companding table still yields
	/// integers, which are stored into the float target arrays.
	/// </summary>
	public void ConvertFloat(FloatMatrix[] source, FloatMatrix[] target)
	{
		int channel;
		int index;
		float[][] sourceData = new float[3][];
		float[][] targetData = new float[3][];
		int height = source[0].Offset;
		int width = source[0].Length;
		if (this.buffers == null || this.buffers[0].Length < width * height)
		{
			float[][] newBuffers = new float[3][];
			for (channel = 0; channel < 3; channel++)
			{
				newBuffers[channel] = new float[width * height];
			}
			this.buffers = newBuffers;
		}
		for (channel = 0; channel < 3; channel++)
		{
			sourceData[channel] = (float[])((SampleFormat)source[channel]).ReadValue();
			targetData[channel] = (float[])((SampleFormat)target[channel]).ReadValue();
			if (targetData[channel] == null || targetData[channel].Length < sourceData[channel].Length)
			{
				targetData[channel] = new float[sourceData[channel].Length];
				target[channel].WriteValue(targetData[channel]);
			}
			ColorTransform.Linearize(source[channel], this.buffers[channel], (float)this.maxValues[channel], this.curves[channel]);
		}
		int[] table = this.gammaTable.Entries;
		index = 0;
		for (int row = 0; row < source[0].Offset; row++)
		{
			for (int rowEnd = index + source[0].Length; index < rowEnd; index++)
			{
				// Reads the scratch buffers by channel index directly rather than through locals;
				// the rounding and clamping match the integer path.
				int value = (int)(this.matrix[0] * this.buffers[FirstChannel][index] + this.matrix[1] * this.buffers[SecondChannel][index] + this.matrix[2] * this.buffers[ThirdChannel][index] + 0.5);
				if (value < 0)
				{
					targetData[0][index] = table[0];
				}
				else if (value >= table.Length)
				{
					targetData[0][index] = table[table.Length - 1];
				}
				else
				{
					targetData[0][index] = table[value];
				}
				value = (int)(this.matrix[3] * this.buffers[FirstChannel][index] + this.matrix[4] * this.buffers[SecondChannel][index] + this.matrix[5] * this.buffers[ThirdChannel][index] + 0.5);
				if (value < 0)
				{
					targetData[1][index] = table[0];
				}
				else if (value >= table.Length)
				{
					targetData[1][index] = table[table.Length - 1];
				}
				else
				{
					targetData[1][index] = table[value];
				}
				value = (int)(this.matrix[6] * this.buffers[FirstChannel][index] + this.matrix[7] * this.buffers[SecondChannel][index] + this.matrix[8] * this.buffers[ThirdChannel][index] + 0.5);
				if (value < 0)
				{
					targetData[2][index] = table[0];
				}
				else if (value >= table.Length)
				{
					targetData[2][index] = table[table.Length - 1];
				}
				else
				{
					targetData[2][index] = table[value];
				}
			}
		}
	}

	/// <summary>
	/// Walks the channel's window: Offset rows starting at Stride, and Length columns starting at
	/// Channels. The source position is Padding + (row − Stride) × Depth + (column − Channels), so
	/// with Padding 10 and Depth 8 the second row and second column read index 19. Output is
	/// written densely, which drops the row pitch. Samples above maxValue clamp to maxValue and
	/// negatives to 0 before indexing the curve table.
	/// </summary>
	private static void Linearize(ChannelState channel, float[] output, int maxValue, ResampledBase curve)
	{
		int row;
		int column;
		int sample;
		int[] data = (int[])((SampleFormat)channel).ReadValue();
		float[] table = curve.Table;
		int position = 0;
		for (row = channel.Stride; row < channel.Stride + channel.Offset; row++)
		{
			for (column = channel.Channels; column < channel.Channels + channel.Length; column++)
			{
				int index = channel.Padding + (row - channel.Stride) * channel.Depth + (column - channel.Channels);
				if (data[index] > maxValue)
				{
					sample = maxValue;
				}
				else if (data[index] < 0)
				{
					sample = 0;
				}
				else
				{
					sample = data[index];
				}
				output[position++] = table[sample];
			}
		}
	}

	/// <summary>
	/// Float counterpart: clamping happens in float and the cast to int truncates, so a sample of
	/// 3.7 looks up table[3].
	/// </summary>
	private static void Linearize(FloatMatrix channel, float[] output, float maxValue, ResampledBase curve)
	{
		int row;
		int column;
		float[] data = (float[])((SampleFormat)channel).ReadValue();
		float[] table = curve.Table;
		int position = 0;
		for (row = channel.Stride; row < channel.Stride + channel.Offset; row++)
		{
			for (column = channel.Channels; column < channel.Channels + channel.Length; column++)
			{
				int index = channel.Padding + (row - channel.Stride) * channel.Depth + (column - channel.Channels);
				float sample;
				if (data[index] > maxValue)
				{
					sample = maxValue;
				}
				else if (data[index] < 0f)
				{
					sample = 0f;
				}
				else
				{
					sample = data[index];
				}
				output[position++] = table[(int)sample];
			}
		}
	}

	static ColorTransform()
	{
		LineBreak = Environment.NewLine;
		FirstChannel = 0;
		SecondChannel = 1;
		ThirdChannel = 2;
	}
}
