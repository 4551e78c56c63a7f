namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Underline of the cell text. The accounting styles are 32 plus the plain style.
    /// </summary>
    public enum UnderlineStyle
    {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 33,
        DoubleAccounting = 34
    }
}
