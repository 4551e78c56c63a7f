namespace PrivovanSoft.Excel
{
    /// <summary>
    /// HTML with every element at a fixed place, like the printed page.
    /// </summary>
    public class HtmlFixedSaveOptions : HtmlSaveOptions
    {
    }
}
