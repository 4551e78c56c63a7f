/// <summary>
/// Mutable holder for a drawing's kind, edges, size, level, enabled, locked and dirty flags, and
/// its owning BodyPr.
/// </summary>
internal sealed class DrawingState
{
    public byte Kind;

    public int Left;

    public int Top;

    public int Right;

    public int Bottom;

    public int Width;

    public int Height;

    public bool IsEnabled;

    public int Level;

    public bool IsLocked;

    public BodyPr Owner;

    public bool IsDirty;

    public DrawingState()
    {
    }
}
