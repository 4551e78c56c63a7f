/*
 * Fills the inherited table u so that entry i is floor(maxValue·(i/(size−1))^g + 0.5), with g from
 * eo.u(source.khd(0)); for size 256, maxValue 255 and g 2, entry 128 is 64.
 */
using System;

namespace PrivovanSoft.Document;

internal sealed class GammaCurve : Vv
{
    public GammaCurve(eo source, int size, int maxValue) : base(source, size, maxValue)
    {
        double gamma = eo.u(source.khd(0));
        for (int i = 0; i < size; i++)
        {
            this.u[i] = (int)Math.Floor(Math.Pow((double)i / (double)(size - 1), gamma) * maxValue + 0.5);
        }
    }
}
