/// <summary>
/// Holds an IDocument fixed at construction, plus a replaceable pending IMeasurable and two
/// independent flags, enabled and hidden, each read and written through plain getter and setter
/// pairs with no checks.
/// </summary>
internal sealed class ContextHolder2
{
    private readonly IDocument _context;
    private IMeasurable _pending;
    private bool _enabled;
    private bool _hidden;

    public ContextHolder2(IDocument context)
    {
        _context = context;
    }

    public IDocument GetContext()
    {
        return _context;
    }

    public IMeasurable GetPending()
    {
        return _pending;
    }

    public void SetPending(IMeasurable pending)
    {
        _pending = pending;
    }

    public bool IsEnabled()
    {
        return _enabled;
    }

    public void SetEnabled(bool enabled)
    {
        _enabled = enabled;
    }

    public bool IsHidden()
    {
        return _hidden;
    }

    public void SetHidden(bool hidden)
    {
        _hidden = hidden;
    }
}
