namespace PrivovanSoft.Document.DocX
{
    internal enum ST_Merge
    {
        None,
        Continue,
        Restart
    }
}
