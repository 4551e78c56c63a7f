/// <summary>
/// A plain mutable holder for position, size, a ByteCursor style, flags and depth; the constructor
/// sets nothing.
/// </summary>
internal sealed class StyleBlock
{
    #region Constructors

    public StyleBlock()
    {
    }
    #endregion Constructors

    #region Fields
    
    public int Left;

    public int Top;

    public ByteCursor Style;

    public int Width;

    public int Height;

    public uint Flags;

    public int Depth;
    #endregion Fields
}
