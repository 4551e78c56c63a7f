/// <summary>
/// Statistics entry of kind 3 holding an int array. ApplyValue casts the incoming object to int[]
/// and stores that reference.
/// </summary>
internal sealed class IntArrayTag : StatisticsBase
{
    public int[] values;

    public IntArrayTag()
    {
    }

    public override int Kind => 3;

    public override object Payload => values;

    public override void ApplyValue(object value)
    {
        values = (int[])value;
    }

    public int[] GetValues()
    {
        return values;
    }

    public void SetValues(int[] value)
    {
        values = value;
    }
}
