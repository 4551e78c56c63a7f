namespace PrivovanSoft.Document
{
    /// <summary>
    /// Which font of a run is used for characters that fit more than one.
    /// </summary>
    internal enum FontHint
    {
        Default,
        EastAsian,
        ComplexScript,
        HighAnsi,
        None = Default
    }
}
