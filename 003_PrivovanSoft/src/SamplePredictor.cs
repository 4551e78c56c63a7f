/*
 * Wraps an IndexSource. After the source fills a slot of int samples, each sample is rewritten by
 * bit operations driven by a shift value that the TM predictor source yields for each index.
 * Width, height and single-sample reads pass straight through to the wrapped source. Create
 * decides whether a predictor source is used at all, based on the parameters and the LayerSetup.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class SamplePredictor : MappedElement, IndexSource, IIndexProvider, IIndexSourceBase
{
    private TM predictorSource;
    private IndexSource source;
    public SamplePredictor(IndexSource source, TM predictorSource) : base(source)
    {
        this.source = source;
        this.predictorSource = predictorSource;
    }
    private static readonly string[][] defaultParams = new string[][]
    {
        new string[]
        {
            StringTable.Z(-1806870943),
            null,
            StringTable.Z(-1806870957),
            null
        }
    };
    public int GetWidth()
    {
        return this.source.GetWidth();
    }
    public int GetHeight()
    {
        return this.source.GetHeight();
    }
    /// <summary>
    /// Returns the shared array itself, so changes made by a caller affect every later Create call.
    /// </summary>
    public static string[][] GetDefaultParams()
    {
        return defaultParams;
    }
    public override QuadNode ReadSampleValue(int x, int y)
    {
        return ((IIndexProvider)this.source).ReadSampleValue(x, y);
    }
    public ItemSlot PredictRow(int index, int offset, int length, QuadNode node, ItemSlot slot)
    {
        return this.ApplyPredictor(index, offset, length, node, slot);
    }
    public ItemSlot ApplyPredictor(int index, int offset, int length, QuadNode node, ItemSlot slot)
    {
        slot = this.source.ApplyPredictor(index, offset, length, node, slot);
        int position;
        int sample;
        int row;
        int column;
        int width;
        int[] samples;
        int height;
        bool skip = false;
        // When there is no predictor source, no shift value for this index, or no slot from the
        // source, the source's slot is returned untouched.
        if (this.predictorSource == null || ((BlockSource)this.predictorSource).ToFgZ(this.foFgy(), index) == null)
        {
            skip = true;
        }
        if (skip || slot == null)
        {
            return slot;
        }
        samples = (int[])slot.VzFgZ();
        width = slot.C;
        height = slot.y;
        int mask;
        int rest;
        int stride;
        int shift = (int)((BlockSource)this.predictorSource).ToFgZ(this.foFgy(), index);
        // Operator precedence makes this ((1 << level) - 1) << (31 - level), the level bits just
        // under the sign bit. For level 2 that is 3 << 29 = 0x60000000, and rest becomes
        // 0x1FFFFFFF, the bits below them. For level 0 the mask is 0, so every sample takes the
        // shift branch.
        mask = (1 << node.level) - 1 << 31 - node.level;
        rest = ~mask & int.MaxValue;
        // stride is the padding between rows, since slot.b steps one row. position starts at the
        // last sample of the last row. With U 0, b 5, width 3 and height 2, it starts at 7, visits
        // 7, 6 and 5, drops by 2 to 2, then visits 2, 1 and 0.
        stride = slot.b - width;
        position = slot.U + slot.b * (height - 1) + width - 1;
        for (row = height; row > 0; row--)
        {
            column = width;
            while (column > 0)
            {
                sample = samples[position];
                if ((sample & mask) == 0)
                {
                    // Samples with no mask bits keep their sign bit and are shifted left by the
                    // predictor value.
                    samples[position] = (sample & int.MinValue) | sample << shift;
                }
                else if ((sample & rest) != 0)
                {
                    // Samples with mask bits and any lower bit keep their sign and mask bits and
                    // replace the lower bits with the single bit 1 << (30 - level), which is
                    // 0x10000000 for level 2. Samples with only mask bits stay as they are.
                    samples[position] = (sample & ~rest) | 1 << 30 - node.level;
                }
                column--;
                position--;
            }
            position -= stride;
        }
        return slot;
    }
    public static SamplePredictor Create(IndexSource source, SM parameters, LayerSetup setup)
    {
        // The parameter registration runs first on every call, whichever predictor source results.
        parameters.SMFgZ('R', SM.Z(defaultParams));
        // A value for the first default parameter name, or no u in the setup, gives a predictor
        // with no source, which leaves slots unchanged.
        if (parameters.SMFgZ(StringTable.Z(-1806870943)) != null || setup.u == null)
        {
            return new SamplePredictor(source, null);
        }
        return new SamplePredictor(source, setup.u);
    }
}
