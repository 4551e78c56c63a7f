/*
 * Converts decoded blocks of one or three components back to sample values. Construction sizes two
 * work buffers per component, loads metrics from the reader and picks a single-channel Uo or a
 * ColorTransform to match the count. InverseTransform takes each component's data from the source
 * decoder, scales it down by that component's shift, re-centres it by its half range and clamps it
 * to [0, maxValue]. The chosen transform then combines the channels, and the requested component's
 * result is copied into the caller's block. Transform does the same work.
 */
using System;
using System.Text;

internal sealed class PixelQuantizer : ComponentDecoder
{
    protected internal static readonly string newLine = Environment.NewLine;

    /// <summary>
    /// Set as a side effect of LoadMetrics, which returns this same object to be kept as metrics.
    /// </summary>
    internal FontMetrics quantizer;
    internal RecordHeader4 settings;
    private ChannelState[] intBuffers;
    private FloatMatrix[] floatBuffers;
    /// <summary>
    /// Holds either a Uo or a ColorTransform, and InverseTransform casts it according to
    /// componentCount.
    /// </summary>
    private object transform;
    private FontMetrics metrics;

    protected internal PixelQuantizer(ICellTransform inner, ExtraChunkReader reader) : base(inner, reader)
    {
        // Buffers are indexed by component, so componentCount must already be set when this body
        // runs.
        AllocateBuffers();
        metrics = LoadMetrics(reader);
        // LoadMetrics has already rejected other counts, so here a single component gets Uo with
        // its own max and half range, and three get ColorTransform with the full arrays.
        if (componentCount == 1)
        {
            transform = new Uo(metrics, maxValues[0], halfRanges[0]);
            return;
        }
        transform = new ColorTransform(metrics, maxValues, halfRanges);
    }

    public static ICellTransform Create(ICellTransform inner, ExtraChunkReader reader)
    {
        return new PixelQuantizer(inner, reader);
    }

    private void AllocateBuffers()
    {
        intBuffers = new ChannelState[componentCount];
        floatBuffers = new FloatMatrix[componentCount];
        for (int i = 0; i < componentCount; i++)
        {
            intBuffers[i] = new ChannelState();
            floatBuffers[i] = new FloatMatrix();
        }
    }

