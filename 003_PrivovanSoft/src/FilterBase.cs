/// <summary>
/// Abstract base holding a settable array predicate, a callback hook and an abstract flag setter.
/// </summary>
internal abstract class FilterBase
{
    public delegate bool ArrayPredicate(ShortBuffer[][] buffers);
    public delegate void Callback();
    public ArrayPredicate MatchHandler;
    public Callback Notifier;
    public abstract void ApplyFlag(bool flag);
}
