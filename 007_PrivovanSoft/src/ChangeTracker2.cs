/*
 * Holds four integer edges and a changed event whose subscription is lock-free. Setters only store
 * values and never raise the event, so callers must call RaiseChanged themselves, which lets
 * several edges change before one notification.
 */
using System;

internal sealed class ChangeTracker2
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	private EventHandler changed;

	public void AddChanged(EventHandler handler)
	{
		// Retries when another thread replaced changed between the read and CompareExchange, so no
		// concurrent add is lost.
		EventHandler current = changed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler updated = (EventHandler)Delegate.Combine(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
		}
		while ((object)current != previous);
	}

	public void RemoveChanged(EventHandler handler)
	{
		EventHandler current = changed;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler updated = (EventHandler)Delegate.Remove(previous, handler);
			current = System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
		}
		while ((object)current != previous);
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
		// The null-conditional call does nothing when no handler is subscribed.
		this.changed?.Invoke(this, new EventArgs());
	}
}
