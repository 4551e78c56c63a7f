/*
 * Evaluates a sampled function: a grid of stored samples, indexed by one or more inputs, yields
 * several outputs with multilinear interpolation between grid points. The constructor reads every
 * sample from the dictionary's stream at the declared bit depth and normalizes it to the range 0
 * to 1. Transform maps each input through its bounds and scale pair to a fractional grid position,
 * interpolates each output, and then maps the result through a bias pair and clamps it to the
 * output bounds. Create reuses an existing instance for a dictionary through GetOrCreate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SampledGrid : PathElement
{
	/// <summary>
	/// Reads fields of a given bit width from a byte array, taking bits within a byte starting at
	/// the lowest one, and returns 0 once the data is exhausted.
	/// </summary>
	private sealed class BitReader
	{
		private byte[] data;

		private int position;

		private int bitOffset;

		public BitReader(byte[] data)
		{
			this.data = data;
			this.Reset();
		}

		public bool IsEnd()
		{
			return this.position >= this.data.Length;
		}

		public void Reset()
		{
			this.position = 0;
			this.bitOffset = 0;
		}

		public int ReadBits(int count)
		{
			if (this.IsEnd())
			{
				return 0;
			}
			int result;
			if (this.bitOffset + count <= 8)
			{
				// For example, from byte 0xB4, a 4-bit read gives 0x4 and the next 4-bit read
				// gives 0xB; after 8 bits the position moves to the next byte.
				result = (this.data[this.position] >> this.bitOffset) & ((1 << count) - 1);
				this.bitOffset += count;
				if (this.bitOffset > 7)
				{
					this.bitOffset = 0;
					this.position++;
				}
			}
			else
			{
				// A field that crosses a byte boundary starts with the remaining high bits of the
				// current byte, appends whole bytes, and ends with the low bits of the last byte.
				// Past the end of the data, the missing bits are left out rather than zero-filled.
				result = this.data[this.position] >> this.bitOffset;
				count -= 8 - this.bitOffset;
				this.bitOffset = 0;
				this.position++;
				for (; count > 8 && !this.IsEnd(); count -= 8)
				{
					result = (result << 8) | ReadByte();
				}
				if (count > 0 && !this.IsEnd())
				{
					result = (result << count) | (this.data[this.position] & ((1 << count) - 1));
					this.bitOffset = count;
				}
			}
			return result;
		}

		public int ReadByte()
		{
			if (!this.IsEnd())
			{
				this.bitOffset = 0;
				// Returns the whole byte at the current position, even if some of its bits were
				// already read, and resets the bit offset.
				return (int)this.data[this.position++];
			}
			return 0;
		}
	}

	private readonly double[] samples;

	private SampledGrid(HashDictionary dictionary)
		: base(dictionary)
	{
		// The sample count is the number of outputs times the product of the grid sizes of all
		// inputs; for example, 3 outputs over a 2x4 grid give 24 samples.
		int[] array = this.GetPointCount();
		int num = GetDimension();
		int num2 = base.GetPointCount();
		for (int i = 0; i < num2; i++)
		{
			num *= array[i];
		}
		this.samples = new double[num];
		using Stream stream = dictionary.GetEmpty().Z(StreamMode.Z, StreamAccess.Z);
		byte[] array2 = new byte[stream.Length];
		stream.Read(array2, 0, array2.Length);
		SampledGrid.BitReader c = new SampledGrid.BitReader(array2);
		int num3 = this.ReadBitDepth();
		// Reading stops at the end of the data and leaves the remaining samples at 0, and so does
		// an unlisted bit depth. Each value is divided by the largest value of its width. Samples
		// of 16, 24 and 32 bits are assembled most significant byte first.
		for (int j = 0; j < num; j++)
		{
			if (c.IsEnd())
			{
				break;
			}
			double num4 = 0.0;
			switch (num3)
			{
			case 1:
				num4 = c.ReadBits(1);
				break;
			case 2:
				num4 = c.ReadBits(2) / 3f;
				break;
			case 4:
				num4 = c.ReadBits(4) / 15f;
				break;
			case 8:
				num4 = c.ReadByte() / 255f;
				break;
			case 12:
				num4 = c.ReadBits(12) / 4095f;
				break;
			case 16:
				num4 = ((c.ReadByte() << 8) | c.ReadByte()) / 65535f;
				break;
			case 24:
				num4 = ((c.ReadByte() << 16) | (c.ReadByte() << 8) | c.ReadByte()) / 1.6777215E+07f;
				break;
			case 32:
				num4 = (uint)((c.ReadByte() << 24) | (c.ReadByte() << 16) | (c.ReadByte() << 8) | c.ReadByte()) / 4.2949673E+09f;
				break;
			}
			this.samples[j] = num4;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bH GetSegmentKind()
	{
		return bH.Z;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetDimension()
	{
		// The output count is half the length of this array, because the array holds a pair of
		// bounds per output.
		return ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.NR, new ValueKind[] { ValueKind.Array })).Count / 2;
	}

	public new int[] GetPointCount()
	{
		return ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.yC, new ValueKind[] { ValueKind.Array }))
			.Select(node => ((IntegerValue)node).GetEmpty())
			.ToArray();
	}

	public int ReadBitDepth()
	{
		return ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Nh, new ValueKind[] { ValueKind.Number })).GetEmpty();
	}

	public new int GetCoordinates()
	{
		return DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(this), Symbol.nL, IntegerValue.Create(1)).GetEmpty();
	}

	public double[] GetScales()
	{
		NodeList2 scales = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.gB, true, new ValueKind[] { ValueKind.Array });
		if (scales != null)
		{
			return scales.Select(node => ((NumericValue)node).GetEmpty()).ToArray();
		}
		// Without an explicit array, each input gets the pair 0 and size-1; for example, sizes
		// [2,5] give [0,1,0,4].
		int[] array = this.GetPointCount();
		double[] array2 = new double[array.Length * 2];
		int num = 1;
		int[] array3 = array;
		foreach (int num2 in array3)
		{
			array2[num] = num2 - 1;
			num += 2;
		}
		return array2;
	}

	public double[] GetBiases()
	{
		NodeList2 biases = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.vg, true, new ValueKind[] { ValueKind.Array });
		if (biases != null)
		{
			return biases.Select(node => ((NumericValue)node).GetEmpty()).ToArray();
		}
		// Without explicit values, this falls back to the same base array that Transform uses as
		// output bounds.
		return base.GetCoordinates();
	}

	/// <summary>
	/// Interpolates recursively across dimensions. At each dimension it combines the lower and
	/// upper neighbours along that axis, and at dimension 0 it reads the samples directly, which
	/// makes 2^n reads for n inputs. offset carries the flat index built so far.
	/// </summary>
	private double InterpolateCell(int[] strides, int[] lower, int[] upper, double[] fractions, int dimension, int offset)
	{
		int num = lower[dimension] * strides[dimension] + offset;
		int num2 = upper[dimension] * strides[dimension] + offset;
		double num3;
		double num4;
		if (dimension == 0)
		{
			num3 = this.samples[num];
			num4 = this.samples[num2];
		}
		else
		{
			num3 = this.InterpolateCell(strides, lower, upper, fractions, dimension - 1, num);
			num4 = this.InterpolateCell(strides, lower, upper, fractions, dimension - 1, num2);
		}
		return num3 + (num4 - num3) * fractions[dimension];
	}

	public override double[] Transform(double[] input)
	{
		int num = base.GetPointCount();
		int num2 = GetDimension();
		int[] array = new int[num];
		int[] array2 = new int[num];
		double[] array3 = new double[num];
		double[] array4 = new double[num2];
		double[] array5 = GetPointValues();
		double[] array6 = base.GetCoordinates();
		double[] array7 = GetScales();
		double[] array8 = GetBiases();
		int[] array9 = this.GetPointCount();
		for (int i = 0; i < num; i++)
		{
			// Each input is clamped to its bounds, mapped linearly onto its scale pair, clamped to
			// the grid range 0 to size-1, and split into floor, ceiling and fraction; for example,
			// 2.3 gives 2, 3 and 0.3.
			double num3 = PathElement.Clamp(input[i], array5[i * 2], array5[i * 2 + 1]);
			double num4 = PathElement.Interpolate(num3, array5[i * 2], array5[i * 2 + 1], array7[i * 2], array7[i * 2 + 1]);
			double num5 = PathElement.Clamp(num4, 0.0, array9[i] - 1);
			array[i] = (int)Math.Floor(num5);
			array2[i] = (int)Math.Ceiling(num5);
			array3[i] = num5 - (double)array[i];
		}
		int[] array10 = new int[num];
		// Strides into the flat sample array: the first input steps by the output count, and each
		// later input by the previous stride times the previous grid size. For example, 3 outputs
		// on a 2x4 grid give strides 3 and 6.
		array10[0] = num2;
		for (int j = 1; j < num; j++)
		{
			array10[j] = array10[j - 1] * array9[j - 1];
		}
		for (int k = 0; k < num2; k++)
		{
			// One and two inputs are interpolated inline; with more inputs, InterpolateCell starts
			// from the last dimension, using the output index k as the offset.
			if (num == 1)
			{
				double num6 = this.samples[array[0] * num2 + k];
				double num7 = this.samples[array2[0] * num2 + k];
				double num8 = num6 + (num7 - num6) * array3[0];
				// The interpolated value, which lies between 0 and 1, is mapped onto this output's
				// bias pair and then clamped to its output bounds.
				array4[k] = PathElement.Interpolate(num8, 0.0, 1.0, array8[k * 2], array8[k * 2 + 1]);
				array4[k] = PathElement.Clamp(array4[k], array6[k * 2], array6[k * 2 + 1]);
			}
			else if (num == 2)
			{
				int num9 = num2 * array9[0];
				double num10 = this.samples[array[0] * num2 + array[1] * num9 + k];
				double num11 = this.samples[array2[0] * num2 + array[1] * num9 + k];
				double num12 = this.samples[array[0] * num2 + array2[1] * num9 + k];
				double num13 = this.samples[array2[0] * num2 + array2[1] * num9 + k];
				double num14 = num10 + (num11 - num10) * array3[0];
				double num15 = num12 + (num13 - num12) * array3[0];
				double num16 = num14 + (num15 - num14) * array3[1];
				array4[k] = PathElement.Interpolate(num16, 0.0, 1.0, array8[k * 2], array8[k * 2 + 1]);
				array4[k] = PathElement.Clamp(array4[k], array6[k * 2], array6[k * 2 + 1]);
			}
			else
			{
				double num17 = this.InterpolateCell(array10, array, array2, array3, num - 1, k);
				array4[k] = PathElement.Interpolate(num17, 0.0, 1.0, array8[k * 2], array8[k * 2 + 1]);
				array4[k] = PathElement.Clamp(array4[k], array6[k * 2], array6[k * 2 + 1]);
			}
		}
		return array4;
	}

	public static SampledGrid Create(HashDictionary dictionary)
	{
		return ElementExtensions2.GetOrCreate<SampledGrid>(dictionary, () => new SampledGrid(dictionary));
	}
}
