namespace PrivovanSoft.Document.DocX
{
    internal enum ST_FldCharType
    {
        Begin,
        Separate,
        End
    }
}
