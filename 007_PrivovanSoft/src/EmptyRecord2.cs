/// <summary>
/// Carries no data, and its single constructor has an empty body.
/// </summary>
internal sealed class EmptyRecord2
{
    public EmptyRecord2()
    {
    }
}
