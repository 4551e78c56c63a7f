/// <summary>
/// Compares a feature's expected ratio with rTFgZ / rTFgu. When axFgu holds the ratio must not
/// exceed the expected value, when axFgZ holds it must reach it, and otherwise the two must be
/// equal. Example: 1920 / 1080 ≈ 1.78 passes an at-least check against 1.5.
/// </summary>
internal sealed class RatioConstraint : O2
{
	public bool MatchesRatio(ax feature, IMetrics metrics)
	{
		IKey value = WA.Z(StyleSource.dh, feature.GetFeatureName());
		if (value != null)
		{
			double expected = Ix.Z(value);
			double actual = (double)metrics.rTFgZ() / (double)metrics.rTFgu();
			if (feature.axFgu())
			{
				return actual <= expected;
			}
			if (feature.axFgZ())
			{
				return actual >= expected;
			}
			return expected == actual;
		}
		return false;
	}
}
