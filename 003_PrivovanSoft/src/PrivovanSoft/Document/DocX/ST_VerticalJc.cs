namespace PrivovanSoft.Document.DocX
{
    internal enum ST_VerticalJc
    {
        Top,
        Center,
        Both,
        Bottom
    }
}
