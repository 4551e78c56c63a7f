/*
 * Implements an Indexed color space. It reads three entries through ValueHelpers.C with 1, 2 and
 * 3: the base space (a name or an array), the highest index (a number) and the lookup bytes (a
 * string or a stream). GetSample turns an index into base-space components by slicing the byte
 * table and scaling each byte by 1/255, and TryGetValues passes those components to the base
 * space. The table is read once and cached, and ParseFrom returns the instance cached for a source
 * through GetOrCreate.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class SampledLookupFunction : TypedValue
{
    private byte[] samples;

    private SampledLookupFunction(NodeList2 source) : base(source)
    {
    }

    public TypedValue GetRoot()
    {
        VisitableNode baseNode = ValueHelpers.C(ElementExtensions2.AsQhElement(this), 1, new ValueKind[] { ValueKind.Name, ValueKind.Array });
        Symbol symbol = baseNode as Symbol;
        if (symbol != null)
        {
            return TypedValue.FromKind(symbol);
        }
        return TypedValue.ParseFrom((NodeList2)baseNode);
    }

    public int GetMaxIndex()
    {
        return ((IntegerValue)ValueHelpers.C(ElementExtensions2.AsQhElement(this), 2, new ValueKind[] { ValueKind.Number })).GetEmpty();
    }

    /// <summary>
    /// A string entry gives its bytes directly; a stream is opened for reading and read into an
    /// array of its full length.
    /// </summary>
    private byte[] ReadSamples()
    {
        VisitableNode lookup = ValueHelpers.C(ElementExtensions2.AsQhElement(this), 3, new ValueKind[] { ValueKind.String, ValueKind.Stream });
        StringValue text = lookup as StringValue;
        if (text != null)
        {
            return text.jlh();
        }
        using (Stream stream = ((PdfStreamObject)lookup).OpenStream(StreamMode.Default, StreamAccess.Read))
        {
            byte[] array = new byte[stream.Length];
            stream.Read(array, 0, array.Length);
            return array;
        }
    }

    /// <summary>
    /// The index is clamped to 0 through GetMaxIndex(). With 3 base components, index 4 takes bytes
    /// 12 to 14, and a byte of 255 becomes 1.0; with a maximum of 10, index 15 reads index 10. An
    /// empty table gives zeros, and a short table gives fewer values.
    /// </summary>
    internal double[] GetSample(int index)
    {
        if (this.samples == null)
        {
            this.samples = this.ReadSamples();
        }
        if (this.samples.Length == 0)
        {
            return Enumerable.ToArray<double>(Enumerable.Repeat<double>(0.0, this.GetRoot().GetComponentCount()));
        }
        return Enumerable.ToArray<double>(Enumerable.Select<byte, double>(Enumerable.Take<byte>(Enumerable.Skip<byte>(this.samples, Math.Max(0, Math.Min(this.GetMaxIndex(), index)) * this.GetRoot().GetComponentCount()), this.GetRoot().GetComponentCount()), (Func<byte, double>)((byte q) => (double)q / 255.0)));
    }

    /// <summary>
    /// Accepts exactly one input, truncated to int (2.7 reads index 2); any other count sets all
    /// three outputs to NaN and returns false.
    /// </summary>
    internal override bool TryGetValues(double[] values, out double first, out double second, out double third)
    {
        if (values.Length != 1)
        {
            first = (second = (third = double.NaN));
            return false;
        }
        return this.GetRoot().TryGetValues(this.GetSample((int)values[0]), out first, out second, out third);
    }

    /// <summary>
    /// A single zero component, since this space has one component.
    /// </summary>
    internal override ColorValue GetDefault()
    {
        return new ColorValue(this, (ValueNode2)null, Enumerable.ToArray<double>(Enumerable.Repeat<double>(0.0, ((TypedValue)this).GetComponentCount())));
    }

    internal override double[] GetDecodeRange()
    {
        return SampledLookupFunction.decodeRange;
    }

    /// <summary>
    /// Raw index values run from 0 to 255.
    /// </summary>
    private static readonly double[] decodeRange = new double[2] { 0.0, 255.0 };

    public override ColorSpaceKind2 GetColorSpaceKind()
    {
        return ColorSpaceKind2.Indexed;
    }

    public override int GetComponentCount()
    {
        return 1;
    }

    public static SampledLookupFunction ParseFrom(NodeList2 source)
    {
        return ElementExtensions2.GetOrCreate<SampledLookupFunction>(source, () => new SampledLookupFunction(source));
    }
}
