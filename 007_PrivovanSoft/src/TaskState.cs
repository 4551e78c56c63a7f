/// <summary>
/// Three state codes as static readonly ints: Pending 0, Active 1, Complete 2.
/// </summary>
internal struct TaskState
{
    public static readonly int Pending = 0;
    public static readonly int Active = 1;
    public static readonly int Complete = 2;
}
