using System;

internal sealed class ChangeTracker2
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	/// <summary>
	/// Handlers are added and removed lock-free: each attempt combines against a snapshot and
	/// retries if another thread swapped the field in between.
	/// </summary>
	private EventHandler changed;

	public void AddChanged(EventHandler handler)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler3;
		do
		{
			eventHandler3 = eventHandler;
			EventHandler eventHandler2 = (EventHandler)Delegate.Combine(eventHandler3, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, eventHandler2, eventHandler3);
		}
		while ((object)eventHandler != eventHandler3);
	}

	public void RemoveChanged(EventHandler handler)
	{
		EventHandler eventHandler = changed;
		EventHandler eventHandler3;
		do
		{
			eventHandler3 = eventHandler;
			EventHandler eventHandler2 = (EventHandler)Delegate.Remove(eventHandler3, handler);
			eventHandler = System.Threading.Interlocked.CompareExchange(ref changed, eventHandler2, eventHandler3);
		}
		while ((object)eventHandler != eventHandler3);
	}

	public int GetLeft()
	{
		return left;
	}

	public void SetLeft(int value)
	{
		left = value;
	}

	public int GetTop()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
	}

	public int GetRight()
	{
		return right;
	}

	public void SetRight(int value)
	{
		right = value;
	}

	public int GetBottom()
	{
		return bottom;
	}

	public void SetBottom(int value)
	{
		bottom = value;
	}

	public void RaiseChanged()
	{
		// Copies the field once via null-conditional, so a concurrent removal cannot make the
		// invoke hit null.
		this.changed?.Invoke(this, new EventArgs());
	}
}
