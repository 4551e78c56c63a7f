namespace PrivovanSoft.Document
{
    
/// <summary>
/// Frame position settings stay null until set, which is what IsFrame tests.
/// </summary>
internal sealed class TextFrameFormat
{
    private Drawing.Size size;

    private HeightRule heightRule;

    private Padding distanceFromText;

    private HorizontalPosition? hPosition;

    private VerticalPosition? vPosition;

    private DropCapPosition? dropCapPosition;

    private int linesToDrop;

    internal TextFrameFormat()
    {
        ClearFormatting();
    }

    public Drawing.Size Size
    {
        get => size;

        set => size = value;
    }

    public HeightRule HeightRule
    {
        get => heightRule;

        set => heightRule = value;
    }

    public Padding DistanceFromText
    {
        get => distanceFromText;

        set => distanceFromText = value;
    }

    /// <summary>
    /// Reading returns the enum default while unset, so a read can't tell unset from an explicit
    /// default; use IsFrame for that.
    /// </summary>
    public HorizontalPosition HorizontalPosition
    {
        get => hPosition.GetValueOrDefault();

        set => hPosition = value;
    }

    public VerticalPosition VerticalPosition
    {
        get => vPosition.GetValueOrDefault();

        set => vPosition = value;
    }

    public DropCapPosition DropCapPosition
    {
        get => dropCapPosition.GetValueOrDefault();

        set => dropCapPosition = value;
    }

    public int LinesToDrop
    {
        get => linesToDrop;

        // Clamped to 1..10, e.g. 0 becomes 1 and 25 becomes 10.
        set => linesToDrop = System.Math.Max(1, System.Math.Min(10, value));
    }

    /// <summary>
    /// True once any of the three positions has been assigned, even if the value is the enum
    /// default.
    /// </summary>
    public bool IsFrame => hPosition.HasValue || vPosition.HasValue || dropCapPosition.HasValue;

    public void ClearFormatting()
    {
        size = new Drawing.Size(0.0, 0.0);
        heightRule = HeightRule.Auto;
        distanceFromText = Padding.None;
        hPosition = null;
        vPosition = null;
        dropCapPosition = null;
        linesToDrop = 1;
    }

    /// <summary>
    /// MemberwiseClone copies fields only; Size and Padding are shared or copied according to their
    /// own type kind.
    /// </summary>
    internal TextFrameFormat Clone()
    {
        return (TextFrameFormat) MemberwiseClone();
    }
}
}
