/*
 * Models a DOM-style event and runs its dispatch. Dispatch collects the target's ancestors, calls
 * each ancestor outermost first in the capturing phase, then the target, then the ancestors
 * innermost first when the event bubbles. Stop and cancel requests are bits in one flags field
 * that the public methods set and Dispatch reads between calls. InitEvent, called directly or
 * through the typed constructor, sets type, bubbles and cancelable, and it leaves them alone while
 * a dispatch is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[DomName("Event")]
internal class DomEvent : EventArgs
{
	private EventFlags flags;

	private EventPhase phase;

	private EventTarget currentTarget;

	private EventTarget target;

	private bool bubbles;

	private bool cancelable;

	private string type;

	private DateTime timeStamp;

	private bool isTrusted;

	public DomEvent()
	{
		this.flags = EventFlags.None;
		this.phase = EventPhase.None;
		// timeStamp is local time at construction, not at dispatch.
		this.timeStamp = DateTime.Now;
	}

	[EventAttribute, OptionAttribute2(1, true)]
	public DomEvent(string type, bool bubbles = false, bool cancelable = false) : this()
	{
		this.InitEvent(type, bubbles, cancelable);
	}

	internal EventFlags GetFlags()
	{
		return this.flags;
	}

	[DomName("type")]
	public string Detail
	{
		get
		{
			return this.type;
		}
	}

	[DomName("target")]
	public EventTarget Media
	{
		get
		{
			return this.target;
		}
	}

	[DomName("currentTarget")]
	public EventTarget LineNumber
	{
		get
		{
			return this.currentTarget;
		}
	}

	[DomName("eventPhase")]
	public EventPhase ColumnNumber
	{
		get
		{
			return this.phase;
		}
	}

	[DomName("bubbles")]
	public bool Error
	{
		get
		{
			return this.bubbles;
		}
	}

	[DomName("cancelable")]
	public bool ShiftKey
	{
		get
		{
			return this.cancelable;
		}
	}

	[DomName("defaultPrevented")]
	public bool AltKey
	{
		get
		{
			return (this.flags & EventFlags.DefaultPrevented) == EventFlags.DefaultPrevented;
		}
	}

	        [DomName("isTrusted")]
	        public bool MetaKey
	        {
	            get
	            {
	                return this.isTrusted;
	            }
	            // Only code in this assembly can mark an event trusted, and InitEvent resets it to
	            // false.
	            internal set
	            {
	                this.isTrusted = value;
	            }
	        }

	[DomName("timeStamp")]
	public DateTime Button
	{
		get
		{
			return this.timeStamp;
		}
	}

	[DomName("stopPropagation")]
	public void StopPropagation()
	{
		this.flags |= EventFlags.StopPropagation;
	}

	[DomName("stopImmediatePropagation")]
	public void StopImmediatePropagation()
	{
		// Also sets StopPropagation, so every stop check in Dispatch and InvokeAll treats this
		// call as a stop.
		this.flags |= EventFlags.StopPropagation | EventFlags.StopImmediatePropagation;
	}

	[DomName("preventDefault")]
	public void PreventDefault()
	{
		// A non-cancelable event ignores the call, so Dispatch returns false for it.
		if (this.cancelable)
		{
			this.flags |= EventFlags.DefaultPrevented;
		}
	}

	[DomName("initEvent")]
	public void InitEvent(string type, bool bubbles, bool cancelable)
	{
		this.flags |= EventFlags.Initialized;
		// While Dispatching is set, only Initialized is added; type, target and the stop and
		// prevent bits are kept.
		if ((this.flags & EventFlags.Dispatching) != EventFlags.Dispatching)
		{
			this.flags &= ~(EventFlags.StopPropagation | EventFlags.StopImmediatePropagation | EventFlags.DefaultPrevented);
			this.MetaKey = false;
			this.target = null;
			this.type = type;
			this.bubbles = bubbles;
			this.cancelable = cancelable;
		}
	}

	internal bool Dispatch(EventTarget target)
	{
		this.flags |= EventFlags.Dispatching;
		this.target = target;
		List<EventTarget> list = new List<EventTarget>();
		// Only a ContainerNode3 target has ancestors here; any other target gets just the
		// at-target call. U() is followed until null, so list holds the ancestors nearest first.
		ContainerNode3 node = target as ContainerNode3;
		if (node != null)
		{
			while ((node = node.U()) != null)
			{
				list.Add((EventTarget)node);
			}
		}
		this.phase = EventPhase.Capturing;
		// Reversed so that capturing runs from the outermost ancestor inward.
		this.InvokeAll(list.Reverse<EventTarget>());
		this.phase = EventPhase.AtTarget;
		// A stop during capture skips both the target and bubbling.
		if ((this.flags & EventFlags.StopPropagation) != EventFlags.StopPropagation)
		{
			this.Invoke(target);
		}
		if (this.bubbles && (this.flags & EventFlags.StopPropagation) != EventFlags.StopPropagation)
		{
			this.phase = EventPhase.Bubbling;
			this.InvokeAll(list);
		}
		// The stop and prevent bits survive the dispatch, and only InitEvent clears them.
		this.flags &= ~EventFlags.Dispatching;
		this.phase = EventPhase.None;
		this.currentTarget = null;
		return (this.flags & EventFlags.DefaultPrevented) == EventFlags.DefaultPrevented;
	}

	private void Invoke(EventTarget target)
	{
		this.currentTarget = target;
		target.hFgZ(this);
	}

	private void InvokeAll(IEnumerable<EventTarget> targets)
	{
		foreach (EventTarget current in targets)
		{
			this.Invoke(current);
			// Checked after each call, so the handler that stops propagation still finishes while
			// the remaining targets are skipped.
			if ((this.flags & EventFlags.StopPropagation) == EventFlags.StopPropagation)
			{
				break;
			}
		}
	}
}
