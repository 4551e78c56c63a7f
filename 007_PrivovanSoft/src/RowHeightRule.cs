/// <summary>
/// Matches a box when its bottom divided by 96 is at most, at least or exactly equal to a double
/// read from the request value, depending on the request's flags; a bottom of 192 gives 2. A null
/// value never matches.
/// </summary>
internal sealed class RowHeightRule : BaseMatcher
{
    public RowHeightRule()
    {
    }

    public bool Evaluate(AccessRequest request, IBoxMetrics box)
    {
        INode value = QueryExtensions.WithFallback(RuleSets.DoubleRuleB, request.GetValue());
        if (value != null)
        {
            double expected = ValueExtensions.ToDouble(value);
            float actual = box.GetBottom() / 96f;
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
