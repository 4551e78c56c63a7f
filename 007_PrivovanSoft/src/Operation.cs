/// <summary>
/// Abstract work item started by Run, carrying a table-matching predicate and a completion
/// callback.
/// </summary>
internal abstract class Operation
{
    public MatchHandler OnMatch;
    public CallbackHandler OnDone;

    public abstract void Run();

    protected Operation()
    {
    }

    public delegate bool MatchHandler(ShortTable[] tables);
    public delegate void CallbackHandler();
}
