namespace PrivovanSoft.Excel
{
    /// <summary>
    /// HTML whose content flows with the width of the window.
    /// </summary>
    public class HtmlFlowingSaveOptions : HtmlSaveOptions
    {
    }
}
