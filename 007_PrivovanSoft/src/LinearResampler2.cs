/// <summary>
/// Fills Values with count samples at evenly spaced positions across source. Each sample is
/// interpolated linearly between the two nearest entries, multiplied by scale and rounded to an
/// integer.
/// </summary>
internal sealed class LinearResampler2 : TableBase
{
    public LinearResampler2(ArrayShape source, int count, int scale)
        : base(source, count, scale)
    {
        int index, lower;
        double position;
        int upper;
        double floor, low, value;
        // Maps index 0 to the first entry and count - 1 to the last. For source length 5 and count
        // 9 the step is 0.5, so index 3 sits at 1.5 and blends entries 1 and 2 equally.
        double step = (double)(source.Length - 1) / (double)(count - 1);
        for (index = 0; index < count; index++)
        {
            position = index * step;
            floor = System.Math.Floor(position);
            lower = (int)floor;
            upper = (int)System.Math.Ceiling(position);
            if (lower == upper)
            {
                value = ArrayShape.FromUnitRange(source.GetValue(lower));
            }
            else
            {
                low = ArrayShape.FromUnitRange(source.GetValue(lower));
                double high = ArrayShape.FromUnitRange(source.GetValue(upper));
                value = low + (high - low) * (position - floor);
            }
            // Adding 0.5 before Floor rounds halves upward, so 2.5 becomes 3 and -2.5 becomes -2.
            this.Values[index] = (int)System.Math.Floor(value * scale + 0.5);
        }
    }
}
