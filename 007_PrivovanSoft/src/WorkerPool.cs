/*
 * Hands tasks to worker threads kept in an array used as a stack of idle workers. TakeWorker pops
 * an idle worker under a lock on that array, either waiting for one to come back or, with
 * failIfBusy, giving up at once. Assign then stores the task on the worker and pulses it. Each
 * worker's loop runs its task, pushes itself back and pulses the caller's sync object, so callers
 * can wait on that object for completion.
 */
using System;
using System.Threading;

internal sealed class WorkerPool
{
    public WorkerPool(int count, int priority, string name)
    {
    }

    public int GetWorkerCount()
    {
        return (this.workers).Length;
    }

    public bool TryEnqueue(WorkerBase task, object syncObject)
    {
        return this.TryEnqueueFull(task, syncObject, false, false);
    }

    public bool TryEnqueueWithFlag(WorkerBase task, object syncObject, bool failIfBusy)
    {
        return this.TryEnqueueFull(task, syncObject, failIfBusy, false);
    }

    public bool TryEnqueueFull(WorkerBase task, object syncObject, bool failIfBusy, bool pulseAll)
    {
        // The result is false only when no worker was taken: none was idle and failIfBusy was set,
        // or the wait was interrupted.
        Worker worker = this.TakeWorker(failIfBusy);
        if (worker == null)
        {
            return false;
        }
        worker.Assign(task, syncObject, pulseAll);
        return true;
    }

    public void ThrowIfFailed()
    {
        // error is checked before workerError, so when both are set only error is thrown.
        if (this.error != null)
        {
            throw this.error;
        }
        if (this.workerError != null)
        {
            throw this.workerError;
        }
    }

    public void ClearErrors()
    {
        this.error = null;
        this.workerError = null;
    }

    private void ReturnWorker(Worker worker)
    {
        // Idle workers fill slots 0 to available-1. Waiters are woken only when available goes
        // from 0 to 1, since only then can TakeWorker be blocked.
        lock (this.workers)
        {
            this.workers[this.available] = worker;
            this.available++;
            if (this.available == 1)
            {
                Monitor.PulseAll(this.workers);
            }
        }
    }

    private Worker TakeWorker(bool failIfBusy)
    {
        lock (this.workers)
        {
            if (failIfBusy)
            {
                if (this.available == 0)
                {
                    return null;
                }
            }
            else
            {
                // A loop rather than a single wait, so a thread that wakes to find the stack empty
                // again waits again.
                while (this.available == 0)
                {
                    try
                    {
                        Monitor.Wait(this.workers);
                    }
                    catch (Exception)
                    {
                        // Any exception from the wait, such as an interrupt, returns null, which
                        // TryEnqueueFull reports as false.
                        return null;
                    }
                }
            }
            // Pops the last idle worker. With 3 idle, available drops to 2 and workers[2] is
            // returned.
            this.available--;
            return this.workers[this.available];
        }
    }

    private Worker[] workers;

    private int available;

    private string name;

    private int priority;

    private volatile Exception error;

    private volatile Exception workerError;

    internal sealed class Worker : ByteHelper.ThreadWorker
    {
        public Worker(WorkerPool pool, int priority, string name) : base(name)
        {
        }

        private void SetPool(WorkerPool pool)
        {
            this.pool = pool;
        }

        public new WorkerPool GetThread()
        {
            return this.pool;
        }

        public override void Run()
        {
            // The worker registers itself as idle before its loop. It holds its own lock
            // throughout and releases it only inside Monitor.Wait, which is when Assign can get
            // in.
            this.GetThread().ReturnWorker(this);
            lock (this)
            {
                for (; ;)
                {
                    while (this.task == null)
                    {
                        Monitor.Wait(this);
                    }
                    try
                    {
                        this.task.Run();
                    }
                    catch
                    {
                        // The task's own exception is dropped and only a message with the pool
                        // name is stored; a later failure overwrites an earlier one.
                        this.GetThread().workerError = new Exception(EmbeddedStrings.GetString(-1351898814) + this.GetThread().name + EmbeddedStrings.GetString(-1352013666));
                    }
                    // The worker is pushed back while it still holds its own lock, so a new Assign
                    // waits until this loop is back in Monitor.Wait and the task can't be lost.
                    this.GetThread().ReturnWorker(this);
                    this.task = null;
                    // The sync object is pulsed only after the worker is back, so a thread woken
                    // on it can already take this worker.
                    if (this.syncObject != null)
                    {
                        lock (this.syncObject)
                        {
                            if (this.pulseAll)
                            {
                                Monitor.PulseAll(this.syncObject);
                            }
                            else
                            {
                                Monitor.Pulse(this.syncObject);
                            }
                        }
                    }
                }
            }
        }

        internal void Assign(WorkerBase task, object syncObject, bool pulseAll)
        {
            // The pulse wakes the worker waiting in Run. pulseAll decides whether one or all
            // threads waiting on syncObject are woken when the task ends.
            lock (this)
            {
                this.task = task;
                this.syncObject = syncObject;
                this.pulseAll = pulseAll;
                Monitor.Pulse(this);
            }
        }

        private WorkerPool pool;

        private WorkerBase task;

        private object syncObject;

        private bool pulseAll;
    }
}
