namespace PrivovanSoft.Document
{
    /// <summary>
    /// What follows the number of a list item: a tab, a space or nothing. Auto lets the loader
    /// choose.
    /// </summary>
    internal enum ListTrailingCharacter
    {
        Tab,
        Space,
        Nothing,
        Auto
    }
}
