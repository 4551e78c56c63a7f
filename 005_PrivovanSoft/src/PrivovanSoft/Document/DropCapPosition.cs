namespace PrivovanSoft.Document
{
    /// <summary>
    /// Position of a drop capital: none, in the text, or in the margin.
    /// </summary>
    internal enum DropCapPosition
    {
        None,
        Normal,
        Margin
    }
}
