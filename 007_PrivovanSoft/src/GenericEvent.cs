/*
 * Carries one value fixed at construction, plus a task that each AddTask call extends.
 */
using System.Threading.Tasks;

sealed class GenericEvent<T0> : DomEvent
{
    Task task;
    T0 value;

    public GenericEvent(string x, T0 u) : base(x, false, false)
    {
        this.SetValue(u);
    }

    public Task GetTask()
    {
        return this.task;
    }

    /// <summary>
    /// Each added task is joined to the earlier ones with Task.WhenAll, so GetTask returns a task
    /// that finishes only when every added task has finished, or null if none was added.
    /// </summary>
    public void AddTask(Task n)
    {
        if (task != null)
        {
            task = Task.WhenAll(task, n);
        }
        else
        {
            task = n;
        }
    }

    public T0 GetValue()
    {
        return value;
    }

    private void SetValue(T0 value)
    {
        this.value = value;
    }
}
