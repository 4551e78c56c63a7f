/*
 * Extension methods that dispatch events with MetaKey set to true. They either build a DomEvent
 * from a type and flags, reuse an event passed in, or create a T that a callback configures.
 * WaitForEventAsync turns the next event of a given type on a target into a task.
 */
using System;
using System.Threading.Tasks;

internal static class EventBus
{
	public static bool SendWithOptions(this EventTarget target, string type, bool bubbles, bool cancelable)
	{
		DomEvent domEvent = new DomEvent
		{
			MetaKey = true
		};
		domEvent.Init(type, bubbles, cancelable);
		return domEvent.Dispatch(target);
	}

	public static bool SendMessage(this EventTarget target, DomEvent domEvent)
	{
		domEvent.MetaKey = true;
		return domEvent.Dispatch(target);
	}

	public static bool SendEvent<T>(this EventTarget target, Action<T> configure, EventTarget destination) where T : DomEvent, new()
	{
		T val = new T
		{
			MetaKey = true
		};
		configure(val);
		// A null destination sends the event to the extended target itself.
		return val.Dispatch(destination ?? target);
	}

	public static async Task<DomEvent> WaitForEventAsync<TEventTarget>(this TEventTarget target, string type) where TEventTarget : EventTarget
	{
		if (target == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029736));
		}
		if (type == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1352029745));
		}
		TaskCompletionSource<DomEvent> completion = new TaskCompletionSource<DomEvent>();
		// TrySetResult lets later events arrive harmlessly once the task is complete. The finally
		// block removes the listener however the await ends.
		NodeEventHandler handler = (sender, received) => completion.TrySetResult(received);
		target.AddEventListener(type, handler, false);
		try
		{
			return await completion.Task.ConfigureAwait(false);
		}
		finally
		{
			target.RemoveEventListener(type, handler, false);
		}
	}
}