    /// <summary>
    /// One component needs settings whose metrics report boFgZ() of 0, and three need a report of
    /// 1. A mismatch or any other count throws ArgumentException.
    /// </summary>
    private FontMetrics LoadMetrics(ExtraChunkReader reader)
    {
        switch (componentCount)
        {
            case 1:
                settings = ContextWrapper.Create(reader);
                quantizer = settings.FontMetrics();
                if (quantizer.boFgZ() != 0)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1352120233));
                }
                break;
            case 3:
                settings = SectionFactory.Create(reader);
                quantizer = settings.FontMetrics();
                if (quantizer.boFgZ() != 1)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1352120233));
                }
                break;
            default:
                throw new ArgumentException(string.Concat(EmbeddedStrings.GetString(-1352120207), componentCount.ToString(), EmbeddedStrings.GetString(-1352120182)));
        }
        return quantizer;
    }

    public override SampleFormat InverseTransform(SampleFormat block, int component)
    {
        try
        {
            // Unsupported counts are logged, and the block is handed to source untouched.
            if (componentCount != 1 && componentCount != 3)
            {
                string message = string.Concat(EmbeddedStrings.GetString(-1352120133), componentCount.ToString(), EmbeddedStrings.GetString(-1352121762));
                HandlerRegistry4.CurrentFormat().FMFgZ(2, message);
                return source.InverseTransform(block, component);
            }

            // Data type 3 takes the int path and 4 the float path; any other value throws
            // ArgumentException.
            int dataType = block.VzFgZ();
            // Every component is decoded, not just the requested one, because ConvertIndexed and
            // ConvertFloat take all channel arrays together.
            for (int c = 0; c < componentCount; c++)
            {
                int shift = source.ComputeIndex(c);
                int halfRange = halfRanges[c];
                int maxValue = maxValues[c];
                switch (dataType)
                {
                    case 3:
                        // All three per-component states go through CopyTileState with block
                        // before the source transform runs. highIndices[c] then takes the int
                        // array returned for lowBands[c], which the loop fills.
                        CopyTileState(lowBands[c], block);
                        CopyTileState(intBuffers[c], block);
                        CopyTileState(lowPassBands[c], block);
                        EnsureBuffer(block);
                        highIndices[c] = (int[])((SampleFormat)lowBands[c]).VzFgZ();
                        lowPassBands[c] = (ChannelState)source.Transform(lowPassBands[c], c);
                        lowIndices[c] = lowPassBands[c].GetPixels();
                        // Padding is the start index, Depth the row stride and Length the row
                        // width, for Offset rows in both source and destination.
                        for (int row = 0; row < block.Offset; row++)
                        {
                            int src = lowPassBands[c].Padding + row * lowPassBands[c].Depth;
                            int srcEnd = src + lowPassBands[c].Length;
                            int dst = block.Padding + row * block.Depth;
                            for (; src < srcEnd; src++, dst++)
                            {
                                // Arithmetic shift, then re-centre and clamp. With shift 2,
                                // halfRange 128 and maxValue 255, 400 gives 100+128=228, and -601
                                // gives -151+128=-23, clamped to 0.
                                int value = (lowIndices[c][src] >> shift) + halfRange;
                                highIndices[c][dst] = value < 0 ? 0 : value > maxValue ? maxValue : value;
                            }
                        }
                        break;
                    case 4:
                        CopyTileState(highBands[c], block);
                        CopyTileState(floatBuffers[c], block);
                        CopyTileState(highPassBands[c], block);
                        EnsureBuffer(block);
                        highCoefficients[c] = (float[])((SampleFormat)highBands[c]).VzFgZ();
                        highPassBands[c] = (FloatMatrix)source.Transform(highPassBands[c], c);
                        lowCoefficients[c] = highPassBands[c].Values();
                        for (int row = 0; row < block.Offset; row++)
                        {
                            int src = highPassBands[c].Padding + row * highPassBands[c].Depth;
                            int srcEnd = src + highPassBands[c].Length;
                            int dst = block.Padding + row * block.Depth;
                            for (; src < srcEnd; src++, dst++)
                            {
                                // The float path divides by 2^shift instead. With shift 3 and
                                // halfRange 128, 80 gives 10+128=138, and 1200 gives 278, clamped
                                // to a maxValue of 255.
                                float value = lowCoefficients[c][src] / (1 << shift) + halfRange;
                                highCoefficients[c][dst] = value < 0f ? 0f : value > maxValue ? maxValue : value;
                            }
                        }
                        break;
                    default:
                        throw new ArgumentException(EmbeddedStrings.GetString(-1352120120));
                }
            }

            switch (dataType)
            {
                case 3:
                    // With one component only that channel is converted; with three,
                    // ConvertIndexed combines all channels before the requested one is copied out.
                    if (componentCount == 1)
                    {
                        ((Uo)transform).UoFgZ(lowBands[component], intBuffers[component]);
                    }
                    else
                    {
                        ((ColorTransform)transform).ConvertIndexed(lowBands, intBuffers);
                    }
                    // The signed flag comes from the source band of the requested component, and
                    // that component's buffer data is written into block.
                    block.IsSigned = lowPassBands[component].IsSigned;
                    block.WriteValue(((SampleFormat)intBuffers[component]).VzFgZ());
                    break;
                case 4:
                    if (componentCount == 1)
                    {
                        ((Uo)transform).UoFgZ(highBands[component], floatBuffers[component]);
                    }
                    else
                    {
                        ((ColorTransform)transform).ConvertFloat(highBands, floatBuffers);
                    }
                    block.IsSigned = highPassBands[component].IsSigned;
                    block.WriteValue(((SampleFormat)floatBuffers[component]).VzFgZ());
                    break;
                default:
                    throw new ArgumentException(EmbeddedStrings.GetString(-1352118932));
            }

            // The written data is packed from index 0 with stride equal to row width, so callers
            // must not rely on the earlier Padding and Depth.
            block.Padding = 0;
            block.Depth = block.Length;
        }
        catch (DocumentException ex)
        {
            HandlerRegistry4.CurrentFormat().FMFgZ(3, string.Concat(EmbeddedStrings.GetString(-1352120092), ex.Message));
            // Each handler logs the message and prints a stack trace to standard error only when
            // the exhibitor setting equals one specific value; otherwise it logs a further note.
            // It then returns null instead of the block.
            if (exhibitor.SMFgZ(EmbeddedStrings.GetString(-1352119547)).Equals(EmbeddedStrings.GetString(-1352009832)))
            {
                ByteHelper.WriteStackTrace(ex, Console.Error);
            }
            else
            {
                HandlerRegistry4.CurrentFormat().FMFgZ(3, EmbeddedStrings.GetString(-1352119495));
            }
            return null;
        }
        catch (EngineException ex)
        {
            HandlerRegistry4.CurrentFormat().FMFgZ(3, string.Concat(EmbeddedStrings.GetString(-1352119476), ex.Message));
            if (exhibitor.SMFgZ(EmbeddedStrings.GetString(-1352119547)).Equals(EmbeddedStrings.GetString(-1352009832)))
            {
                ByteHelper.WriteStackTrace(ex, Console.Error);
            }
            else
            {
                HandlerRegistry4.CurrentFormat().FMFgZ(3, EmbeddedStrings.GetString(-1352119495));
            }
            return null;
        }
        return block;
    }

    /// <summary>
    /// Forward and inverse requests both run the inverse path.
    /// </summary>
    public override SampleFormat Transform(SampleFormat block, int component)
    {
        return InverseTransform(block, component);
    }

    /// <summary>
    /// Adds settings and transform on separate lines when they are set, wraps them with
    /// ExtraChunkReader.Z and closes with ']'.
    /// </summary>
    public override string ToString()
    {
        StringBuilder result = new StringBuilder(EmbeddedStrings.GetString(-1352119447));
        StringBuilder body = new StringBuilder();
        if (settings != null)
        {
            body.Append(newLine).Append(ExtraChunkReader.Z(EmbeddedStrings.GetString(-1352114549), settings.ToString()));
        }
        if (transform != null)
        {
            body.Append(newLine).Append(ExtraChunkReader.Z(EmbeddedStrings.GetString(-1352114549), transform.ToString()));
        }
        result.Append(ExtraChunkReader.Z(EmbeddedStrings.GetString(-1352114549), body));
        return result.Append(']').ToString();
    }
}
