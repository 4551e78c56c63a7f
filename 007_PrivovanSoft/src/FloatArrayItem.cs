/// <summary>
/// Holds one float array, reached through both ApplyValue and Values. Setting ApplyValue casts, so
/// a non-null value that is not a float[] throws InvalidCastException. Count2 reports 4 whatever
/// the array length.
/// </summary>
internal sealed class FloatArrayItem : StatisticsBase
{
    private float[] values;
    public override int Count2
    {
        get
        {
            return 4;
        }
    }

    public override object ApplyValue
    {
        get
        {
            return this.values;
        }

        set
        {
            this.values = (float[])value;
        }
    }

    public float[] Values()
    {
        return this.values;
    }

    public void Values(float[] value)
    {
        this.values = value;
    }

    public FloatArrayItem()
    {
    }
}
