/*
 * Wraps a PDF ICCBased colour space array whose item 1 is a stream, and answers queries from that
 * stream's dictionary. The component count is the required N entry. Colour conversion goes to an
 * alternate space, taken from Alternate or, when that is absent, picked by N. ParseFrom is the
 * only way to get an instance.
 */
using System;
using System.Linq;

internal sealed class IccBasedColorSpace : TypedValue
{
	private IccBasedColorSpace(NodeList2 source) : base(source)
	{
	}

	public override ColorSpaceKind2 Kind()
	{
		return ColorSpaceKind2.ICCBased;
	}

	private PdfStreamObject GetStream()
	{
		return (PdfStreamObject)ValueHelpers.GetItem(ElementExtensions2.AsQhElement(this), 1, new ValueKind[]
		{
			ValueKind.Stream
		});
	}

	public override int ComponentCount()
	{
		return ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(this.GetStream().GetDictionary(), Symbol.N, new ValueKind[]
		{
			ValueKind.Number
		})).GetEmpty();
	}

	/// <summary>
	/// An absent Alternate falls back by N: 3 gives Scalar(), 4 gives Pair(), anything else gives
	/// GetRoot(). The dictionary is read again on every call.
	/// </summary>
	public TypedValue ResolveAlternate()
	{
		VisitableNode alternate = DictionaryChain.GetResolvedValue(this.GetStream().GetDictionary(), Symbol.Alternate, true, new ValueKind[]
		{
			ValueKind.Array,
			ValueKind.Name
		});
		Symbol name = alternate as Symbol;
		TypedValue result;
		if (name != null)
		{
			result = TypedValue.FromKind(name);
		}
		else
		{
			NodeList2 list = alternate as NodeList2;
			if (list != null)
			{
				result = TypedValue.ParseFrom(list);
			}
			else if (this.ComponentCount() == 3)
			{
				result = TypedValue.Scalar();
			}
			else if (this.ComponentCount() == 4)
			{
				result = TypedValue.Pair();
			}
			else
			{
				result = TypedValue.GetRoot();
			}
		}
		return result;
	}

	internal override bool TryGetValues(double[] components, out double first, out double second, out double third)
	{
		return this.ResolveAlternate().TryGetValues(components, out first, out second, out third);
	}

	internal override ColorValue DefaultColor()
	{
		// One zero per component, so N = 3 gives [0, 0, 0].
		return new ColorValue(this, (ValueNode2)null, Enumerable.Repeat<double>(0.0, this.ComponentCount()).ToArray<double>());
	}

	internal override double[] DefaultDecode()
	{
		// x % 2 over 0..2N-1 gives a [0, 1] range per component, so N = 3 gives [0, 1, 0, 1, 0,
		// 1].
		return (from x in Enumerable.Range(0, this.ComponentCount() * 2)
		select (double)(x % 2)).ToArray<double>();
	}

	public static IccBasedColorSpace ParseFrom(NodeList2 source)
	{
		return ElementExtensions2.GetOrCreate<IccBasedColorSpace>(source, () => new IccBasedColorSpace(source));
	}
}
