/*
 * Holds three float arrays and twelve scalar values (nine float, three int) in assembly-visible
 * fields. The empty constructor leaves every field at its default. The other constructor copies
 * each argument straight into a field with no checks.
 */
using SkiaSharp;

internal sealed class FilterKernel
{
    internal float[][] Channels;
    internal float Bias;
    internal float Threshold;
    internal float Gain;
    internal int Width;
    internal int Height;
    internal int Count;
    internal float Radius;
    internal float Padding;
    internal float Tolerance;
    internal float Spread;
    internal float Weight;
    internal float Shift;

    public FilterKernel() { }

    public FilterKernel(float[] inColumn, float[] middleColumn, float[] outColumn,
               float minX, float maxX, float minY, int xResolution, int yResolution, int nComps,
               float inR, float inG, float inB, float rangeR, float rangeG, float rangeB)
    {
        // The arrays are stored by reference in the order in, middle, out, so Channels[0] is
        // inColumn and later writes to the caller's arrays show through here.
        Channels = new float[][] { inColumn, middleColumn, outColumn };
        // Field names differ from the parameter names. The scalars map in declaration order: minX
        // goes to Bias, maxX to Threshold, minY to Gain, xResolution to Width, and so on through
        // rangeB to Shift.
        this.Bias = minX;
        this.Threshold = maxX;
        this.Gain = minY;
        this.Width = xResolution;
        this.Height = yResolution;
        this.Count = nComps;
        this.Radius = inR;
        this.Padding = inG;
        this.Tolerance = inB;
        this.Spread = rangeR;
        this.Weight = rangeG;
        this.Shift = rangeB;
    }
}
