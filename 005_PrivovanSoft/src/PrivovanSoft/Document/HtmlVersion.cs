namespace PrivovanSoft.Document
{
    /// <summary>
    /// HTML version the HTML writers produce.
    /// </summary>
    internal enum HtmlVersion
    {
        Html32,
        Html401,
        Html5
    }
}
