/// <summary>
/// Plain container for a region: a center with half extents, integer bounds, a level, and per-slot
/// node arrays with counts. Level 0 gets one slot and any other level gets four. ToString lists the
/// center, half extents and bounds, but not Level.
/// </summary>
internal sealed class TileGrid
{
    public int MinX;
    public int MinY;
    public int MaxX;
    public int MaxY;
    public int CenterX;
    public int CenterY;
    public int HalfWidth;
    public int HalfHeight;
    public int Level;
    /// <summary>
    /// The constructor sizes only the outer array, so each slot's inner arrays start null.
    /// </summary>
    public ContextInfo[][][] Nodes;
    /// <summary>
    /// One count per slot, each starting at zero.
    /// </summary>
    public int[] Counts;

    public TileGrid(int level, int centerX, int centerY, int halfWidth, int halfHeight, int minX, int minY, int maxX, int maxY)
    {
        // Level picks the slot count. Level 0 gives 1 slot, while level 2, for example, gives 4.
        switch (level)
        {
            case 0:
                this.Nodes = new ContextInfo[1][][];
                this.Counts = new int[1];
                break;
            default:
                this.Nodes = new ContextInfo[4][][];
                this.Counts = new int[4];
                break;
        }
        this.Level = level;
        this.CenterX = centerX;
        this.CenterY = centerY;
        this.HalfWidth = halfWidth;
        this.HalfHeight = halfHeight;
        this.MinX = minX;
        this.MinY = minY;
        this.MaxX = maxX;
        this.MaxY = maxY;
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1352131513) + this.CenterX.ToString() + EmbeddedStrings.GetString(-1352131462) + this.CenterY.ToString() + EmbeddedStrings.GetString(-1352131474) + this.HalfWidth.ToString() + EmbeddedStrings.GetString(-1352131484) + this.HalfHeight.ToString() + EmbeddedStrings.GetString(-1352137487) + this.MinX.ToString() + EmbeddedStrings.GetString(-1352137501) + this.MinY.ToString() + EmbeddedStrings.GetString(-1352136939) + this.MaxX.ToString() + EmbeddedStrings.GetString(-1352136951) + this.MaxY.ToString();
    }
}
