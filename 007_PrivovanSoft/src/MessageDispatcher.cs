/*
 * Keeps a lazily created list of subscriptions, each a message name, a callback and a once flag,
 * and runs the matching callbacks for an event. Subscription is a struct compared by value, so
 * Unsubscribe removes an entry only when the name, callback and once flag all match the ones used
 * to subscribe. InvokeListeners loops over a snapshot, so callbacks may subscribe or unsubscribe
 * while it runs. Dispatch checks the event's flags, clears MetaKey and hands the event to ev.Z
 * with this dispatcher.
 */
using System;
using System.Collections.Generic;

internal abstract class MessageDispatcher : EventTarget
{
	private List<Subscription> subscriptions;

	protected MessageDispatcher()
	{
	}

	private List<Subscription> GetSubscriptions()
	{
		return subscriptions ?? (subscriptions = new List<Subscription>());
	}

	/// <summary>
	/// A null callback is ignored. Duplicate subscriptions are kept, and each one fires.
	/// </summary>
	public void Subscribe(string messageName, NodeEventHandler callback = null, bool once = false)
	{
		if (callback != null)
		{
			GetSubscriptions().Add(new Subscription { MessageName = messageName, Callback = callback, Once = once });
		}
	}

	public void Unsubscribe(string messageName, NodeEventHandler callback = null, bool once = false)
	{
		if (callback != null)
		{
			subscriptions?.Remove(new Subscription { MessageName = messageName, Callback = callback, Once = once });
		}
	}

	public void ClearSubscriptions()
	{
		if (subscriptions != null)
		{
			subscriptions.Clear();
		}
	}

	public void InvokeListeners(DomEvent ev)
	{
		if (subscriptions != null)
		{
			string type = ev.Detail;
			Subscription[] current = subscriptions.ToArray();
			EventTarget target = ev.LineNumber;
			EventPhase phase = ev.ColumnNumber;

			foreach (Subscription subscription in current)
			{
				// A subscription removed by an earlier callback in this same pass is skipped, even
				// though it is still in the snapshot.
				if (subscriptions.Contains(subscription) && StringUtil.Z(subscription.MessageName, type))
				{
					// Once flag value 2 is set on the event, the loop stops, so later matching
					// subscriptions are not called.
					if ((ev.njh() & (EventFlags)2) == (EventFlags)2)
					{
						break;
					}

					// Once-subscriptions are skipped in phase 3, and the others are skipped in
					// phase 1. In phase 2 both kinds run.
					if (!subscription.Once || phase != (EventPhase)3)
					{
						if (subscription.Once || phase != (EventPhase)1)
						{
							subscription.Callback.Invoke(target, ev);
						}
					}
				}
			}
		}
	}

	public bool IsSubscribed(string messageName)
	{
		if (subscriptions != null)
		{
			foreach (Subscription subscription in subscriptions)
			{
				if (StringUtil.Z(subscription.MessageName, messageName))
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool Dispatch(DomEvent ev)
	{
		// Throws DomException code 11 in three cases: the event is null, flag 16 is set, or flag 8
		// is not set.
		if (ev == null || (ev.njh() & (EventFlags)16) == (EventFlags)16 || (ev.njh() & (EventFlags)8) != (EventFlags)8)
		{
			throw new DomException((ErrorCode2)11);
		}

		ev.MetaKey = false;
		return ev.Z(this);
	}

	private struct Subscription
	{
		public string MessageName;
		public NodeEventHandler Callback;
		public bool Once;
	}
}
