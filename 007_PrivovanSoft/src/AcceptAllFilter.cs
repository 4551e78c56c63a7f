/// <summary>
/// Matcher whose Accepts ignores the request and metrics and always returns true.
/// </summary>
internal sealed class AcceptAllFilter : BaseMatcher
{
	public AcceptAllFilter()
	{
	}

	public bool Accepts(AccessRequest request, IBoxMetrics metrics)
	{
		return true;
	}
}
