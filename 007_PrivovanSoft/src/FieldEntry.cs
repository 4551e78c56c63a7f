/*
 * Mutable holder for a labelled bitmap with a width, a height and an optional source string; the
 * constructor routes every value through its setter, and every accessor simply stores or returns
 * its field.
 */
using SkiaSharp;

internal sealed class FieldEntry
{
    private string label;

    private string source;

    private double width;

    private double height;

    /// <summary>
    /// Only the reference is kept; this class never disposes the bitmap, so its lifetime is managed
    /// elsewhere.
    /// </summary>
    private SKBitmap bitmap;

    public FieldEntry(string label, double width, double height, SKBitmap bitmap, string source = null)
    {
        SetLabel(label);
        SetWidth(width);
        SetHeight(height);
        SetBitmap(bitmap);
        SetSource(source);
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetSource()
    {
        return source;
    }

    public void SetSource(string value)
    {
        source = value;
    }

    public double GetWidth()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetHeight()
    {
        return height;
    }

    public void SetHeight(double value)
    {
        height = value;
    }

    public SKBitmap GetBitmap()
    {
        return bitmap;
    }

    public void SetBitmap(SKBitmap value)
    {
        bitmap = value;
    }
}
