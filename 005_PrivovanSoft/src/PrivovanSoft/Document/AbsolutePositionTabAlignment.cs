namespace PrivovanSoft.Document
{
    internal enum AbsolutePositionTabAlignment
    {
        Left,
        Center,
        Right
    }
}
