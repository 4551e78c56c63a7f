/*
 * Adapts an inner ICellTransform so the caller gets its result in the sample type of the block it
 * passed in. Process gives the block straight to the inner transform when its data type matches
 * the cached buffer. Otherwise it copies the block's layout fields into that buffer and sends the
 * buffer instead. The inner result then replaces the buffer, so the next call compares against
 * that result's type. When the result type still differs from the caller's, its samples are copied
 * into the caller's block as a packed array: float to int with a 2^fixedPoint scale and rounding,
 * or int to float by dividing by the shift the inner transform reports.
 */
using System;

internal sealed class BufferTransformer : DelegatingNodeBase, ICellTransform, ICodec2
{
    private ICellTransform transform;
    /// <summary>
    /// Number of fractional bits for fixed-point conversion. The constructor sets it, and every
    /// int-to-float conversion overwrites it with the inner transform's ComputeIndex value; later
    /// float-to-int conversions reuse that value.
    /// </summary>
    private Int32 fixedPoint;
    /// <summary>
    /// Reusable block passed to the inner transform when the caller's type does not match; after
    /// each call it holds the inner transform's result.
    /// </summary>
    private SampleFormat buffer = new ChannelState();
    public BufferTransformer(ICellTransform source, Int32 shift) : base(source)
    {
        this.transform = source;
        fixedPoint = shift;
    }
    public BufferTransformer(ICellTransform source) : base(source)
    {
        transform = source;
        fixedPoint = 0;
    }
    /// <summary>
    /// Returns the current shift for any component, so an outer wrapper can read the scale this one
    /// last used.
    /// </summary>
    public Int32 ComputeIndex(Int32 component)
    {
        return fixedPoint;
    }
    public SampleFormat InverseTransform(SampleFormat block, Int32 component)
    {
        return Process(block, component, false);
    }
    public SampleFormat Transform(SampleFormat block, Int32 component)
    {
        return Process(block, component, true);
    }

    private SampleFormat Process(SampleFormat block, Int32 component, Boolean forward)
    {
        var dataType = block.GetDataType();
        SampleFormat request;
        if (dataType == buffer.GetDataType())
        {
            request = block;
        }
        else
        {
            // Only the buffer's channel and layout fields are overwritten here; its data array is
            // left for the inner transform to deal with.
            request = buffer;
            request.Channels = block.Channels;
            request.Stride = block.Stride;
            request.Length = block.Length;
            request.Offset = block.Offset;
        }
        if (forward)
        {
            buffer = this.transform.Transform(request, component);
        }
        else
        {
            buffer = this.transform.InverseTransform(request, component);
        }
        if (buffer.GetDataType() == dataType)
        {
            return buffer;
        }

        // The result's Length is used as the row width and its Offset as the row count for the
        // copies below.
        var width = buffer.Length;
        var height = buffer.Offset;
        if (dataType == 3)
        {
            // int
            var target = (Int32[])block.GetData();
            // The target is reallocated only when it is missing or too short; a larger existing
            // array is kept and only its first width*height slots are filled.
            if (target == null || target.Length < width * height)
            {
                target = new Int32[width * height];
                block.WriteValue(target);
            }
            // The output is packed: row pitch equals width and there is no leading padding.
            block.Depth = buffer.Length;
            block.Padding = 0;
            block.IsSigned = buffer.IsSigned;
            var source = (Single[])buffer.GetData();
            if (fixedPoint != 0)
            {
                var scale = (Single)(1 << fixedPoint);
                var row = height - 1;
                var dst = width * height - 1;
                // Copying runs backwards from the last sample. With Padding 0, Depth 6, width 4
                // and height 2, src starts at 9, copies 9 down to 6, then the row step moves it to
                // 3.
                var src = buffer.Padding + (height - 1) * buffer.Depth + width - 1;
                for (; row >= 0; row--)
                {
                    var rowStart = dst - width;
                    while (dst > rowStart)
                    {
                        // Rounds half away from zero. With fixedPoint 2 the scale is 4, so 1.3
                        // becomes 5.7 and truncates to 5, and -1.3 becomes -5.7 and truncates to
                        // -5. Zero takes the second branch and still gives 0.
                        if (source[src] > 0)
                        {
                            target[dst--] = (Int32)(source[src--] * scale + 0.5f);
                        }
                        else
                        {
                            target[dst--] = (Int32)(source[src--] * scale - 0.5f);
                        }
                    }
                    // Skips the gap between rows, Depth minus width samples, so src lands on the
                    // last sample of the row above.
                    src -= buffer.Depth - width;
                }
            }
            else
            {
                var row = height - 1;
                var dst = width * height - 1;
                var src = buffer.Padding + (height - 1) * buffer.Depth + width - 1;
                for (; row >= 0; row--)
                {
                    var rowStart = dst - width;
                    while (dst > rowStart)
                    {
                        if (source[src] > 0)
                        {
                            target[dst--] = (Int32)(source[src--] + 0.5f);
                        }
                        else
                        {
                            target[dst--] = (Int32)(source[src--] - 0.5f);
                        }
                    }
                    src -= buffer.Depth - width;
                }
            }
        }
        else if (dataType == 4)
        {
            // float
            var target = (Single[])block.GetData();
            if (target == null || target.Length < width * height)
            {
                target = new Single[width * height];
                block.WriteValue(target);
            }
            block.Depth = buffer.Length;
            block.Padding = 0;
            block.IsSigned = buffer.IsSigned;
            var source = (Int32[])buffer.GetData();
            // The shift is taken from the inner transform for this component, so this conversion
            // divides by the same power of two the producer used.
            fixedPoint = this.transform.ComputeIndex(component);
            if (fixedPoint != 0)
            {
                var scale = 1f / (1 << fixedPoint);
                var row = height - 1;
                var dst = width * height - 1;
                var src = buffer.Padding + (height - 1) * buffer.Depth + width - 1;
                for (; row >= 0; row--)
                {
                    var rowStart = dst - width;
                    while (dst > rowStart)
                    {
                        target[dst--] = source[src--] * scale;
                    }
                    src -= buffer.Depth - width;
                }
            }
            else
            {
                var row = height - 1;
                var dst = width * height - 1;
                var src = buffer.Padding + (height - 1) * buffer.Depth + width - 1;
                for (; row >= 0; row--)
                {
                    var rowStart = dst - width;
                    while (dst > rowStart)
                    {
                        target[dst--] = source[src--];
                    }
                    src -= buffer.Depth - width;
                }
            }
        }
        else
        {
            // Only data types 3 and 4 have conversions; any other mismatching type is rejected.
            throw new ArgumentException(EmbeddedStrings.GetString(-1351889234));
        }
        return block;
    }
}
