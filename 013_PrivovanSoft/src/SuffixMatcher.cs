using System;

/// <summary>
/// Matches a request path through PathJoiner.u against vxFgu(), or by a case-insensitive ending of
/// a fixed prefix plus the extension.
/// </summary>
internal sealed class SuffixMatcher : SuffixRuleBase
{
	private readonly string suffix;

	public SuffixMatcher(string extension) : base(Constants.C, extension)
	{
		this.suffix = StringTable.Z(401671618) + extension;
	}

	public override bool MatchesSuffix(RenderRequest request)
	{
		string path = request.D();
		return PathJoiner.u(path, this.vxFgu()) || path.EndsWith(this.suffix, StringComparison.OrdinalIgnoreCase);
	}
}
