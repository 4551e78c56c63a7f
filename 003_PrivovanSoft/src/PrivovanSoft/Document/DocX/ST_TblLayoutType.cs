namespace PrivovanSoft.Document.DocX
{
    internal enum ST_TblLayoutType
    {
        Fixed,
        Autofit
    }
}
