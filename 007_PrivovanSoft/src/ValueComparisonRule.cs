/// <summary>
/// Matches when the metrics' bottom value is at most, at least, or equal to the request's integer
/// value, as the request specifies. A request whose value resolves to null never matches.
/// </summary>
internal sealed class ValueComparisonRule : BaseMatcher
{
	public ValueComparisonRule()
	{
	}

	public bool Matches(AccessRequest request, IBoxMetrics metrics)
	{
		INode value = QueryExtensions.WithFallback(RuleSets.MarginRule, request.GetValue());
		if (value != null)
		{
			int expected = ValueExtensions.ToInteger(value);
			int actual = metrics.GetBottom();
			if (request.IsMaximum())
			{
				return actual <= expected;
			}
			if (request.IsMinimum())
			{
				return actual >= expected;
			}
			return expected == actual;
		}
		return false;
	}
}
