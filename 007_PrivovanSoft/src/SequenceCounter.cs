/// <summary>
/// Static holder of one non-negative integer, guarded by a lazy state flag. Current and SetCurrent
/// first call EnsureInitialized, which moves state 0 to 1 through TryInitialize, and only then read
/// or write the value. The private constructor throws, so instances cannot be created in the normal
/// way.
/// </summary>
internal sealed class SequenceCounter
{
    private static int currentValue;
    private static int state;

    private SequenceCounter()
    {
        throw new System.ArgumentException(EmbeddedStrings.GetString(-1351797133));
    }

    public static int Current()
    {
        SequenceCounter.EnsureInitialized();
        return SequenceCounter.GetValue();
    }

    public static void SetCurrent(int value)
    {
        SequenceCounter.EnsureInitialized();
        // Negative values are rejected with an ArgumentException before the stored value changes.
        if (value < 0)
            throw new System.ArgumentException();
        SequenceCounter.SetValue(value);
    }

    private static int GetValue()
    {
        return SequenceCounter.currentValue;
    }

    private static void SetValue(int value)
    {
        SequenceCounter.currentValue = value;
    }

    public static bool TryInitialize()
    {
        if (SequenceCounter.state == 1)
            return true;
        SequenceCounter.state = 1;
        return true;
    }

    private static void EnsureInitialized()
    {
        // State 2 throws, while any unrecognised state passes through like state 1.
        switch (SequenceCounter.state)
        {
            case 0:
                if (SequenceCounter.TryInitialize())
                    break;
                throw new System.Exception(EmbeddedStrings.GetString(-1351797105));
            case 1:
                break;
            case 2:
                throw new System.Exception(EmbeddedStrings.GetString(-1351797105));
            default:
                break;
        }
    }
}
