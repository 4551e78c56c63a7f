/// <summary>
/// Empty ElementBase3 subclass with only a parameterless constructor.
/// </summary>
internal sealed class PlaceholderNode2 : ElementBase3
{
    public PlaceholderNode2()
    {
    }
}
