/*
 * Keeps a list of change queues without duplicates and merges notify requests. ScheduleNotify
 * queues at most one pending NotifyAll on the runner, and NotifyAll then queues each client's
 * Notify as its own job. The _scheduled flag links the two. It is cleared before the jobs are
 * queued, so a request made during that step schedules a new round.
 */
using System.Collections.Generic;

internal sealed class ChangeNotifier3
{
    private readonly List<ChangeQueue> _clients;
    private readonly IAsyncRunner _runner;
    private bool _scheduled;

    public ChangeNotifier3(IAsyncRunner runner)
    {
        this._clients = new List<ChangeQueue>();
        this._scheduled = false;

        this._runner = runner;
    }

    public IEnumerable<ChangeQueue> GetItems()
    {
        return _clients;
    }

    public void AddItem(ChangeQueue value)
    {
        if (!_clients.Contains(value))
            _clients.Add(value);
    }

    public void RemoveItem(ChangeQueue value)
    {
        if (_clients.Contains(value))
            _clients.Remove(value);
    }

    public void ScheduleNotify()
    {
        if (!this._scheduled)
        {
            this._scheduled = true;
            CancellableExtensions.RunCancellable(_runner, this.NotifyAll, CancelSettings.Coalesce);
        }
    }

    private void NotifyAll()
    {
        // The copy fixes this round's clients, so adding or removing queues while jobs are pending
        // does not change who is notified now.
        var clients = _clients.ToArray();
        this._scheduled = false;
        foreach (var client in clients)
            CancellableExtensions.RunCancellable(_runner, client.Notify, CancelSettings.Queue);
    }
}
