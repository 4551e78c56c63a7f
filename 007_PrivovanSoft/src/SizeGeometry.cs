/// <summary>
/// Create returns a new SizeGeometry built from the size Source returns.
/// </summary>
internal sealed class SizeGeometry : ElementFactory3
{
    // Methods
    public SizeGeometry(SizeD size) : base(size)
    {
    }

    internal override ElementFactory3 Create()
    {
        return new SizeGeometry(Source());
    }
}
