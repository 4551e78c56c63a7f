/*
 * A component-decoding stage that passes each decoded sample through a BitGridDecoder lookup when
 * the reader supplies one; without one, it hands work straight to the source stage. The
 * constructor stores the grid and then runs Initialize, which accepts only one or three components
 * and precomputes an offset for each grid column from that column's bit depth. InverseTransform,
 * and Transform through it, asks the source for component 0, reads each sample through
 * bitGrid.GetValue and subtracts the offset for the requested column. Measure through Wrap forward
 * to inner, passing the Depth field instead of the requested component.
 */
using System;
using System.Text;

internal sealed class ShapeLookupLayer : ComponentDecoder
{
    internal int[] BitMasks;
    internal int Depth;
    private BitGridDecoder bitGrid;

    protected internal ShapeLookupLayer(ICellTransform transform, ExtraChunkReader reader)
        : base(transform, reader)
    {
        // bitGrid has to be set before Initialize runs, because GetDepth and Clamp read it there.
        bitGrid = reader.GetBitGridDecoder();
        Initialize();
    }

    /// <summary>
    /// With a grid, the depth is the grid's column count; without one, the source decides.
    /// </summary>
    public override int GetDepth()
    {
        if (bitGrid != null)
        {
            return bitGrid.ColumnCount();
        }
        return ((ICodec2)source).GetDepth();
    }

    public static ICellTransform Create(ICellTransform transform, ExtraChunkReader reader)
    {
        return new ShapeLookupLayer(transform, reader);
    }

    private void Initialize()
    {
        // Only 1 or 3 components are accepted; any other count throws ContentException, with the
        // count in the message.
        if (componentCount != 1 && componentCount != 3)
        {
            throw new ContentException(EmbeddedStrings.GetString(-1352121644) + componentCount.ToString() + EmbeddedStrings.GetString(-1352121613));
        }
        int depth = GetDepth();
        BitMasks = new int[depth];
        for (int i = 0; i < depth; i++)
        {
            // Each entry is 2^(bitDepth - 1): an 8-bit column gives 1 << 7 = 128, so a lookup
            // result of 200 later becomes 72.
            BitMasks[i] = 1 << (Clamp(i) - 1);
        }
    }

    public override SampleFormat InverseTransform(SampleFormat block, int component)
    {
        // Without a grid, the block is passed through the source unchanged.
        if (bitGrid == null)
        {
            return source.InverseTransform(block, component);
        }
        // With a grid but more than one component, a level-2 message is printed and the source
        // result is returned without the lookup.
        if (componentCount != 1)
        {
            string message = string.Concat(EmbeddedStrings.GetString(-1352119020), Convert.ToString(componentCount), EmbeddedStrings.GetString(-1352118974));
            HandlerRegistry4.CurrentFormat().PrintMessage(2, message);
            return source.InverseTransform(block, component);
        }
        EnsureBuffer(block);
        // Data type 3 goes through the int band and type 4 through the float band; any other type
        // throws ArgumentException.
        switch (block.GetDataType())
        {
            case 3:
                {
                    CopyTileState(lowPassBands[0], block);
                    // The source is always asked for component 0; the requested component only
                    // selects the grid column and the offset.
                    lowPassBands[0] = (ChannelState)source.Transform(lowPassBands[0], 0);
                    lowIndices[0] = (int[])lowPassBands[0].GetData();
                    int[] output = ((ChannelState)block).Values;
                    // Rows run up to block.Offset. Each row starts at Padding + row * Depth in its
                    // own array and copies Length samples; for example, Padding 2 and Depth 10 put
                    // row 1 at index 12.
                    for (int row = 0; row < block.Offset; row++)
                    {
                        int inIndex = lowPassBands[0].Padding + row * lowPassBands[0].Depth;
                        int inEnd = inIndex + lowPassBands[0].Length;
                        int outIndex = block.Padding + row * block.Depth;
                        while (inIndex < inEnd)
                        {
                            // halfRanges[0] is added to the source sample before it indexes the
                            // grid, and then the column's offset is subtracted.
                            output[outIndex] = bitGrid.GetValue(component, lowIndices[0][inIndex] + halfRanges[0]) - BitMasks[component];
                            inIndex++;
                            outIndex++;
                        }
                    }
                    block.IsSigned = lowPassBands[0].IsSigned;
                    break;
                }
            case 4:
                {
                    CopyTileState(highPassBands[0], block);
                    highPassBands[0] = (FloatMatrix)source.Transform(highPassBands[0], 0);
                    lowCoefficients[0] = (float[])highPassBands[0].GetData();
                    float[] output = ((FloatMatrix)block).Values;
                    for (int row = 0; row < block.Offset; row++)
                    {
                        int inIndex = highPassBands[0].Padding + row * highPassBands[0].Depth;
                        int inEnd = inIndex + highPassBands[0].Length;
                        int outIndex = block.Padding + row * block.Depth;
                        while (inIndex < inEnd)
                        {
                            // The float sample is truncated to int by the cast before the lookup,
                            // so 3.7 becomes 3.
                            output[outIndex] = bitGrid.GetValue(component, (int)lowCoefficients[0][inIndex] + halfRanges[0]) - BitMasks[component];
                            inIndex++;
                            outIndex++;
                        }
                    }
                    block.IsSigned = highPassBands[0].IsSigned;
                    break;
                }
            default:
                throw new ArgumentException(EmbeddedStrings.GetString(-1352118932));
        }
        // The output is left packed: no leading padding, and a row stride equal to the row length.
        block.Padding = 0;
        block.Depth = block.Length;
        return block;
    }

