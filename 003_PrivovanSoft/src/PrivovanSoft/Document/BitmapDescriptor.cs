/*
 * Immutable description of a bitmap: pixel bytes, width, height, visibility, a flip flag and an
 * optional tint, all fixed by the constructor and read back through accessor methods.
 */
namespace PrivovanSoft.Document;

internal sealed class BitmapDescriptor
{
    private readonly byte[] m_pixels;
    private readonly bool m_isVisible;
    private readonly bool m_isFlipped;
    private readonly int m_width;
    private readonly int m_height;
    private readonly ImageFormat? m_tint;

    public BitmapDescriptor(byte[] pixels, int width, int height, bool isVisible, bool isFlipped = false, ImageFormat? tint = null)
    {
        this.m_pixels = pixels;
        this.m_isVisible = isVisible;
        this.m_isFlipped = isFlipped;
        this.m_width = width;
        this.m_height = height;
        this.m_tint = tint;
    }

    public bool IsVisible()
    {
        return this.m_isVisible;
    }

    public bool IsFlipped()
    {
        return this.m_isFlipped;
    }

    public int Width()
    {
        return this.m_width;
    }

    public int Height()
    {
        return this.m_height;
    }

    public ImageFormat? Tint()
    {
        return this.m_tint;
    }

    public byte[] Pixels()
    {
        // Returns the array that was passed to the constructor, not a copy, so writing into it
        // changes what every holder of this descriptor sees.
        return this.m_pixels;
    }
}
