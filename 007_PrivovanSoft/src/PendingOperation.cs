/*
 * Wraps a client request in progress: the task that produces its response, the token source that
 * can cancel it, the target address and a caller-supplied state object. IsCompleted is true for
 * every terminal status: faulted, finished or canceled. IsRunning is true only while the status is
 * Running, so a task still waiting to start reports neither.
 */
using System.Threading;
using System.Threading.Tasks;

internal sealed class PendingOperation : AsyncOperation, ITaskResult<ClientResponse>, CancelHandler
{
	private readonly CancellationTokenSource cancellation;
    private readonly Task<ClientResponse> task;
    private readonly ParsedUri address;
    private readonly object state;
   

    public PendingOperation(Task<ClientResponse> task, CancellationTokenSource cancellation, ParsedUri address, object state)
    {
		this.task = task;
        this.cancellation = cancellation;
        this.address = address;
        this.state = state;
    }
	public object GetInfo()
	{
		return state;
	}
	public ParsedUri GetAddress()
	{
		return address;
	}
	public Task<ClientResponse> GetTask()
	{
		return task;
	}

	public bool IsRunning()
	{
		return task.Status == TaskStatus.Running;
	}

	public bool IsCompleted()
	{
		return task.Status == TaskStatus.Faulted || task.Status == TaskStatus.RanToCompletion || task.Status == TaskStatus.Canceled;
	}

	/// <summary>
	/// Only signals the token. The task reaches Canceled only if its work observes that token.
	/// </summary>
	public void Cancel()
	{
		cancellation.Cancel();
	}
}