    public override string ToString()
    {
        StringBuilder result = new StringBuilder(EmbeddedStrings.GetString(-1352118904));
        StringBuilder body = new StringBuilder(EmbeddedStrings.GetString(-1352114549) + NewLine);
        if (bitGrid != null)
        {
            // Lists the column count and Depth, then each column's bit depth and signedness.
            body.Append(EmbeddedStrings.GetString(-1352121451)).Append(GetDepth()).Append(EmbeddedStrings.GetString(-1352118873)).Append(Depth);
            for (int i = 0; i < GetDepth(); i++)
            {
                body.Append(NewLine).Append(EmbeddedStrings.GetString(-1352118825)).Append(i).Append(EmbeddedStrings.GetString(-1352013694)).Append(bitGrid.GetBitDepth(i)).Append(EmbeddedStrings.GetString(-1352118842)).Append(bitGrid.IsSigned(i) ? EmbeddedStrings.GetString(-1352118809) : EmbeddedStrings.GetString(-1352118790));
            }
        }
        else
        {
            body.Append(EmbeddedStrings.GetString(-1352119278));
        }
        result.Append(ExtraChunkReader.Indent(EmbeddedStrings.GetString(-1352114549), body));
        return result.Append(']').ToString();
    }

    public override SampleFormat Transform(SampleFormat block, int component)
    {
        // Both directions apply the same lookup.
        return InverseTransform(block, component);
    }

    /// <summary>
    /// Bit depth per column comes from the grid when there is one, otherwise from the source.
    /// </summary>
    public override int Clamp(int component)
    {
        if (bitGrid != null)
        {
            return bitGrid.GetBitDepth(component);
        }
        return ((ICodec2)source).Clamp(component);
    }

    public override int Measure(int component)
    {
        // This and the following overrides ignore their component argument and pass Depth to
        // inner.
        return inner.Measure(Depth);
    }

    public override int Scale(int component)
    {
        return inner.Scale(Depth);
    }

    public override int Assign(int tile, int component)
    {
        return inner.Assign(tile, Depth);
    }

    public override int Blend(int tile, int component)
    {
        return inner.Blend(tile, Depth);
    }

    public override int Shift(int component)
    {
        return inner.Shift(Depth);
    }

    public override int Rotate(int component)
    {
        return inner.Rotate(Depth);
    }

    public override int Fit(int component)
    {
        return inner.Fit(Depth);
    }

    public override int Wrap(int component)
    {
        return inner.Wrap(Depth);
    }
}
