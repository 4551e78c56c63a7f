/// <summary>
/// Integer constants set once in the static constructor. Six single-bit flags, 0x01 through 0x20,
/// can be combined with OR. Block and word sizes are 4, and the two page sizes are 1024 and 4096. A
/// 3-by-4 grid gives TotalSlots as 3 × 4 − 2 = 10.
/// </summary>
internal struct Flags2
{
    public static readonly int FlagOne;
    public static readonly int FlagTwo;
    public static readonly int FlagFour;
    public static readonly int FlagEight;
    public static readonly int FlagSixteen;
    public static readonly int FlagThirtyTwo;
    public static readonly int BlockSize;
    public static readonly int PageSize;
    public static readonly int LargePageSize;
    public static readonly int WordSize;
    public static readonly int Rows;
    public static readonly int Columns;
    public static readonly int Margin;
    public static readonly int TotalSlots;

    static Flags2()
    {
        FlagOne = 0x01;
        FlagTwo = 0x02;
        FlagFour = 0x04;
        FlagEight = 0x08;
        FlagSixteen = 0x10;
        FlagThirtyTwo = 0x20;

        BlockSize = 4;
        PageSize = 1024;
        LargePageSize = 4096;
        WordSize = 4;

        Rows = 3;
        Columns = 4;
        Margin = 2;
        TotalSlots = Rows * Columns - Margin;
    }
}
