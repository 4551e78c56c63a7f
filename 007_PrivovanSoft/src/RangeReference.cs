/*
 * Immutable node holding two parts and an optional third. The display name describes the first two
 * as a pair and appends a separator and the third part's display name only when the third part is
 * non-null.
 */
using SkiaSharp;

/// <summary>
/// Represents a pair of values with an optional third value.
/// </summary>
internal sealed class RangeReference : ExpressionBase, INode{
	readonly INode target;
	readonly INode second;
	readonly INode origin;
	public RangeReference (INode target, INode second,
	                             INode origin) {
		this.target = target;
		this.second = second;
		this.origin = origin;
	}
	
	public string DisplayName() {
		string mim = new ColorPair(target, second).Describe();
		if (origin == null) {
			return mim;
		}
		return mim + EmbeddedStrings.GetString(-1352011435)
			+ origin.DisplayName();
	}
	
	public INode LeftPart() {
		return target;
	}
	
	public INode RightPart () {
		return second;
	}
	
	public INode TailPart () {
		return origin;
	}
}
