namespace PrivovanSoft.Document
{
    internal enum AbsolutePositionTabAnchor
    {
        Margin,
        Indent
    }
}
