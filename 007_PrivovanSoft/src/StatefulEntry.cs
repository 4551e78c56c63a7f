/// <summary>
/// An abstract node base that adds locked and hidden flags; both start false and only this class
/// can change them. Subclasses must implement GetHandle and SetHandle for an H3 value.
/// </summary>
internal abstract class StatefulEntry : Node
{
	public StatefulEntry(DocumentContext context, string localName, string namespaceUri, ElementFlags2 flags = default(ElementFlags2)) : base(context, localName, namespaceUri, flags)
	{
		this.SetLocked(false);
	}

	internal bool IsLocked()
	{
		return this.locked;
	}

	private void SetLocked(bool value)
	{
		this.locked = value;
	}

	internal bool IsHidden()
	{
		return this.hidden;
	}

	private void SetHidden(bool value)
	{
		this.hidden = value;
	}

	internal abstract H3 GetHandle();

	internal abstract void SetHandle(H3 handle);

	private bool locked;

	private bool hidden;
}
