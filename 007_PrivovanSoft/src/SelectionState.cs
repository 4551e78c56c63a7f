/*
 * Holds one nullable object type as the current selection, with a shared instance from
 * GetInstance; the public constructor also allows separate instances.
 */
using cyvera;
internal sealed class SelectionState
{
    /// <summary>
    /// Shared instance returned by GetInstance.
    /// </summary>
    private static readonly SelectionState instance = new SelectionState();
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
