/*
 * Exposes array entries of a wrapped dictionary as plain .NET arrays: each getter resolves one
 * fixed symbol through DictionaryChain and casts every element. Required entries use
 * GetResolvedRequiredValue. Optional entries use GetResolvedValue and fall back to a fixed default
 * when it returns null. Create passes the dictionary and a constructor callback to GetOrCreate.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ArrayValue : FeatureValue {
	private ArrayValue(HashDictionary dictionary) : base(dictionary) {
	}
	/// <summary>
	/// Every element of the B9 array must be a NumericValue; any other element makes the cast throw
	/// InvalidCastException.
	/// </summary>
	public double[] GetRoot() {
		NodeList2 items = (NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.B9, new ValueKind[] { ValueKind.Array });
		return ((IEnumerable<VisitableNode>)items).Select(item => ((NumericValue)item).GetEmpty()).ToArray();
	}
	public double[] GetNumbersOrDefault() {
		NodeList2 items = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.bB, true, new ValueKind[] { ValueKind.Array });
		// A missing bB entry yields the two-element default {0, 1}, not an empty array.
		if (items == null) {
			return new double[] { 0d, 1d };
		}
		return ((IEnumerable<VisitableNode>)items).Select(item => ((NumericValue)item).GetEmpty()).ToArray();
	}
	public PathElement[] GetObjects() {
		VisitableNode value = DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.cn, new ValueKind[] { ValueKind.Array, ValueKind.Dictionary, ValueKind.Stream });
		// A lone dictionary or stream is wrapped in a one-element array, so both paths return an
		// array of PathElement.
		NodeList2 items = value as NodeList2;
		if (items != null) {
			return ((IEnumerable<VisitableNode>)items).Select(item => PathElement.Create((ClonableNode)item)).ToArray();
		}
		return new PathElement[] {
			PathElement.Create((ClonableNode)value)
		};
	}
	public bool[] GetBooleans() {
		NodeList2 items = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.UT, true, new ValueKind[] { ValueKind.Array });
		// A missing UT entry yields two false values; an element that is not a BooleanValue makes
		// the cast throw.
		if (items == null) {
			return new bool[2];
		}
		return ((IEnumerable<VisitableNode>)items).Select(item => ((BooleanValue)item).mvf()).ToArray();
	}
	public static ArrayValue Create(HashDictionary dictionary) {
		return ElementExtensions2.GetOrCreate<ArrayValue>(dictionary, () => new ArrayValue(dictionary));
	}
}
