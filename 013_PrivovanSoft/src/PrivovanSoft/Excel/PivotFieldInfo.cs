namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Field of a pivot table kept with the document.
    /// </summary>
    internal sealed class PivotFieldInfo
    {
    }
}
