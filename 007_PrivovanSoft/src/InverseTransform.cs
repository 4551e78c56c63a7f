/*
 * Converts the coefficients of one component and cell from sign-magnitude integers into scaled
 * output, using per-component tables from the buffers passed to the constructor. ComputeCellSize
 * reads the component's flags from mineField and its weight matrix from patternGrid. For sample
 * type 3 it gets integer data through Source2.MapForward. For type 4 it gets data through
 * Source2.MapBackward into channelState, then copies that geometry into a float output. When
 * mineField.IsMine is true, values are only shifted; otherwise each magnitude is multiplied by a
 * scale derived from the matrix weights and powers of two.
 */
using System;

internal sealed class InverseTransform : SpanLayoutBase
{
    private MineField mineField;

    private PatternGrid patternGrid;

    private PuzzleBoard board;

    private ChannelState channelState;

    private int sampleType;

    public InverseTransform(IRangeMapper mapper, int[] positions, BufferSet buffers)
        : base(mapper, positions, buffers)
    {
        // There must be exactly one position per step of the mapper, because Positions[component]
        // is indexed per component later.
        if (positions.Length != ((Layout)mapper).GetStep())
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351893256));
        }

        patternGrid = buffers.Shorts;
        mineField = buffers.Bytes;
        board = buffers.Ints;
    }

    /// <summary>
    /// Always 0, whatever the component.
    /// </summary>
    public override int GetCellSize(int component)
    {
        return 0;
    }

    public override SampleFormat ComputeCell(int component, int column, int row, QuadNode node, SampleFormat format)
    {
        return ComputeCellSize(component, column, row, node, format);
    }

    public override SampleFormat ComputeCellSize(int component, int column, int row, QuadNode node, SampleFormat format)
    {
        bool isMine = mineField.IsMine(cachedValue, component);
        bool isFlagged = mineField.IsFlagged(cachedValue, component);
        MatrixData matrix = (MatrixData)((CellGrid)patternGrid).CellType(cachedValue, component);
        _ = (int)((CellGrid)board).CellType(cachedValue, component);
        sampleType = format.VzFgZ();
        // Components marked by IsMine accept only sample type 3; any other type throws.
        if (isMine && sampleType != 3)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351894754));
        }

        int[] intData = null;
        float[] floatData = null;
        int[] sourceData = null;
        switch (sampleType)
        {
            case 3:
                format = Source2.MapForward(component, column, row, node, format);
                intData = (int[])format.VzFgZ();
                break;
            case 4:
                channelState = (ChannelState)Source2.MapBackward(component, column, row, node, channelState);
                sourceData = channelState.LzFgZ();
                if (format == null)
                {
                    format = new FloatMatrix();
                }

                // Copies the source geometry, but Padding 0 and Depth equal to Length make the
                // output rows of Length floats tightly packed.
                format.Channels = channelState.Channels;
                format.Stride = channelState.Stride;
                format.Length = channelState.Length;
                format.Offset = channelState.Offset;
                format.Padding = 0;
                format.Depth = format.Length;
                format.IsSigned = channelState.IsSigned;
                floatData = (float[])format.VzFgZ();
                // The buffer is reallocated only when missing or shorter than Length × Offset, so
                // a larger buffer is reused as is.
                if (floatData == null || floatData.Length < format.Length * format.Offset)
                {
                    floatData = new float[format.Length * format.Offset];
                    format.WriteValue(floatData);
                }
                break;
        }

        int level = node.level;
        if (isMine)
        {
            // Shift is 31 minus the node level; for example, level 29 gives a shift of 2.
            int shift = 31 - level;
            for (int i = intData.Length - 1; i >= 0; i--)
            {
                int value = intData[i];
                // The sign bit marks a negative value, and the low 31 bits hold the magnitude.
                // With shift 2, 12 becomes 3, and a value with the sign bit set and magnitude 8
                // becomes -2.
                intData[i] = ((value >= 0) ? (value >> shift) : (-((value & int.MaxValue) >> shift)));
            }
        }
        else
        {
            float scale;
            if (isFlagged)
            {
                int extra = ((Grid)Source2).Lookup(GetScale(), component).y;
                // Flagged components use Weights[0][0], and the exponent adds the lookup's y
                // offset and subtracts the node depth. C# uses only the low six bits of a long
                // shift count, so the exponent is expected to stay within 0..63.
                scale = matrix.Weights[0][0] * (1L << (Positions[component] + ((QuadTreeNode2)node).NodeLevel + extra - node.Depth));
            }
            else
            {
                scale = matrix.Weights[node.Level][((QuadTreeNode2)node).MortonCode] * (1L << (Positions[component] + ((QuadTreeNode2)node).NodeLevel));
            }

            int shift = 31 - level;
            // Divides by 2 to the power (31 − level); for example, level 30 divides the scale by
            // 2.
            scale /= 1 << shift;
            switch (sampleType)
            {
                case 3:
                    {
                        for (int i = intData.Length - 1; i >= 0; i--)
                        {
                            int value = intData[i];
                            // The cast to int truncates the scaled magnitude toward zero.
                            intData[i] = (int)(((value >= 0) ? value : (-(value & int.MaxValue))) * scale);
                        }

                        break;
                    }
                case 4:
                    {
                        int width = format.Length;
                        int height = format.Offset;
                        // Copies from the last element backward, starting at the last element of
                        // the last source row (Padding + (height − 1) × Depth + width − 1).
                        int target = width * height - 1;
                        int source = channelState.Padding + (height - 1) * channelState.Depth + width - 1;
                        int rowStart = width * (height - 1);
                        while (target >= 0)
                        {
                            while (target >= rowStart)
                            {
                                int value = sourceData[source];
                                floatData[target] = ((value >= 0) ? value : (-(value & int.MaxValue))) * scale;
                                source--;
                                target--;
                            }

                            // Skips the gap between source rows. With width 3, height 2, Depth 5
                            // and Padding 1, source indexes 8, 7, 6 fill targets 5, 4, 3, the
                            // source index then drops to 3, and 3, 2, 1 fill targets 2, 1, 0.
                            source -= channelState.Depth - width;
                            rowStart -= width;
                        }
                        break;
                    }
            }
        }

        return format;
    }
}
