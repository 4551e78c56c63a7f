namespace PrivovanSoft.Document.DocX
{
    internal enum ST_VAnchor
    {
        Margin,
        Page,
        Text
    }
}
