/*
 * Fills the inherited samples array with count values resampled from the points of an ArrayShape
 * by linear interpolation. Each value is then scaled and rounded to a short. Each output index
 * maps to a fractional position across the shape's T source points. Whole-number positions take
 * the source value directly; the others blend the two neighbouring values.
 */
using System;

internal sealed class InterpolatedCurve : PixelBuffer
{
    #region Constructors

    public InterpolatedCurve(ArrayShape shape, int count, int scale) : base(shape, count, scale)
    {
        // The spacing between sample positions, in source units. With T = 4 and count = 3, step is
        // 1.5, giving positions 0, 1.5 and 3.
        double step = (double)(shape.T - 1) / (double)(count - 1);
        for (int i = 0; i < count; i++)
        {
            double position = i * step;
            double lower = Math.Floor(position);
            int lowerIndex = (int)lower;
            int upperIndex = (int)Math.Ceiling(position);
            double value;
            // A whole-number position reads one source value. Position 1.5 instead takes value 1
            // plus half the difference to value 2.
            if (lowerIndex == upperIndex)
            {
                value = ArrayShape.Z(shape.mla(lowerIndex));
            }
            else
            {
                double lowerValue = ArrayShape.Z(shape.mla(lowerIndex));
                double upperValue = ArrayShape.Z(shape.mla(upperIndex));
                value = lowerValue + ((upperValue - lowerValue) * (position - lower));
            }
            // Adding 0.5 before Math.Floor rounds halves upward, so 2.5 becomes 3 and -2.5 becomes
            // -2. The result is then cast to short.
            this.samples[i] = (short)Math.Floor((value * scale) + 0.5);
        }
    }

    #endregion Constructors
}
