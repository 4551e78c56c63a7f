/*
 * Fills Values with round((i/(count-1))^exponent * range); for example, count 5, exponent 2 and
 * range 100 give 0, 6, 25, 56, 100.
 */
using System;

internal sealed class PowerCurveTable : TableBase
{
	public PowerCurveTable(ArrayShape shape, int count, int range) : base(shape, count, range)
	{
		double exponent = ArrayShape.u(shape.mla(0));
		for (int i = 0; i < count; i++)
		{
			this.Values[i] = (int)Math.Floor(Math.Pow((double)i / (double)(count - 1), exponent) * (double)range + 0.5);
		}
	}
}
