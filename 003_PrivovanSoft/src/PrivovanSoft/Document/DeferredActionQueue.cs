/*
 * Keeps a list of callbacks with no duplicates. ScheduleFlush posts one Normal-priority flush to
 * the host's scheduler, and the flush schedules each callback on its own at Background priority.
 * The flushScheduled flag merges repeated ScheduleFlush calls until that flush runs.
 */
using System;
using System.Collections.Generic;

#nullable disable
namespace PrivovanSoft.Document;

internal sealed class DeferredActionQueue
{
  private readonly List<Callback> items;
  private readonly IHost host;
  private bool flushScheduled;

  public DeferredActionQueue(IHost host)
  {
    this.items = new List<Callback>();
    this.flushScheduled = false;
    this.host = host;
  }

  public IEnumerable<Callback> GetItems() => (IEnumerable<Callback>) this.items;

  public void Add(Callback callback)
  {
    if (this.items.Contains(callback))
      return;
    this.items.Add(callback);
  }

  public void Remove(Callback callback)
  {
    if (!this.items.Contains(callback))
      return;
    this.items.Remove(callback);
  }

  public void ScheduleFlush()
  {
    if (this.flushScheduled)
      return;
    this.flushScheduled = true;
    Scheduler.Z(this.host, new Action(this.Flush), SchedulePriority.Normal);
  }

  private void Flush()
  {
    // The loop runs over a snapshot, so changes to the list while callbacks are being scheduled do
    // not disturb this pass.
    Callback[] array = this.items.ToArray();
    this.flushScheduled = false;
    // Nothing is removed here, so each registered callback is scheduled again on every later flush
    // until Remove is called.
    foreach (Callback callback in array)
      Scheduler.Z(this.host, new Action(callback.Z), SchedulePriority.Background);
  }
}
