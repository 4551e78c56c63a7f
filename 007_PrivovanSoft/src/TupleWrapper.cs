/*
 * Component decoder whose Transform and InverseTransform pass every call straight to the wrapped
 * source, while Create builds one and returns it as ICellTransform. ToString reports the component
 * count and three per-component arrays held by the base class: half ranges, maximum values and
 * precisions. Each array becomes a list with a separator string between entries and a closing ')'.
 */
using System;
using System.Text;

internal sealed class TupleWrapper : ComponentDecoder
{
    protected internal TupleWrapper(ICellTransform source, ExtraChunkReader reader) : base(source, reader)
    {
    }

    public static ICellTransform Create(ICellTransform source, ExtraChunkReader reader)
    {
        return new TupleWrapper(source, reader);
    }

    public override SampleFormat InverseTransform(SampleFormat format, int index)
    {
        return this.source.InverseTransform(format, index);
    }

    public override SampleFormat Transform(SampleFormat format, int index)
    {
        return this.source.Transform(format, index);
    }

    public override string ToString()
    {
        StringBuilder header = new StringBuilder(EmbeddedStrings.GetString(-1352121451)).Append(Convert.ToString(this.componentCount));
        StringBuilder precisionsText = new StringBuilder(EmbeddedStrings.GetString(-1352121468));
        StringBuilder halfRangesText = new StringBuilder(EmbeddedStrings.GetString(-1352121428));
        StringBuilder maxValuesText = new StringBuilder(EmbeddedStrings.GetString(-1352121384));
        for (int i = 0; i < this.componentCount; i++)
        {
            // The separator goes before every entry except the first. For three components, each
            // list reads value, separator, value, separator, value.
            if (i != 0)
            {
                halfRangesText.Append(EmbeddedStrings.GetString(-1352013694));
                maxValuesText.Append(EmbeddedStrings.GetString(-1352013694));
                precisionsText.Append(EmbeddedStrings.GetString(-1352013694));
            }
            halfRangesText.Append(Convert.ToString(this.halfRanges[i]));
            maxValuesText.Append(Convert.ToString(this.maxValues[i]));
            precisionsText.Append(Convert.ToString(this.precisions[i]));
        }
        halfRangesText.Append(')');
        maxValuesText.Append(')');
        precisionsText.Append(')');
        // The output is a prefix, then the count header, then the half ranges, maximum values and
        // precisions, each on its own line after NewLine and the same label string, and it ends
        // with ']'. The lists are printed in a different order from the one they were built in.
        StringBuilder result = new StringBuilder(EmbeddedStrings.GetString(-1352121402));
        result.Append(header);
        result.Append(ComponentDecoder.NewLine).Append(EmbeddedStrings.GetString(-1352114549)).Append(halfRangesText);
        result.Append(ComponentDecoder.NewLine).Append(EmbeddedStrings.GetString(-1352114549)).Append(maxValuesText);
        result.Append(ComponentDecoder.NewLine).Append(EmbeddedStrings.GetString(-1352114549)).Append(precisionsText);
        return result.Append(']').ToString();
    }
}
