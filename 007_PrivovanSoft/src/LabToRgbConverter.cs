/*
 * Converts L*a*b* colour components to RGB for a Lab colour space. The space is described by a
 * dictionary taken from element 1 of the source array. ReferenceWhite reads a required array from
 * that dictionary, and Scalar and Pair read optional arrays, falling back to static defaults.
 * TryGetValues inverts the Lab function, scales by the reference white, applies a fixed linear
 * matrix, then clamps and takes square roots. Instances come from ParseFrom, which goes through
 * ElementExtensions2.GetOrCreate keyed on the source node.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class LabToRgbConverter : TypedValue
{
	/// <summary>
	/// Returned as is by Pair when the dictionary has no entry, so callers receive this shared
	/// static array, not a copy. The three-zero defaultBlackPoint is likewise shared by Scalar.
	/// </summary>
	private static readonly double[] defaultRange = new double[4] { -100.0, 100.0, -100.0, 100.0 };

	private static readonly double[] defaultBlackPoint = new double[3];

	private LabToRgbConverter(NodeList2 source)
		: base(source)
	{
	}

	/// <summary>
	/// At or above 6/29 the result is the cube, so t = 0.5 gives 0.125. Below it, a linear segment
	/// 3·(6/29)²·(t − 4/29) is used, which meets the cube at t = 6/29.
	/// </summary>
	private static double LabInverse(double t)
	{
		if (t >= 6.0 / 29.0)
		{
			return t * t * t;
		}

		return 3.0 * Math.Pow(6.0 / 29.0, 2.0) * (t - 0.13793103448275862);
	}

	public override ColorSpaceKind2 fIFgZ()
	{
		return ColorSpaceKind2.Lab;
	}

	private HashDictionary GetDictionary()
	{
		return (HashDictionary)(object)ValueHelpers.C(ElementExtensions2.AsQhElement((DeferredBase)(object)this), 1, new ValueKind[1] { ValueKind.Dictionary });
	}

	public override int fIFgZ()
	{
		return 3;
	}

	public double[] ReferenceWhite()
	{
		NodeList2 values = (NodeList2)(object)DictionaryChain.GetResolvedRequiredValue(GetDictionary(), Symbol.Od, new ValueKind[1] { ValueKind.Array });
		return values.Select((VisitableNode node) => ((NumericValue)(object)node).GetEmpty()).ToArray();
	}

	public double[] Scalar()
	{
		if (DictionaryChain.GetResolvedValue(GetDictionary(), Symbol.ch, true, new ValueKind[1] { ValueKind.Array }) is NodeList2 values)
		{
			return values.Select((VisitableNode node) => ((NumericValue)(object)node).GetEmpty()).ToArray();
		}

		return defaultBlackPoint;
	}

	public double[] Pair()
	{
		if (DictionaryChain.GetResolvedValue(GetDictionary(), Symbol.NR, true, new ValueKind[1] { ValueKind.Array }) is NodeList2 values)
		{
			return values.Select((VisitableNode node) => ((NumericValue)(object)node).GetEmpty()).ToArray();
		}

		return defaultRange;
	}

	/// <summary>
	/// Example: L = 50, a = 0, b = 0 gives middle = first = last = 66/116 ≈ 0.569, whose cube is ≈
	/// 0.184. Each white-point component is multiplied by that value before the matrix. Each
	/// channel is clamped to [0, 1] before the square root, so 0.25 becomes 0.5 and negative values
	/// become 0. ReferenceWhite is resolved again for each of the three lookups, and the method
	/// returns true for every input.
	/// </summary>
	internal override bool TryGetValues(double[] values, out double red, out double green, out double blue)
	{
		double lightness = values[0];
		double chromaA = values[1];
		double chromaB = values[2];

		double middle = (16.0 + lightness) / 116.0;
		double first = middle + chromaA / 500.0;
		double last = middle - chromaB / 200.0;

		double whiteX = ReferenceWhite()[0] * LabInverse(first);
		double whiteY = ReferenceWhite()[1] * LabInverse(middle);
		double whiteZ = ReferenceWhite()[2] * LabInverse(last);

		red = (3.240449 * whiteX - 1.537136 * whiteY - 0.498531 * whiteZ) * 0.830026;
		green = (-0.969265 * whiteX + 1.876011 * whiteY + 0.041556 * whiteZ) * 1.05452;
		blue = (0.055643 * whiteX - 0.204026 * whiteY + 1.057229 * whiteZ) * 1.1003;

		red = Math.Sqrt(PathElement.Clamp(red, 0.0, 1.0));
		green = Math.Sqrt(PathElement.Clamp(green, 0.0, 1.0));
		blue = Math.Sqrt(PathElement.Clamp(blue, 0.0, 1.0));
		return true;
	}

	internal override ColorValue fIFgZ()
	{
		return new ColorValue(this, null, Enumerable.Repeat(0.0, ((TypedValue)this).fIFgZ()).ToArray());
	}

	/// <summary>
	/// Yields six numbers: the lightness range 0 to 100, followed by the four entries from Pair, in
	/// the order a-min, a-max, b-min, b-max when the default is used.
	/// </summary>
	internal override double[] fIFgZ()
	{
		return new double[2] { 0.0, 100.0 }.Concat(Pair()).ToArray();
	}

	public static LabToRgbConverter ParseFrom(NodeList2 source)
	{
		return ElementExtensions2.GetOrCreate((TreeNodeBase)(object)source, () => new LabToRgbConverter(source));
	}
}
