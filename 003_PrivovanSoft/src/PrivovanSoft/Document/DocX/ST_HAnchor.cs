namespace PrivovanSoft.Document.DocX
{
    internal enum ST_HAnchor
    {
        Margin,
        Page,
        Text
    }
}
