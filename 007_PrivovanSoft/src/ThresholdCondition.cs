/// <summary>
/// Tests a box's width-to-height ratio against the requested value: at most that value for a
/// maximum, at least it for a minimum, otherwise exact equality. No value means no match.
/// </summary>
internal sealed class ThresholdCondition : BaseMatcher
{
    public ThresholdCondition()
    {
    }

    public bool Matches(AccessRequest request, IBoxMetrics metrics)
    {
        INode value = QueryExtensions.WithFallback(RuleSets.DoubleRuleD, request.Value);
        if (value != null)
        {
            double expected = ValueExtensions.ToDouble(value);
            double ratio = (double)metrics.Width / (double)metrics.Height;
            if (request.IsMaximum)
            {
                return ratio <= expected;
            }
            if (request.IsMinimum)
            {
                return ratio >= expected;
            }
            return expected == ratio;
        }
        return false;
    }
}
