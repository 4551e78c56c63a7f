namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Border format waiting to be written with the document.
    /// </summary>
    internal sealed class BorderFormat
    {
    }
}
