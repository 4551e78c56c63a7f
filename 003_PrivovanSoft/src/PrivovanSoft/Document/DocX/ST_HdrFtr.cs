namespace PrivovanSoft.Document.DocX
{
    internal enum ST_HdrFtr
    {
        Even,
        Default,
        First
    }
}
