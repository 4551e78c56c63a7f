/*
 * Reads a DeviceN color-space array: element 1 holds the colorant names, element 2 the alternate
 * space and element 3 the tint transform, and colors are converted to RGB by running the transform
 * and then the alternate space.
 */
using System;
using System.Linq;

internal sealed class DeviceNSpace : TypedValue
{
	private DeviceNSpace(NodeList2 array)
		: base(array)
	{
	}

	public override ColorSpaceKind2 Kind
	{
		get
		{
			return ColorSpaceKind2.DeviceN;
		}
	}

	public TypedValue GetRoot()
	{
		VisitableNode value = ValueHelpers.C(ElementExtensions2.AsQhElement((DeferredBase)this), 2, new ValueKind[2]
		{
			ValueKind.Name,
			ValueKind.Array
		});
		Symbol name = value as Symbol;
		if (name != null)
		{
			return TypedValue.FromKind(name);
		}
		// Element 2 is a name or an array; names map through FromKind and arrays are parsed as a
		// full color space.
		return TypedValue.ParseFrom((NodeList2)value);
	}

	public override int ComponentCount
	{
		get
		{
			NodeList2 names = ValueHelpers.C(ElementExtensions2.AsQhElement((DeferredBase)this), 1, new ValueKind[2]
			{
				ValueKind.Name,
				ValueKind.Array
			}) as NodeList2;
			// A non-array in slot 1, such as a single name, counts as one component.
			if (names == null)
			{
				return 1;
			}
			return names.Count;
		}
	}

	public PathElement GetTintTransform()
	{
		return PathElement.Create((ClonableNode)ValueHelpers.C(ElementExtensions2.AsQhElement((DeferredBase)this), 3, new ValueKind[2]
		{
			ValueKind.Dictionary,
			ValueKind.Stream
		}));
	}

	internal override ColorValue InitialColor
	{
		get
		{
			return new ColorValue(this, (ValueNode2)null, Enumerable.Repeat(1.0, this.ComponentCount).ToArray());
		}
	}

	internal override double[] DefaultDecode
	{
		get
		{
			// Gives a 0,1 pair per component; 3 components give [0,1,0,1,0,1].
			return Enumerable.Range(0, this.ComponentCount * 2).Select(i => (double)(i % 2)).ToArray();
		}
	}

	internal override bool TryGetValues(double[] components, out double red, out double green, out double blue)
	{
		if (components.Length != this.ComponentCount)
		{
			// A component count that does not match fails with all three outputs set to NaN.
			red = (green = (blue = double.NaN));
			return false;
		}
		return this.GetRoot().TryGetValues(this.GetTintTransform().Transform(components), out red, out green, out blue);
	}

	public static DeviceNSpace ParseFrom(NodeList2 array)
	{
		return ElementExtensions2.GetOrCreate<DeviceNSpace>(array, () => new DeviceNSpace(array));
	}
}
