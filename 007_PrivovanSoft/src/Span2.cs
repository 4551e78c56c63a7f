/// <summary>
/// A mutable pair of start and end CellPosition values bounding a region; PatchBuilder takes the
/// end minus the start, plus one, as the row and column counts.
/// </summary>
internal sealed class Span2
{
    public Span2()
    {
    }

    internal void SetStart(CellPosition value)
    {
        this.start = value;
    }

    internal CellPosition GetStart()
    {
        return this.start;
    }

    internal void SetEnd(CellPosition value)
    {
        this.end = value;
    }

    internal CellPosition GetEnd()
    {
        return this.end;
    }

    #region Internal Area
    private CellPosition start;
    private CellPosition end;
    #endregion
}
