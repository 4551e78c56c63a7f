/*
 * Reads typed arrays from the entries of one dictionary, resolving each key through
 * DictionaryChain. Required keys go through GetResolvedRequiredValue, and optional keys get fixed
 * defaults when absent.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Instances are shared per dictionary through Create. The constructor is private.
/// </summary>
internal sealed class ValueArrayReader : FeatureValue
{
	private ValueArrayReader(HashDictionary dictionary) : base(dictionary)
	{
	}

	public double[] GetRoot()
	{
		// The B9 entry is required and must be an array. Each element is cast to NumericValue, and
		// its GetEmpty result becomes the double.
		return Enumerable.ToArray<double>(Enumerable.Select<VisitableNode, double>((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.B9, new ValueKind[]
		{
			ValueKind.Array
		}), item => ((NumericValue)item).GetEmpty()));
	}

	public double[] GetDefaultDoubles()
	{
		NodeList2 values = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.bB, true, new ValueKind[]
		{
			ValueKind.Array
		});
		if (values == null)
		{
			// With no bB entry, the default is the pair 0.0, 1.0.
			return new double[]
			{
				0.0,
				1.0
			};
		}
		return Enumerable.ToArray<double>(Enumerable.Select<VisitableNode, double>(values, item => ((NumericValue)item).GetEmpty()));
	}

	public PathElement[] GetUHValues()
	{
		var value = DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.cn, new ValueKind[]
		{
			ValueKind.Array,
			ValueKind.Dictionary,
			ValueKind.Stream
		});
		// An array gives one PathElement per element. A single dictionary or stream is wrapped as
		// a one-element array.
		NodeList2 values = value as NodeList2;
		if (values != null)
		{
			return Enumerable.ToArray<PathElement>(Enumerable.Select<VisitableNode, PathElement>(values, item => PathElement.Create((ClonableNode)item)));
		}
		return new PathElement[]
		{
			PathElement.Create((ClonableNode)value)
		};
	}

	public bool[] GetBoolValues()
	{
		NodeList2 values = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.UT, true, new ValueKind[]
		{
			ValueKind.Array
		});
		if (values == null)
		{
			// With no UT entry, the result is two false values.
			return new bool[2];
		}
		return Enumerable.ToArray<bool>(Enumerable.Select<VisitableNode, bool>(values, item => ((BooleanValue)item).mvf()));
	}

	public static ValueArrayReader Create(HashDictionary dictionary)
	{
		// GetOrCreate runs the factory only when no reader is already tied to this dictionary.
		return ElementExtensions2.GetOrCreate<ValueArrayReader>(dictionary, () => new ValueArrayReader(dictionary));
	}
}
