namespace PrivovanSoft.Document
{
    /// <summary>
    /// Character that fills the space before a tab stop.
    /// </summary>
    internal enum TabCharacterLeader
    {
        None,
        Dot,
        Hyphen,
        Underscore
    }
}
