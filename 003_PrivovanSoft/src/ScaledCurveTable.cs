/// <summary>
/// Resamples a curve into count evenly spaced values by interpolating linearly between neighboring
/// normalized points, then scaling each by scale and rounding half up. For example, 4 points and
/// count 3 give a step of 1.5, so the middle sample lies halfway between points 1 and 2.
/// </summary>
internal sealed class ScaledCurveTable : CurveTableBase
{
	public ScaledCurveTable(CurveData curve, int count, int scale)
		: base(curve, count, scale)
	{
		int num = curve.PointCount - 1;
		double num2 = (double)num / (double)(count - 1);
		for (int i = 0; i < count; i++)
		{
			double num3 = (double)i * num2;
			double num4 = System.Math.Floor(num3);
			int num5 = (int)num4;
			int num6 = (int)System.Math.Ceiling(num3);
			double num8;
			if (num5 == num6)
			{
				double num7 = CurveData.Normalize(curve.GetRawValue(num5));
				num8 = num7;
			}
			else
			{
				double num9 = CurveData.Normalize(curve.GetRawValue(num5));
				double num10 = CurveData.Normalize(curve.GetRawValue(num6));
				num8 = num9 + (num10 - num9) * (num3 - num4);
			}
			this.Values[i] = (int)System.Math.Floor(num8 * (double)scale + 0.5);
		}
	}
}
