/// <summary>
/// Value type holding three independent booleans behind getter and setter pairs; because it is a
/// struct, calling a setter on a copy leaves the original unchanged.
/// </summary>
internal struct ThreeFlags
{
    // Methods
#nullable disable

    public readonly bool GetFirstFlag()
    {
        return first;
    }

    public void SetFirstFlag(bool value)
    {
        first = value;
    }

    public readonly bool GetSecondFlag()
    {
        return second;
    }

    public void SetSecondFlag(bool value)
    {
        second = value;
    }

    public readonly bool GetThirdFlag()
    {
        return third;
    }

    public void SetThirdFlag(bool value)
    {
        third = value;
    }

    private bool first;
    private bool second;
    private bool third;
}
#nullable restore
