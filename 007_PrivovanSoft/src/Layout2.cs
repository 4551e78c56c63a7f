/// <summary>
/// Plain mutable holder of four LongPair values and two integer counts.
/// </summary>
internal sealed class Layout2
{
    public LongPair Primary;
    public LongPair Secondary;
    public int Count;
    public LongPair Tertiary;
    public LongPair Quaternary;
    public int Total;

    public Layout2()
    {
    }
}
