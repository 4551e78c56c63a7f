/*
 * Represents a pattern color space whose colour behaviour comes from an optional underlying space,
 * taken from the second entry of its source array. Component count, initial colour, value ranges
 * and RGB conversion all defer to that space. When it is absent they fall back to zero components
 * or NaN.
 */
using System;
using System.Linq;

internal sealed class PatternGeometry : TypedValue
{
	[Serializable]
	private sealed class ModuloCache
	{
		public static readonly ModuloCache Instance = new ModuloCache();

		internal double Alternate(int index)
		{
			return index % 2;
		}
	}

	private PatternGeometry(NodeList2 source)
		: base(source)
	{
	}

	public PatternGeometry()
		: base(null)
	{
	}

	public override ColorSpaceKind2 Kind
	{
		get
		{
			return ColorSpaceKind2.Pattern;
		}
	}

	public TypedValue GetRoot()
	{
		if (((DeferredBase)this).GetOrCreateResult() == null)
		{
			return null;
		}
		// The entry at index 1 may be a single name or an array. A name is wrapped in a one-item
		// list so both forms parse the same way.
		VisitableNode entry = ValueHelpers.GetArrayItem(ElementExtensions2.AsQhElement(this), 1, new ValueKind[2]
		{
			ValueKind.Name,
			ValueKind.Array
		});
		if (entry is Symbol symbol)
		{
			return TypedValue.ParseFrom(NodeList2.FromArray(new Symbol[1] { symbol }));
		}
		return TypedValue.ParseFrom((NodeList2)entry);
	}

	public override int ComponentCount
	{
		get
		{
			TypedValue root = GetRoot();
			if (root != null)
			{
				return root.ComponentCount;
			}
			return 0;
		}
	}

	internal override ColorValue InitialColor
	{
		get
		{
			return new ColorValue(this, null, Enumerable.Repeat(0.0, ComponentCount).ToArray());
		}
	}

	internal override double[] AlternatingValues
	{
		get
		{
			// Produces two entries per component, alternating 0 and 1; three components give
			// 0,1,0,1,0,1.
			return Enumerable.Range(0, ComponentCount * 2).Select(ModuloCache.Instance.Alternate).ToArray();
		}
	}

	internal override bool TryGetValues(double[] values, out double red, out double green, out double blue)
	{
		TypedValue root = GetRoot();
		if (root != null)
		{
			return root.TryGetValues(values, out red, out green, out blue);
		}
		red = (green = (blue = double.NaN));
		return false;
	}

	public static PatternGeometry ParseFrom(NodeList2 source)
	{
		return ElementExtensions2.GetOrCreate((TreeNodeBase)source, () => new PatternGeometry(source));
	}
}
