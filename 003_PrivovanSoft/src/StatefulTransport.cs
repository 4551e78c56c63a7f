/// <summary>
/// Abstract element base holding completed and closed flags that outside code can read but only
/// this class can change.
/// </summary>
internal abstract class StatefulTransport : ElementBase2
{
	private bool completed;

	private bool closed;

	/// <summary>
	/// Subclasses supply the NameTriple binding through this getter and the setter overload below.
	/// </summary>
	internal abstract NameTriple Binding();

	internal abstract void Binding(NameTriple value);

	public StatefulTransport(ContainerContext context, string name, string uri, ElementFlags flags = default)
		: base(context, name, uri, flags)
	{
		this.SetCompleted(value: false);
	}

	internal bool IsCompleted()
	{
		return completed;
	}

	private void SetCompleted(bool value)
	{
		completed = value;
	}

	internal bool IsClosed()
	{
		return closed;
	}

	private void SetClosed(bool value)
	{
		closed = value;
	}
}
