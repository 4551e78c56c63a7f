/// <summary>
/// Compares metrics.rTFgC() with a minimum-aggregated threshold from the WidthRuleA entry for the
/// request's feature. The request's flags choose at most, at least or exact equality, and a missing
/// entry gives false.
/// </summary>
internal sealed class ThresholdRule2 : BaseMatcher
{
	public bool Evaluate(AccessRequest request, IBoxMetrics metrics)
	{
		INode node = QueryExtensions.ExecuteQuery(RuleSets.WidthRuleA, request.GetFeatureName());
		if (node != null)
		{
			double threshold = ValueExtensions.ToDoubleAt(node, (IRenderOptions)metrics, AggregateKind.Min);
			double actual = metrics.rTFgC();
			if (request.axFgu())
			{
				return actual <= threshold;
			}
			if (request.axFgZ())
			{
				return actual >= threshold;
			}
			return threshold == actual;
		}
		return false;
	}
}
