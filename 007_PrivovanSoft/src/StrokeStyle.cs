/*
 * Value type describing a stroke by color, width, cap and join, with equality defined over all
 * four fields.
 */
using SkiaSharp;

internal struct StrokeStyle
{
    /// <summary>
    /// Unset cap and join are -1, width is 0 and color is empty; default(StrokeStyle) skips this
    /// constructor and has cap and join 0, so it differs from Default under ==.
    /// </summary>
    public StrokeStyle()
    {
        this.SetWidth(0);
        this.SetCap(-1);
        this.SetColor(SKColor.Empty);
        this.SetJoin(-1);
    }

    /// <summary>
    /// Holds the values set by the parameterless constructor.
    /// </summary>
    public static readonly StrokeStyle Default = new StrokeStyle();

    public readonly SKColor GetColor()
    {
        return this.color;
    }

    public void SetColor(SKColor value)
    {
        this.color = value;
    }

    public readonly float GetWidth()
    {
        return this.width;
    }

    public void SetWidth(float value)
    {
        this.width = value;
    }

    public readonly int GetCap()
    {
        return this.cap;
    }

    public void SetCap(int value)
    {
        this.cap = value;
    }

    public readonly int GetJoin()
    {
        return this.join;
    }

    public void SetJoin(int value)
    {
        this.join = value;
    }

    public static bool operator !=(StrokeStyle left, StrokeStyle right)
    {
        // A NaN width makes == false and != true, even when a value is compared with itself.
        return left.GetColor() != right.GetColor() || left.GetJoin() != right.GetJoin() || left.GetCap() != right.GetCap() ||
               (left.GetWidth() != right.GetWidth());
    }

    public static bool operator ==(StrokeStyle left, StrokeStyle right)
    {
        return left.GetColor() == right.GetColor() && left.GetJoin() == right.GetJoin() && left.GetCap() == right.GetCap() &&
               (left.GetWidth() == right.GetWidth());
    }

    private SKColor color;

    private float width;
    private int cap;
    private int join;
}
