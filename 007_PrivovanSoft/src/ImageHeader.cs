/// <summary>
/// Holds Left, Top, Right, Bottom, Flags and a four-int Coefficients array.
/// </summary>
internal sealed class ImageHeader
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public int Flags;
    public int[] Coefficients = new int[4];

    public ImageHeader()
    {
    }
}
