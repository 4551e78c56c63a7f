/// <summary>
/// Grants access only when querying the request's value with RuleSets.NodeRuleAT finds a node that
/// converts to FeatureOption.Default. Finding no node denies access.
/// </summary>
internal sealed class PermissionChecker : BaseMatcher
{
    public PermissionChecker()
    {
    }

    public bool IsAccessAllowed(AccessRequest request, IBoxMetrics metrics)
    {
        INode node = QueryExtensions.ExecuteQuery(RuleSets.NodeRuleAT, request.GetValue());
        if (node != null && ValueExtensions.ToEnum<FeatureOption>(node) == FeatureOption.Default)
            return true;
        return false;
    }
}
