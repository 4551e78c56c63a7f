/// <summary>
/// Fills a byte table of maxIndex + 1 entries. Indices up to linearLimit get slope × i, and the
/// rest get scale × (i / maxIndex)^exponent − offset. Each value is rounded half up with Floor(x +
/// 0.5) and cast to byte without clamping. Create is a plain factory over the constructor.
/// </summary>
internal sealed class GammaLookupTable : PixelBuffer
{
    protected internal GammaLookupTable(int linearLimit, double slope, int maxIndex, double scale, double exponent, double offset)
      : base(maxIndex + 1, 0)
    {
        int index;
        for (index = 0; index <= linearLimit; ++index)
            this.samples[index] = (byte)System.Math.Floor(slope * (double)index + 0.5);
        while (index <= maxIndex)
        {
            this.samples[index] = (byte)System.Math.Floor(scale * System.Math.Pow((double)index * (1.0 / (float)maxIndex), exponent) - offset + 0.5);
            ++index;
        }
    }

    public static GammaLookupTable Create(int linearLimit, double slope, int maxIndex, double scale, double exponent, double offset)
    {
        return new GammaLookupTable(linearLimit, slope, maxIndex, scale, exponent, offset);
    }
}
