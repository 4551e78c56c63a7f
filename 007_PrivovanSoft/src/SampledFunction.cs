/*
 * Wraps an array value as a separation color space whose entries are read by index. Index 1 gives
 * the component names, index 2 a root value given as a name or an array, and index 3 a dictionary
 * or stream map. A color converts by checking its length, transforming it through the map and
 * passing the result to the root's TryGetValues.
 */
using System.Linq;

internal sealed class SampledFunction : TypedValue
{

		private SampledFunction(NodeList2 value) : base(value)
		{
		}

		public override ColorSpaceKind2 GetColorSpaceType()
		{
			return ColorSpaceKind2.Separation;
		}

		public TypedValue GetRoot()
		{
			VisitableNode entry = ValueHelpers.C(ElementExtensions2.AsQhElement(this), 2, new ValueKind[] { ValueKind.Name, ValueKind.Array });
			if (entry is Symbol name)
			{
				return TypedValue.FromKind(name);
			}
			return TypedValue.ParseFrom((NodeList2)entry);
		}

		/// <summary>
		/// A name at index 1 counts as one component, and an array gives its length, so three names
		/// give 3.
		/// </summary>
		public override int GetNumberOfComponents()
		{
			if (!(ValueHelpers.C(ElementExtensions2.AsQhElement(this), 1, new ValueKind[] { ValueKind.Name, ValueKind.Array }) is NodeList2 components))
			{
				return 1;
			}
			return components.Count;
		}

		public PathElement GetDictionaryMap()
		{
			return PathElement.Create((ClonableNode)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 3, new ValueKind[] { ValueKind.Dictionary, ValueKind.Stream }));
		}

		internal override ColorValue GetDefaultColor()
		{
			// The default color sets every component to 1.0, for example 1,1,1 for three
			// components.
			return new ColorValue(this, (ValueNode2)null, Enumerable.ToArray(Enumerable.Repeat(1.0, GetNumberOfComponents())));
		}

		internal override double[] GetDefaultDecode()
		{
			// Yields a 0,1 pair per component, so two components give 0,1,0,1.
			return Enumerable.ToArray(Enumerable.Select(Enumerable.Range(0, GetNumberOfComponents() * 2),
				i => (double)(i % 2)));
		}

		internal override bool TryGetValues(double[] value, out double red, out double green, out double blue)
		{
			// A length other than the component count sets all three outputs to NaN and returns
			// false without evaluating the map.
			if (value.Length != GetNumberOfComponents())
			{
				red = green = (blue = double.NaN);
				return false;
			}
			return GetRoot().TryGetValues(GetDictionaryMap().Transform(value), out red, out green, out blue);
		}

		/// <summary>
		/// Instances come from GetOrCreate on the value, so the private constructor runs only when
		/// GetOrCreate calls the factory.
		/// </summary>
		public static SampledFunction ParseFrom(NodeList2 value)
		{
			return ElementExtensions2.GetOrCreate<SampledFunction>(value, () => new SampledFunction(value));
		}
}
