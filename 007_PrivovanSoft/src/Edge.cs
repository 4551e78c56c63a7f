/// <summary>
/// Holds a list of PathSegment children, a PageSize style value and an enabled flag. When an owner
/// is set, SetStyleValue and SetEnabled ask the owner's LayoutNode3 to Refresh.
/// </summary>
sealed class Edge
{
	private ItemCollection5 owner;

	private readonly ChangeTrackedList children;

	private PageSize styleValue;

	private bool enabled;

	internal Edge()
	{
		children = new ChangeTrackedList(this);
	}

	internal ItemCollection5 Owner()
	{
		return owner;
	}

	internal void Owner(ItemCollection5 value)
	{
		owner = value;
	}

	public ChangeTrackedList GetChildren()
	{
		return children;
	}

	public PageSize GetStyleValue()
	{
		return styleValue;
	}

	public void SetStyleValue(PageSize value)
	{
		NotifyChanged();
		styleValue = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		NotifyChanged();
		enabled = value;
	}

	public Edge Clone()
	{
		// The clone starts without an owner, so its setters trigger no refresh. Its children are
		// the same segment objects, not copies.
		Edge edge = new Edge();
		edge.SetStyleValue(GetStyleValue());
		edge.SetEnabled(IsEnabled());
		Edge clone = edge;
		foreach (PathSegment item in GetChildren())
		{
			clone.GetChildren().Add(item);
		}
		return clone;
	}

	internal void NotifyChanged()
	{
		if (Owner() != null)
		{
			((LayoutNode3)Owner().GetOwner()).Refresh();
		}
	}
}
