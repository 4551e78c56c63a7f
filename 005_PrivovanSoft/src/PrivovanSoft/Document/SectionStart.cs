namespace PrivovanSoft.Document
{
    /// <summary>
    /// How a section starts.
    /// </summary>
    internal enum SectionStart
    {
        Continuous,
        NewColumn,
        NewPage,
        EvenPage,
        OddPage
    }
}
