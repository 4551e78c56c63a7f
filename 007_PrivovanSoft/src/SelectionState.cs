using cyvera;
/// <summary>
/// Holds the current object type selection, or null when nothing is selected.
/// </summary>
internal sealed class SelectionState
{
    /// <summary>
    /// Never assigned here, so GetInstance returns null.
    /// </summary>
    private static readonly SelectionState instance;
    private ObjectType? _current;

    public SelectionState()
    {
    }

    public static SelectionState GetInstance()
    {
        return instance;
    }

    public ObjectType? GetCurrent()
    {
        return _current;
    }

    public void SetCurrent(ObjectType? value)
    {
        _current = value;
    }
}
