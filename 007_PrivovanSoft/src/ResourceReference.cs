/*
 * Links a fixed label to a source ImageReference and a target BookmarkNode, both assigned after
 * construction, and builds a TextSelection spanning the two.
 */
using System;
internal sealed class ResourceReference
{
	private readonly string label;

	private ImageReference source;

	private BookmarkNode target;

	internal ResourceReference(string label)
	{
		this.label = label;
	}

	public string GetLabel()
	{
		return label;
	}

	public ImageReference GetSource()
	{
		return source;
	}

	internal void SetSource(ImageReference value)
	{
		source = value;
	}

	public BookmarkNode GetTarget()
	{
		return target;
	}

	internal void SetTarget(BookmarkNode value)
	{
		target = value;
	}

	/// <summary>
	/// Returns null until both ends are set; an inclusive edge spans from the source's start to the
	/// target's end.
	/// </summary>
	public TextSelection CreateEdge(bool inclusive)
	{
		if (GetSource() == null || GetTarget() == null)
		{
			return null;
		}
		if (inclusive)
		{
			return new TextSelection(((TreeNode2)GetSource()).Range().Start(), ((TreeNode2)GetTarget()).Range().End());
		}
		// An exclusive edge starts after the source and ends before the target. When a neighbour
		// is missing or is the other end itself, the source's end or the target's start is used
		// instead.
		TreeNode2 afterSource = ((TreeNode2)GetSource()).Next();
		TreeNode2 beforeTarget = GetTarget().Previous();
		NodePosition start = (((object)afterSource != GetTarget() && afterSource != null) ? afterSource.Range().Start() : ((TreeNode2)GetSource()).Range().End());
		NodePosition end = (((object)beforeTarget != GetSource() && beforeTarget != null) ? beforeTarget.Range().End() : ((TreeNode2)GetTarget()).Range().Start());
		return new TextSelection(start, end);
	}
}
