/*
 * Yields this branch if asked, then its inner node and that node's descendants, unless _inner is
 * null or ScopeOwner is set to some node other than this.
 */
using System.Collections.Generic;

internal sealed partial class ScopedBranch : BranchNode
{
	internal IEnumerable<Component> ScopedDescendants(bool includeSelf)
	{
		if (includeSelf)
		{
			yield return this;
		}
		if (_inner == null || ScopeOwner() != null && ScopeOwner() != this)
		{
			yield break;
		}
		yield return _inner;
		foreach (Component descendant in _inner.Descendants(false))
		{
			yield return descendant;
		}
	}
}
