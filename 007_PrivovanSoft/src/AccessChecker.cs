/// <summary>
/// Looks up a node with RuleSets.NodeRuleA and matches its AccessLevel against the remaining count:
/// Full from 30, Limited from 1 to 29, None at zero or below, false without a node.
/// </summary>
internal sealed class AccessChecker : BaseMatcher
{
    public AccessChecker()
	{
	}

	public bool Matches(AccessRequest request, IBoxMetrics metrics)
	{
		INode value = QueryExtensions.ExecuteQuery(RuleSets.NodeRuleA, request.axFgu());
		if (value != null)
		{
			AccessLevel level = ValueExtensions.Z<AccessLevel>(value);
			int left = metrics.GetLeft();
			if (left >= 30)
			{
				return level == AccessLevel.Full;
			}
			if (left > 0)
			{
				return level == AccessLevel.Limited;
			}
			return level == AccessLevel.None;
		}
		return false;
	}
}
