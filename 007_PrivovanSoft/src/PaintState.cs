using SkiaSharp;

/// <summary> Current paint state. </summary>
internal sealed class PaintState
{
    #region fields
    public FlagSet Brush;

    public DocumentModel Pen;

    public BlockLayout Font;

    public TableCell Border;

    public RootGroup Fill;

    public DocumentFieldUpdater Shadow;

    public bool IsVisible;

    public bool IsHidden;
    #endregion

    #region methods
    /// <summary> Returns a shallow copy of this object. </summary>
    public PaintState Clone()
    {
        // The copy shares every reference field with the original; only the two flags are
        // independent.
        return MemberwiseClone() as PaintState;
    }
    #endregion
}
