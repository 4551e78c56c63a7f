/// <summary>
/// Allows the request only when LeafRule finds a value for the request's axFgu key and that value,
/// converted to i0, equals the expected value. The expected value is default(i0), or, when rTFgu
/// holds, iq if the low byte of rTFgZ is 0 and gN otherwise.
/// </summary>
internal sealed class ActivationRule : BaseMatcher
{
    public bool IsAllowed(AccessRequest pExprParser, IBoxMetrics pAst)
    {
        var clCon = QueryExtensions.ExecuteQuery(RuleSets.LeafRule, pExprParser.axFgu()!);
        if (clCon != null)
        {
            var value = default(i0);
            var type = ValueExtensions.ToDouble<i0>(clCon);

            if (pAst.rTFgu())
            {
                value = (byte)pAst.rTFgZ() == 0 ? i0.iq : i0.gN;
            }
            return type == value;
        }
        return false;
    }
}
