namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Place a comment is anchored to.
    /// </summary>
    internal class CellBase
    {
    }
}
