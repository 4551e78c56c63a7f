/*
 * Builds a grid of samples from the ConfigSource stream of its dictionary and evaluates it by
 * multilinear interpolation between neighbouring grid points. The constructor sizes the sample
 * array from the grid sizes and the values per grid point, then decodes each sample at the
 * configured bit depth and divides it by the largest code for that depth. Evaluate turns each
 * input into a fractional grid position and blends the samples one dimension at a time. Each
 * blended value then passes through the GetOutputRanges pair and the tki() pair. The grid, bit
 * depth and range arrays are read from the dictionary again on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class InterpolatedLookupTable : bva
{
	/// <summary>
	/// Sample count is GetDimensionCount() times every grid size, e.g. 2 values per point on a 3 by
	/// 4 grid gives 24; the long product is checked after each factor so the array is never
	/// allocated too large.
	/// </summary>
	private InterpolatedLookupTable(ChainedHashMap a) : base(a) {
		var num1 = this.GetGridSizes();
		long total = this.GetDimensionCount();
		for (int index = this.tkh(); index-- > 0;) {
			int size = num1[index];
			if (size <= 0)
				throw new InvalidDataException("Sampled function grid size must be positive.");
			total *= size;
			if (total > int.MaxValue)
				throw new InvalidDataException("Sampled function table is too large.");
		}
		int num2 = (int) total;
		samples = new double[num2];
		// The whole stream is read into memory, and decoding stops at num2 samples or once e.pnf()
		// returns true, leaving any later samples at 0.0.
		using (Stream stream = a.ToKindObject().afrg(default(daa), default(ut))) {
			var numArray = new byte[stream.Length];
			stream.Read(numArray, 0, numArray.Length);
			var e = new InterpolatedLookupTable.BitReader(numArray);
			var num3 = GetBitDepth();
			for (int index = 0; index < num2 && !e.pnf(); ++index) {
				double num4 = 0.0;
				// Each depth divides by its largest code 2^n−1, e.g. 8-bit 128 gives 128/255 ≈
				// 0.502; the division runs in single precision before widening, and any other
				// depth leaves 0.0.
				switch (num3) {
				case 1:
					num4 = (double) e.pnf(1);
					break;
				case 2:
					num4 = e.pnf(2) / 3f;
					break;
				case 4:
					num4 = e.pnf(4) / 15f;
					break;
				case 8:
					num4 = e.akrf() / 255f;
					break;
				case 12:
					num4 = e.pnf(12) / 4095f;
					break;
				case 16:
					// C# evaluates operands left to right, so the first akrf() result is the most
					// significant byte; the 32-bit case uses uint so the top byte cannot make the
					// value negative.
					num4 = ((int) e.akrf() << 8 | (int) e.akrf()) / 65535f;
					break;
				case 24:
					num4 = ((int) e.akrf() << 16 | (int) e.akrf() << 8 | (int) e.akrf()) / 16777215f;
					break;
				case 32:
					num4 = ((uint) e.akrf() << 24 | (uint) e.akrf() << 16 | (uint) e.akrf() << 8 | (uint) e.akrf()) / 4294967295f;
					break;
				}
				samples[index] = num4;
			}
		}
	}

	public override dst GetOutputType() {
		return default(dst);
	}
	/// <summary>
	/// Halves the array length under pf.isp, e.g. 6 entries give 3, and an odd length drops the
	/// last entry.
	/// </summary>
	public override int GetDimensionCount() {
		return (((TokenArray) (PropertyLookup.acds(PropertyAccess.mfh((ChartNode) this), pf.isp, new ValueKind[1]
		{
			ValueKind.Array
		}))).Count >> 1);
	}
	public int[] GetGridSizes() {
		return ((IEnumerable<DataValue>) (TokenArray) (PropertyLookup.acds(PropertyAccess.mfh((ChartNode) this), pf.ivq, new ValueKind[1]
		{
			ValueKind.Array
		}))).Select<DataValue, int>(InterpolatedLookupTable.Selectors.gridSizeSelector ?? (InterpolatedLookupTable.Selectors.gridSizeSelector = new Func<DataValue, int>(InterpolatedLookupTable.Selectors.instance.pno))).ToArray<int>();
	}
	public int GetBitDepth() {
		return ((AlignmentCode) (PropertyLookup.acds(PropertyAccess.mfh((ChartNode) this), pf.hxh, new ValueKind[1]
		{
			ValueKind.Number
		}))).pmw();
	}
	/// <summary>
	/// Without an array under pf.idu, each dimension defaults to 0 and size−1, e.g. sizes [3, 4]
	/// give [0, 2, 0, 3]; the even slots stay 0 from array initialisation.
	/// </summary>
	public double[] GetInputRanges() {
		var a = (TokenArray) (PropertyLookup.acds(PropertyAccess.mfh((ChartNode) this), pf.idu, true, new ValueKind[1]
		{
			ValueKind.Array
		}));
		if (a != null)
			return ((IEnumerable<DataValue>) a).Select<DataValue, double>(InterpolatedLookupTable.Selectors.domainSelector ?? (InterpolatedLookupTable.Selectors.domainSelector = new Func<DataValue, double>(InterpolatedLookupTable.Selectors.instance.akrg))).ToArray<double>();
		var numArray1 = GetGridSizes();
		var numArray2 = new double[numArray1.Length * 2];
		int index = 1;
		foreach (int num in numArray1) {
			numArray2[index] = (double) (num - 1);
			index += 2;
		}
		return numArray2;
	}
	public double[] GetOutputRanges() {
		var a = (TokenArray) (PropertyLookup.acds(PropertyAccess.mfh((ChartNode) this), pf.ibh, true, new ValueKind[1]
		{
			ValueKind.Array
		}));
		if (a != null)
			return ((IEnumerable<DataValue>) a).Select<DataValue, double>(InterpolatedLookupTable.Selectors.rangeSelector ?? (InterpolatedLookupTable.Selectors.rangeSelector = new Func<DataValue, double>(InterpolatedLookupTable.Selectors.instance.pnp))).ToArray<double>();
		return tki();
	}
	/// <summary>
	/// a holds strides, b and c the lower and upper grid indices, e the weights, p the dimension
	/// and r the offset so far. Each level blends its lower and upper offsets by e[p], and at p = 0
	/// they index samples, so one call reads 2^(p+1) samples; e.g. strides [2, 6], lower indices
	/// (1, 2) and output 0 give offset 14.
	/// </summary>
	private double Interpolate(int[] a, int[] b, int[] c, double[] e, int p, int r)
	{
		int num1 = b[p] * a[p] + r;
		int num2 = c[p] * a[p] + r;
		double num3;
		double num4;
		if (p == 0)
		{
			num3 = samples[num1];
			num4 = samples[num2];
		}
		else
		{
			num3 = Interpolate(a, b, c, e, p - 1, num1);
			num4 = Interpolate(a, b, c, e, p - 1, num2);
		}
		return num3 + (num4 - num3) * e[p];
	}
	public override double[] Evaluate(double[] a)
	{
		int index1 = this.tkh();
		int num1 = GetDimensionCount();
		var numArray1 = new int[index1];
		var numArray2 = new int[index1];
		var numArray3 = new int[index1];
		var numArray4 = new double[index1];
		var p = new double[num1];
		var numArray5 = alle();
		var numArray6 = tki();
		var numArray7 = GetInputRanges();
		var numArray8 = GetOutputRanges();
		var numArray9 = GetGridSizes();
		int index2;
		// The grid position comes from the outer bva.tkh with bounds 0 and size−1; e.g. 1.25 gives
		// lower 1, upper 2 and weight 0.25, and a whole number gives equal indices and weight 0.
		for (index2 = 0; index2 < index1; ++index2)
		{
			double num2 = bva.tkh(a[index2], numArray5[index2 * 2], numArray5[index2 * 2 + 1]);
			double num3 = bva.tkh(bva.tkh(num2, numArray5[index2 * 2], numArray5[index2 * 2 + 1], numArray7[index2 * 2], numArray7[index2 * 2 + 1]), 0.0, (double) (numArray9[index2] - 1));
			numArray1[index2] = (int) Math.Floor(num3);
			numArray2[index2] = (int) Math.Ceiling(num3);
			numArray4[index2] = num3 - (double) numArray1[index2];
		}
		// The value index varies fastest, then each input in order, e.g. 2 values per point with
		// sizes [3, 4] give strides [2, 6].
		int[] numArray10 = new int[index1];
		numArray10[0] = num1;
		for (int index3 = 1; index3 < index1; ++index3)
			numArray10[index3] = numArray10[index3 - 1] * numArray9[index3 - 1];
		for (int index3 = 0; index3 < num1; ++index3)
		{
			// The one- and two-input cases inline the blend that Interpolate performs; with two
			// inputs, num2 equals numArray10[1].
			if (index1 == 1)
			{
				p[index3] = bva.tkh(bva.tkh(samples[(numArray1[0] * num1) + index3] + (samples[(numArray2[0] * num1) + index3] - samples[(numArray1[0] * num1) + index3]) * numArray4[0], 0.0, 1.0, numArray8[index3 * 2], numArray8[index3 * 2 + 1]), numArray6[index3 * 2], numArray6[index3 * 2 + 1]);
				continue;
			}
			if (index1 == 2)
			{
				int num2 = num1 * numArray9[0];
				p[index3] = bva.tkh(bva.tkh(samples[(numArray1[0] * num1) + (numArray1[1] * num2) + index3] + (samples[(numArray2[0] * num1) + (numArray1[1] * num2) + index3] - samples[(numArray1[0] * num1) + (numArray1[1] * num2) + index3]) * numArray4[0] + (samples[(numArray1[0] * num1) + (numArray2[1] * num2) + index3] + (samples[(numArray2[0] * num1) + (numArray2[1] * num2) + index3] - samples[(numArray1[0] * num1) + (numArray2[1] * num2) + index3]) * numArray4[0] - (samples[(numArray1[0] * num1) + (numArray1[1] * num2) + index3] + (samples[(numArray2[0] * num1) + (numArray1[1] * num2) + index3] - samples[(numArray1[0] * num1) + (numArray1[1] * num2) + index3]) * numArray4[0])) * numArray4[1], 0.0, 1.0, numArray8[index3 * 2], numArray8[index3 * 2 + 1]), numArray6[index3 * 2], numArray6[index3 * 2 + 1]);
				continue;
			}
			// The general case starts at the last dimension with the value index as the initial
			// offset.
			p[index3] = bva.tkh(bva.tkh(Interpolate(numArray10, numArray1, numArray2, numArray4, index1 - 1, index3), 0.0, 1.0, numArray8[index3 * 2], numArray8[index3 * 2 + 1]), numArray6[index3 * 2], numArray6[index3 * 2 + 1]);
		}
		return p;
	}

	private sealed partial class BitReader
	{
		public BitReader(byte[] a) {
			pnc = a;
			this.akre();
		}
	}
	[Serializable]
	private sealed partial class Selectors
	{
		/// <summary>
		/// The shared instance supplies the targets for the selector delegates, which are created
		/// on first use and then cached.
		/// </summary>
		static Selectors() {
			instance = new InterpolatedLookupTable.Selectors();
		}
	}
}
