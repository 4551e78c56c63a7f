/// <summary>
/// Checks a box's width against a rule picked by the request's feature name from
/// RuleSets.WidthRuleA, converting the rule's value for this box as a width. A max request passes
/// when the width is at or below that value, a min request when it is at or above it, and any other
/// request only on exact double equality. A missing rule fails.
/// </summary>
internal sealed class ThresholdFilter : BaseMatcher
{
    public ThresholdFilter()
    {
    }

    public bool Passes(AccessRequest math, IBoxMetrics pt)
    {
        INode op = QueryExtensions.ExecuteQuery(RuleSets.WidthRuleA, math.GetFeatureName());

        if (op != null)
        {
            double tmp = ValueExtensions.ToDoubleAt(op, (IRenderOptions)pt, AggregateKind.Width);
            double result = pt.GetWidth();

            if (math.IsMax())
            {
                return result <= tmp;
            }
            else if (math.IsMin())
            {
                return result >= tmp;
            }

            return tmp == result;
        }
        return false;
    }
}
