/// <summary>
/// Maps stored numeric codes to output-format and orientation enums.
/// </summary>
internal sealed class ValueConverter
{
    public ValueConverter()
    {
    }

    public static OutputFormat2 FloatToCode(float value)
    {
        OutputFormat2 result = OutputFormat2.Auto;
        // Any positive value means Scale, while 0 and -1 through -6 select fixed modes. Any other
        // negative value, a fraction such as -1.5, or NaN falls through to Auto.
        if (value > 0f)
        {
            result = OutputFormat2.Scale;
        }
        else if (value == 0f)
        {
            result = OutputFormat2.Auto;
        }
        else if (value == -1f)
        {
            result = OutputFormat2.FitWidth;
        }
        else if (value == -2f)
        {
            result = OutputFormat2.FitHeight;
        }
        else if (value == -3f)
        {
            result = OutputFormat2.FitPage;
        }
        else if (value == -4f)
        {
            result = OutputFormat2.FitRows;
        }
        else if (value == -5f)
        {
            result = OutputFormat2.FitColumns;
        }
        else if (value == -6f)
        {
            result = OutputFormat2.Original;
        }
        return result;
    }

    public static CqFlag IntToKind(int value)
    {
        CqFlag result = CqFlag.Portrait;
        // 0 and 1 both give Portrait, 2 gives Landscape, and every other value also defaults to
        // Portrait.
        if (value == 0 || value == 1)
        {
            result = CqFlag.Portrait;
        }
        else if (value == 2)
        {
            result = CqFlag.Landscape;
        }
        return result;
    }
}
