/// <summary>
/// Matches only when a node is found for the request and whether it is named DB agrees with whether
/// metrics' GetTop reaches rTFgC.
/// </summary>
internal sealed class ScoreRule : BaseMatcher
{
	public ScoreRule()
	{
	}

	public bool O2FgZ(AccessRequest request, IBoxMetrics metrics)
	{
		INode k = QueryExtensions.ExecuteQuery(RuleSets.NodeRuleCG, request.axFgu());
		if (k != null)
		{
			bool num = ValueExtensions.IsNamed(k, EasingNames.DB);
			bool flag = metrics.GetTop() >= metrics.rTFgC();
			return num == flag;
		}
		return false;
	}
}
