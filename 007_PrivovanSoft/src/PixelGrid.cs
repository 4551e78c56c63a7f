/*
 * Sits between a source of per-component sample blocks and its callers and, per tile, undoes a
 * color transform across the first three components. Assign and GetWidth move the source, then
 * UpdateTransformMode picks mode 0 (pass-through), 1 (integer formula) or 2 (float formula). In
 * modes 1 and 2, one request fetches all three components from the source and computes three
 * output buffers at once. It then hands one back per call and keeps the other two for the requests
 * that follow. Other components, and the bypass setting, go straight to the source.
 */
using System;

#pragma warning disable 1591

internal sealed class PixelGrid : DelegatingNodeBase, ICellTransform, ICodec2
{
    /// <summary>
    /// Fixed table of 29 two-string rows, exposed only through GetStringTable; no other member of
    /// this class reads it.
    /// </summary>
    private static readonly string[][] stringTable = new string[][]
    {
        new string[] { EmbeddedStrings.GetString(-1352262527), EmbeddedStrings.GetString(-1352262560) },
        new string[] { EmbeddedStrings.GetString(-1352262573), EmbeddedStrings.GetString(-1352262606) },
        new string[] { EmbeddedStrings.GetString(-1352262619), EmbeddedStrings.GetString(-1352262596) },
        new string[] { EmbeddedStrings.GetString(-1352262633), EmbeddedStrings.GetString(-1352262666) },
        new string[] { EmbeddedStrings.GetString(-1352262679), EmbeddedStrings.GetString(-1352262656) },
        new string[] { EmbeddedStrings.GetString(-1352262693), EmbeddedStrings.GetString(-1352262726) },
        new string[] { EmbeddedStrings.GetString(-1352262739), EmbeddedStrings.GetString(-1352262716) },
        new string[] { EmbeddedStrings.GetString(-1352262753), EmbeddedStrings.GetString(-1352262786) },
        new string[] { EmbeddedStrings.GetString(-1352262799), EmbeddedStrings.GetString(-1352262776) },
        new string[] { EmbeddedStrings.GetString(-1352262813), EmbeddedStrings.GetString(-1352262846) },
        new string[] { EmbeddedStrings.GetString(-1352262859), EmbeddedStrings.GetString(-1352262836) },
        new string[] { EmbeddedStrings.GetString(-1352262873), EmbeddedStrings.GetString(-1352262906) },
        new string[] { EmbeddedStrings.GetString(-1352262919), EmbeddedStrings.GetString(-1352262896) },
        new string[] { EmbeddedStrings.GetString(-1352262933), EmbeddedStrings.GetString(-1352262966) },
        new string[] { EmbeddedStrings.GetString(-1352262979), EmbeddedStrings.GetString(-1352262956) },
        new string[] { EmbeddedStrings.GetString(-1352262993), EmbeddedStrings.GetString(-1352263026) },
        new string[] { EmbeddedStrings.GetString(-1352263039), EmbeddedStrings.GetString(-1352263016) },
        new string[] { EmbeddedStrings.GetString(-1352263053), EmbeddedStrings.GetString(-1352263086) },
        new string[] { EmbeddedStrings.GetString(-1352263099), EmbeddedStrings.GetString(-1352263076) },
        new string[] { EmbeddedStrings.GetString(-1352263113), EmbeddedStrings.GetString(-1352263146) },
        new string[] { EmbeddedStrings.GetString(-1352263159), EmbeddedStrings.GetString(-1352263136) },
        new string[] { EmbeddedStrings.GetString(-1352263173), EmbeddedStrings.GetString(-1352263206) },
        new string[] { EmbeddedStrings.GetString(-1352263219), EmbeddedStrings.GetString(-1352263196) },
        new string[] { EmbeddedStrings.GetString(-1352263233), EmbeddedStrings.GetString(-1352263266) },
        new string[] { EmbeddedStrings.GetString(-1352263279), EmbeddedStrings.GetString(-1352263256) },
        new string[] { EmbeddedStrings.GetString(-1352263293), EmbeddedStrings.GetString(-1352263326) },
        new string[] { EmbeddedStrings.GetString(-1352263339), EmbeddedStrings.GetString(-1352263316) },
        new string[] { EmbeddedStrings.GetString(-1352263353), EmbeddedStrings.GetString(-1352263386) },
        new string[] { EmbeddedStrings.GetString(-1352263399), EmbeddedStrings.GetString(-1352263376) }
    };
    private ICellTransform source;
    /// <summary>
    /// Per-tile table read by UpdateTransformMode; a zero entry for the current tile selects mode
    /// 0.
    /// </summary>
    private SignificantTable significance;
    /// <summary>
    /// Per-tile, per-component flags; UpdateTransformMode counts how many of the first three are
    /// set.
    /// </summary>
    private PairTable componentTable;
    /// <summary>
    /// Holds 0, 1 or 2 as set by UpdateTransformMode; any other value makes IsPlanar, ToString and
    /// Transform throw.
    /// </summary>
    private int transformMode;
    /// <summary>
    /// Three output buffers, one per component, in compact row order. A slot is set to null once
    /// its component has been handed out, which marks it as needing a recompute.
    /// </summary>
    private int[][] buffers;
    /// <summary>
    /// Reusable request blocks for fetching the three components. In mode 1, blockA, blockB and
    /// blockC carry components 0, 1 and 2; in mode 2, blockA, blockC and blockB do.
    /// </summary>
    private SampleFormat blockA;
    private SampleFormat blockB;
    private SampleFormat blockC;
    /// <summary>
    /// Region and sign of the last computed set of buffers, used to decide whether a later request
    /// can be served from them.
    /// </summary>
    private ChannelState cachedBlock;
    private int[] bitDepths;
    /// <summary>
    /// True when the constructor's boolean argument is false; Transform and InverseTransform then
    /// hand every call to the source.
    /// </summary>
    private bool bypass;

