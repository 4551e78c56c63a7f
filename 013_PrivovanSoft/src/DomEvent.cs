/*
 * Models an event object and its dispatch through the capture, target and bubbling phases.
 * InitEvent sets type, bubbles and cancelable and clears the stop and cancel flags, unless a
 * dispatch is in progress. Dispatch collects the target's ancestors through iR.U and notifies them
 * from farthest to nearest, then the target itself, then, if the event bubbles, the ancestors from
 * nearest to farthest. It checks the stop flag after each listener. StopPropagation,
 * StopImmediatePropagation and PreventDefault only set bits in flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[P("Event")]
internal class DomEvent : EventArgs
{
  /// <summary>
  /// Bit set holding Initialized, Dispatching, StopPropagation, StopImmediatePropagation and
  /// Canceled.
  /// </summary>
  private v3 flags;
  private gS phase;
  private IEventTarget currentTarget;
  private IEventTarget target;
  private bool bubbles;
  private bool cancelable;
  private string type;
  private DateTime timeStamp;
  private bool trusted;

  public DomEvent()
  {
    this.flags = v3.None;
    this.phase = gS.None;
    this.timeStamp = DateTime.Now;
  }

  [E]
  [q(1, true)]
  public DomEvent(string type, bool bubbles = false, bool cancelable = false)
      : this()
  {
    this.InitEvent(type, bubbles, cancelable);
  }

  internal v3 GetFlags()
  {
    return this.flags;
  }

  [P("type")]
  public string Type
  {
    get
    {
      return this.type;
    }
  }

  [P("target")]
  public IEventTarget Target
  {
    get
    {
      return this.target;
    }
  }

  [P("currentTarget")]
  public IEventTarget CurrentTarget
  {
    get
    {
      return this.currentTarget;
    }
  }

  [P("eventPhase")]
  public gS Phase
  {
    get
    {
      return this.phase;
    }
  }

  [P("bubbles")]
  public bool Bubbles
  {
    get
    {
      return this.bubbles;
    }
  }

  [P("cancelable")]
  public bool Cancelable
  {
    get
    {
      return this.cancelable;
    }
  }

  [P("defaultPrevented")]
  public bool DefaultPrevented
  {
    get
    {
      return (this.flags & v3.Canceled) == v3.Canceled;
    }
  }

  [P("isTrusted")]
  public bool IsTrusted
  {
    get
    {
      return this.trusted;
    }
    internal set
    {
      this.trusted = value;
    }
  }

  [P("timeStamp")]
  public DateTime TimeStamp
  {
    get
    {
      return this.timeStamp;
    }
  }

  [P("stopPropagation")]
  public void StopPropagation()
  {
    this.flags |= v3.StopPropagation;
  }

  [P("stopImmediatePropagation")]
  public void StopImmediatePropagation()
  {
    // Also sets the StopPropagation bit, which is the only stop bit that NotifyAll and Dispatch
    // check.
    this.flags |= v3.StopPropagation | v3.StopImmediatePropagation;
  }

  [P("preventDefault")]
  public void PreventDefault()
  {
    // On a non-cancelable event the call has no effect, so DefaultPrevented stays false.
    if (!this.cancelable)
      return;
    this.flags |= v3.Canceled;
  }

  [P("initEvent")]
  public void InitEvent(string type, bool bubbles, bool cancelable)
  {
    this.flags |= v3.Initialized;
    // During a dispatch, re-initializing only marks the event Initialized and keeps type, target
    // and flags as they are.
    if ((this.flags & v3.Dispatching) == v3.Dispatching)
      return;
    this.flags &= ~(v3.StopPropagation | v3.StopImmediatePropagation | v3.Canceled);
    this.IsTrusted = false;
    this.target = (IEventTarget) null;
    this.type = type;
    this.bubbles = bubbles;
    this.cancelable = cancelable;
  }

  internal bool Dispatch(IEventTarget target)
  {
    this.flags |= v3.Dispatching;
    this.target = target;
    List<IEventTarget> path = new List<IEventTarget>();
    // A target that is not an iR gets an empty path and receives only the at-target notification.
    iR node = (object) target as iR;
    if (node != null)
    {
      while ((node = node.U()) != null)
        path.Add((IEventTarget) node);
    }
    this.phase = gS.Capturing;
    // Enumerable.Reverse yields a reversed sequence without reordering path, so bubbling still
    // sees the nearest ancestor first. For target C under B under A, path is [B, A]: capture
    // visits A then B, then C is notified, then bubbling visits B then A.
    this.NotifyAll((IEnumerable<IEventTarget>) path.Reverse<IEventTarget>());
    this.phase = gS.AtTarget;
    if ((this.flags & v3.StopPropagation) != v3.StopPropagation)
      this.Notify(target);
    if (this.bubbles && (this.flags & v3.StopPropagation) != v3.StopPropagation)
    {
      this.phase = gS.Bubbling;
      this.NotifyAll((IEnumerable<IEventTarget>) path);
    }
    // StopPropagation and Canceled stay set after the dispatch; only Dispatching, phase and
    // currentTarget are reset.
    this.flags &= ~v3.Dispatching;
    this.phase = gS.None;
    this.currentTarget = (IEventTarget) null;
    // True means a handler canceled the event.
    return (this.flags & v3.Canceled) == v3.Canceled;
  }

  private void Notify(IEventTarget target)
  {
    this.currentTarget = target;
    target.hFgZ(this);
  }

  private void NotifyAll(IEnumerable<IEventTarget> targets)
  {
    foreach (IEventTarget target in targets)
    {
      this.Notify(target);
      if ((this.flags & v3.StopPropagation) == v3.StopPropagation)
        break;
    }
  }
}
