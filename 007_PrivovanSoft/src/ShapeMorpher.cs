/*
 * Evaluates an exponential blend over a dictionary node. The input is clamped to the two values
 * from GetPointValues and raised to the power read under G2. That factor moves each from-value
 * (under Fh, default [0]) toward the matching to-value (under Vh, default [1]). Each result is
 * then clamped to its pair in the inherited coordinates when those exist. Create returns the
 * instance GetOrCreate associates with the node, building one through the private constructor only
 * when needed.
 */
using System;
using System.Linq;
sealed class ShapeMorpher : PathElement
{
	private ShapeMorpher(HashDictionary node) : base(node)
	{
	}

	public override bH GetSegmentKind()
	{
		return bH.Exponential;
	}

	public override int GetDimension()
	{
		NodeList2 fromValues = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Fh, true, new ValueKind[]
		{
		ValueKind.Array
		}) as NodeList2;
		NodeList2 toValues = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Vh, true, new ValueKind[]
		{
		ValueKind.Array
		}) as NodeList2;
		// Output length counts the Fh array, else the Vh array, else 1; for example, an Fh of
		// three numbers gives 3 whatever Vh holds.
		return fromValues?.Count ?? toValues?.Count ?? 1;
	}

	public double GetPointCount()
	{
		return ((NumericValue)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.G2, new ValueKind[] { ValueKind.Number })).GetEmpty();
	}

	public double[] GetFromValues()
	{
		NodeList2 values = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Fh, true, new ValueKind[]
		{
		ValueKind.Array
		});

		if (values != null)
		{
			return values.Select<VisitableNode, double>(item => ((NumericValue)item).GetEmpty()).ToArray<double>();
		}
		// With no Fh array the start value is a single 0.
		return new double[1];
	}

	public double[] GetCoordinates()
	{
		NodeList2 values = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Vh, true, new ValueKind[]
		{
		ValueKind.Array
		});

		if (values != null)
		{
			return values.Select<VisitableNode, double>(item => ((NumericValue)item).GetEmpty()).ToArray<double>();
		}
		return new double[]
		{
		1.0
		};
	}

	public override double[] Transform(double[] input)
	{
		double[] numArray = new double[this.GetDimension()];
		double clamped = PathElement.Clamp(input[0], GetPointValues()[0], GetPointValues()[1]);
		// base.GetCoordinates is the inherited clamp range, distinct from this class's
		// GetCoordinates, which reads the Vh end values.
		double[] range = base.GetCoordinates();
		double[] fromValues = GetFromValues();
		double[] toValues = this.GetCoordinates();
		// Worked case: a clamped input of 0.5 with exponent 2 gives 0.25, so from 10 to 20 yields
		// 10 + 0.25 * 10 = 12.5.
		double num1 = Math.Pow(clamped, this.GetPointCount());
		for (int index = 0; index < numArray.Length; ++index)
		{
			double num2 = fromValues[index];
			double num3 = toValues[index];
			numArray[index] = num2 + num1 * (num3 - num2);
			if (range != null)
			{
				// The range holds min/max pairs, so output index i is clamped to entries 2i and
				// 2i+1.
				numArray[index] = PathElement.Clamp(numArray[index], range[index * 2], range[index * 2 + 1]);
			}
		}
		return numArray;
	}

	public static ShapeMorpher Create(HashDictionary node)
	{
		return ElementExtensions2.GetOrCreate<ShapeMorpher>(node, () => new ShapeMorpher(node));
	}
}