    public PixelGrid(ICellTransform source, BufferSet bufferSet, int[] bitDepths, ArgumentCollection arguments) : base(source)
    {
        this.buffers = new int[3][];
        this.cachedBlock = new ChannelState();
        this.significance = bufferSet.Floats;
        this.componentTable = bufferSet.Longs;
        this.source = source;
        this.bitDepths = bitDepths;
        this.bypass = !arguments.GetBoolean(EmbeddedStrings.GetString(-1352129697));
    }

    public static string[][] GetStringTable()
    {
        return PixelGrid.stringTable;
    }

    public bool IsPlanar()
    {
        int mode = this.transformMode;
        if (mode == 0 || mode == 1)
        {
            return true;
        }
        if (mode == 2)
        {
            return false;
        }
        throw new ArgumentException(EmbeddedStrings.GetString(-1351895695));
    }

    public override string ToString()
    {
        int mode = this.transformMode;
        if (mode == 1)
        {
            return EmbeddedStrings.GetString(-1351896101);
        }
        if (mode == 2)
        {
            return EmbeddedStrings.GetString(-1351896119);
        }
        if (mode != 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351895695));
        }
        return EmbeddedStrings.GetString(-1351895971);
    }

    public int ComputeIndex(int index)
    {
        return this.source.ComputeIndex(index);
    }

    public static int[] ConvertLevels(int[] depths, int mode, int[] result)
    {
        // Modes 1 and 2 mix components 0 to 2, so they need at least three depths, while mode 0
        // accepts any length. A null result is allocated to the length of depths, and components
        // from index 3 on are copied unchanged.
        if (depths.Length < 3 && mode != 0)
        {
            throw new ArgumentException();
        }
        if (result == null)
        {
            result = new int[depths.Length];
        }
        switch (mode)
        {
            case 0:
                Array.Copy(depths, 0, result, 0, depths.Length);
                break;
            case 1:
                if (depths.Length > 3)
                {
                    Array.Copy(depths, 3, result, 3, depths.Length - 3);
                }
                // For depths 8, 8 and 8 the Log2 arguments here are 1023 (256 + 512 + 256 - 1),
                // then 511 and 511; the first result is also lowered by 2 before the final + 1.
                result[0] = IntegerMath.Log2((1 << depths[0]) + (2 << depths[1]) + (1 << depths[2]) - 1) - 2 + 1;
                result[1] = IntegerMath.Log2((1 << depths[2]) + (1 << depths[1]) - 1) + 1;
                result[2] = IntegerMath.Log2((1 << depths[0]) + (1 << depths[1]) - 1) + 1;
                break;
            case 2:
                if (depths.Length > 3)
                {
                    Array.Copy(depths, 3, result, 3, depths.Length - 3);
                }
                // Each row of weights sums to 1, so for equal depths d every weighted sum comes
                // out close to 2^d (close to 256 for d = 8) before Floor and the - 1.
                result[0] = IntegerMath.Log2((int) Math.Floor((1 << depths[0]) * 0.299072 + (1 << depths[1]) * 0.586914 + (1 << depths[2]) * 0.114014) - 1) + 1;
                result[1] = IntegerMath.Log2((int) Math.Floor((1 << depths[0]) * 0.168701 + (1 << depths[1]) * 0.331299 + (1 << depths[2]) * 0.5) - 1) + 1;
                result[2] = IntegerMath.Log2((int) Math.Floor((1 << depths[0]) * 0.5 + (1 << depths[1]) * 0.418701 + (1 << depths[2]) * 0.081299) - 1) + 1;
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns the constructor's bit depth for the component; nothing is clamped here.
    /// </summary>
    public override int Clamp(int component)
    {
        return this.bitDepths[component];
    }

    public SampleFormat InverseTransform(SampleFormat block, int component)
    {
        // Components 3 and above, mode 0 and bypass go to the source's own inverse. For the first
        // three components in modes 1 and 2, the inverse is this class's Transform.
        if (component >= 3 || this.transformMode == 0 || this.bypass)
        {
            return this.source.InverseTransform(block, component);
        }
        return this.Transform(block, component);
    }

    public SampleFormat Transform(SampleFormat block, int component)
    {
        // Bypass is checked before the mode, so it also covers tiles whose mode is 1 or 2.
        if (this.bypass)
        {
            return this.source.Transform(block, component);
        }
        int mode = this.transformMode;
        if (mode == 0)
        {
            return this.source.Transform(block, component);
        }
        if (mode == 1)
        {
            return this.ApplyReversible(block, component);
        }
        if (mode != 2)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351895695));
        }
        return this.ApplyIrreversible(block, component);
    }

    private SampleFormat ApplyReversible(SampleFormat block, int component)
    {
        // Components past the first three need no mixing and pass straight through.
        if (component >= 3 && component < this.GetDepth())
        {
            return this.source.Transform(block, component);
        }
        // Recomputes when this component has already been handed out (its slot is null) or when
        // the requested region is not wholly inside the cached one; Channels and Stride give a
        // region's origin, Length and Offset its size. For a cached region at 0,0 sized 64 by 64,
        // a request at 32,32 sized 64 by 64 ends at 96 and forces a recompute.
        if (this.buffers[component] == null || this.cachedBlock.Channels > block.Channels || this.cachedBlock.Stride > block.Stride || this.cachedBlock.Channels + this.cachedBlock.Length < block.Channels + block.Length || this.cachedBlock.Stride + this.cachedBlock.Offset < block.Stride + block.Offset)
        {
            int width = block.Length;
            int height = block.Offset;
            // The requested component's buffer reuses the block's own array when its size is
            // exactly width times height. Otherwise a new array is allocated and passed to
            // block.WriteValue.
            this.buffers[component] = (int[]) block.VzFgZ();
            if (this.buffers[component] == null || this.buffers[component].Length != height * width)
            {
                this.buffers[component] = new int[height * width];
                block.WriteValue(this.buffers[component]);
            }
            // The other two buffers are fresh arrays of the same length each time, so values from
            // an earlier region never carry over.
            this.buffers[(component + 1) % 3] = new int[this.buffers[component].Length];
            this.buffers[(component + 2) % 3] = new int[this.buffers[component].Length];
            if (this.blockA == null || this.blockA.VzFgZ() != 3)
            {
                this.blockA = new ChannelState();
            }
            if (this.blockB == null || this.blockB.VzFgZ() != 3)
            {
                this.blockB = new ChannelState();
            }
            if (this.blockC == null || this.blockC.VzFgZ() != 3)
            {
                this.blockC = new ChannelState();
            }
            // All three request blocks ask for exactly the caller's region, so the three source
            // components line up sample for sample.
            this.blockA.Length = this.blockB.Length = this.blockC.Length = block.Length;
            this.blockA.Offset = this.blockB.Offset = this.blockC.Offset = block.Offset;
            this.blockA.Channels = this.blockB.Channels = this.blockC.Channels = block.Channels;
            this.blockA.Stride = this.blockB.Stride = this.blockC.Stride = block.Stride;
            this.blockA = (ChannelState) this.source.Transform(this.blockA, 0);
            int[] firstData = (int[]) this.blockA.VzFgZ();
            this.blockB = (ChannelState) this.source.Transform(this.blockB, 1);
            int[] secondData = (int[]) this.blockB.VzFgZ();
            this.blockC = (ChannelState) this.source.Transform(this.blockC, 2);
            int[] thirdData = (int[]) this.blockC.VzFgZ();
            // The output is signed if any input component is, and is laid out compactly: no
            // padding and a row stride (Depth) equal to the width.
            block.IsSigned = (this.blockA.IsSigned || this.blockB.IsSigned || this.blockC.IsSigned);
            block.Padding = 0;
            block.Depth = width;
            this.cachedBlock.IsSigned = block.IsSigned;
            this.cachedBlock.Channels = block.Channels;
            this.cachedBlock.Stride = block.Stride;
            this.cachedBlock.Length = block.Length;
            this.cachedBlock.Offset = block.Offset;
            // Walks all three inputs and the output backwards from the last sample. Input indexes
            // use each block's Padding and Depth, and after each row they drop by Depth - width to
            // skip the part of the row outside the region.
            int target = width * height - 1;
            int firstIndex = this.blockA.Padding + (height - 1) * this.blockA.Depth + width - 1;
            int secondIndex = this.blockB.Padding + (height - 1) * this.blockB.Depth + width - 1;
            int thirdIndex = this.blockC.Padding + (height - 1) * this.blockC.Depth + width - 1;
            for (int row = height - 1; row >= 0; row--)
            {
                int rowStart = target - width;
                while (target > rowStart)
                {
                    // The shift applies to the sum, since + binds tighter than >>, and it floors
                    // negative sums. For first 100, second -10 and third 20: 10 >> 2 = 2, so
                    // component 1 is 98, component 0 is 20 + 98 = 118 and component 2 is -10 + 98
                    // = 88.
                    this.buffers[1][target] = firstData[firstIndex] - (secondData[secondIndex] + thirdData[thirdIndex] >> 2);
                    this.buffers[0][target] = thirdData[thirdIndex] + this.buffers[1][target];
                    this.buffers[2][target] = secondData[secondIndex] + this.buffers[1][target];
                    target--;
                    firstIndex--;
                    secondIndex--;
                    thirdIndex--;
                }
                firstIndex -= this.blockA.Depth - width;
                secondIndex -= this.blockB.Depth - width;
                thirdIndex -= this.blockC.Depth - width;
            }
            // Marks the requested component as handed out. The other two stay cached until their
            // own requests, and a second request for the same component recomputes all three.
            this.buffers[component] = null;
        }
        else if (component >= 0 && component < 3)
        {
            block.WriteValue(this.buffers[component]);
            block.IsSigned = this.cachedBlock.IsSigned;
            // Points the caller at its region inside the cached buffer, whose row stride is the
            // cached width. For a cached origin of 0,0 with width 64 and a request at Channels 8,
            // Stride 2, Padding is 2 * 64 + 8 = 136.
            block.Padding = (block.Stride - this.cachedBlock.Stride) * this.cachedBlock.Length + block.Channels - this.cachedBlock.Channels;
            block.Depth = this.cachedBlock.Length;
            this.buffers[component] = null;
        }
        else
        {
            throw new ArgumentException();
        }
        return block;
    }

    private SampleFormat ApplyIrreversible(SampleFormat block, int component)
    {
        // Components past the first three are not mixed. The source is asked for float samples,
        // which are truncated to int into the caller's block in compact layout, and nothing is
        // cached for them.
        if (component >= 3 && component < this.GetDepth())
        {
            int width = block.Length;
            int height = block.Offset;
            int[] data = (int[]) block.VzFgZ();
            if (data == null)
            {
                data = new int[height * width];
                block.WriteValue(data);
            }
            FloatMatrix matrix = new FloatMatrix(block.Channels, block.Stride, width, height);
            this.source.Transform(matrix, component);
            float[] values = (float[]) matrix.VzFgZ();
            int target = width * height - 1;
            int sourceIndex = matrix.Padding + (height - 1) * matrix.Depth + width - 1;
            for (int row = height - 1; row >= 0; row--)
            {
                int rowStart = target - width;
                while (target > rowStart)
                {
                    data[target] = (int) values[sourceIndex];
                    target--;
                    sourceIndex--;
                }
                sourceIndex -= matrix.Depth - width;
            }
            block.IsSigned = matrix.IsSigned;
            block.Padding = 0;
            block.Depth = width;
        }
        else if (this.buffers[component] == null || this.cachedBlock.Channels > block.Channels || this.cachedBlock.Stride > block.Stride || this.cachedBlock.Channels + this.cachedBlock.Length < block.Channels + block.Length || this.cachedBlock.Stride + this.cachedBlock.Offset < block.Stride + block.Offset)
        {
            int width = block.Length;
            int height = block.Offset;
            this.buffers[component] = (int[]) block.VzFgZ();
            if (this.buffers[component] == null || this.buffers[component].Length != width * height)
            {
                this.buffers[component] = new int[height * width];
                block.WriteValue(this.buffers[component]);
            }
            this.buffers[(component + 1) % 3] = new int[this.buffers[component].Length];
            this.buffers[(component + 2) % 3] = new int[this.buffers[component].Length];
            // Mode 2 reads float samples, so the reusable blocks are FloatMatrix instances here,
            // where mode 1 uses ChannelState.
            if (this.blockA == null || this.blockA.VzFgZ() != 4)
            {
                this.blockA = new FloatMatrix();
            }
            if (this.blockC == null || this.blockC.VzFgZ() != 4)
            {
                this.blockC = new FloatMatrix();
            }
            if (this.blockB == null || this.blockB.VzFgZ() != 4)
            {
                this.blockB = new FloatMatrix();
            }
            this.blockA.Length = this.blockC.Length = this.blockB.Length = block.Length;
            this.blockA.Offset = this.blockC.Offset = this.blockB.Offset = block.Offset;
            this.blockA.Channels = this.blockC.Channels = this.blockB.Channels = block.Channels;
            this.blockA.Stride = this.blockC.Stride = this.blockB.Stride = block.Stride;
            this.blockA = (FloatMatrix) this.source.Transform(this.blockA, 0);
            float[] luminance = (float[]) this.blockA.VzFgZ();
            this.blockC = (FloatMatrix) this.source.Transform(this.blockC, 1);
            float[] blueDifference = (float[]) this.blockC.VzFgZ();
            this.blockB = (FloatMatrix) this.source.Transform(this.blockB, 2);
            float[] redDifference = (float[]) this.blockB.VzFgZ();
            block.IsSigned = (this.blockA.IsSigned || this.blockB.IsSigned || this.blockC.IsSigned);
            block.Padding = 0;
            block.Depth = width;
            this.cachedBlock.IsSigned = block.IsSigned;
            this.cachedBlock.Channels = block.Channels;
            this.cachedBlock.Stride = block.Stride;
            this.cachedBlock.Length = block.Length;
            this.cachedBlock.Offset = block.Offset;
            int target = width * height - 1;
            int luminanceIndex = this.blockA.Padding + (height - 1) * this.blockA.Depth + width - 1;
            int blueIndex = this.blockC.Padding + (height - 1) * this.blockC.Depth + width - 1;
            int redIndex = this.blockB.Padding + (height - 1) * this.blockB.Depth + width - 1;
            for (int row = height - 1; row >= 0; row--)
            {
                int rowStart = target - width;
                while (target > rowStart)
                {
                    // Each output adds 0.5 before the int cast, which truncates toward zero. For
                    // luminance 100, blueDifference 10 and redDifference 10: component 0 is 100 +
                    // 14.02 + 0.5 = 114.52, giving 114; component 1 is 100 - 3.4413 - 7.1414 + 0.5
                    // = 89.9173, giving 89; component 2 is 100 + 17.72 + 0.5 = 118.22, giving 118.
                    this.buffers[0][target] = (int) (luminance[luminanceIndex] + 1.402f * redDifference[redIndex] + 0.5f);
                    this.buffers[1][target] = (int) (luminance[luminanceIndex] - 0.34413f * blueDifference[blueIndex] - 0.71414f * redDifference[redIndex] + 0.5f);
                    this.buffers[2][target] = (int) (luminance[luminanceIndex] + 1.772f * blueDifference[blueIndex] + 0.5f);
                    target--;
                    luminanceIndex--;
                    blueIndex--;
                    redIndex--;
                }
                luminanceIndex -= this.blockA.Depth - width;
                blueIndex -= this.blockC.Depth - width;
                redIndex -= this.blockB.Depth - width;
            }
            this.buffers[component] = null;
        }
        else if (component >= 0 && component <= 3)
        {
            block.WriteValue(this.buffers[component]);
            block.IsSigned = this.cachedBlock.IsSigned;
            block.Padding = (block.Stride - this.cachedBlock.Stride) * this.cachedBlock.Length + block.Channels - this.cachedBlock.Channels;
            block.Depth = this.cachedBlock.Length;
            this.buffers[component] = null;
        }
        else
        {
            throw new ArgumentException();
        }
        return block;
    }

    public override void Assign(int tile, int component)
    {
        ((ICodec2) this.source).Assign(tile, component);
        // The source must move first. cachedValue is refreshed from GetLength afterwards, and
        // UpdateTransformMode reads it to pick the new mode.
        base.cachedValue = this.GetLength();
        this.UpdateTransformMode();
    }

    public override void GetWidth()
    {
        ((ICodec2) this.source).GetWidth();
        // Same order as Assign: forward to the source, refresh cachedValue, then recompute the
        // mode.
        base.cachedValue = this.GetLength();
        this.UpdateTransformMode();
    }

    private void UpdateTransformMode()
    {
        // A zero significance entry for the current tile means no transform (mode 0), whatever the
        // component flags say.
        if ((int) ((CellGrid) this.significance).GetRowData(base.cachedValue) == 0)
        {
            this.transformMode = 0;
            return;
        }
        // Only the first three components are counted. A source with fewer than three can never
        // reach 3, so it yields mode 2 or an exception.
        int count = (((ICodec2) this.source).GetDepth() > 3) ? 3 : ((ICodec2) this.source).GetDepth();
        int matched = 0;
        for (int index = 0; index < count; index++)
        {
            matched += (this.componentTable.g6FgZ(base.cachedValue, index) ? 1 : 0);
        }
        // All three flags set selects mode 1 and none selects mode 2; a mix is rejected, with the
        // tile value in the message.
        if (matched == 3)
        {
            this.transformMode = 1;
            return;
        }
        if (matched == 0)
        {
            this.transformMode = 2;
            return;
        }
        throw new ArgumentException(EmbeddedStrings.GetString(-1351896073) + base.cachedValue.ToString());
    }
}
