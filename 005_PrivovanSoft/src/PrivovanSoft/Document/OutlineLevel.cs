namespace PrivovanSoft.Document
{
    /// <summary>
    /// Outline level of a paragraph; Level1 to Level9 are 1 to 9 (readers add 1 to the 0-based level).
    /// </summary>
    internal enum OutlineLevel
    {
        BodyText = 0,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5,
        Level6,
        Level7,
        Level8,
        Level9,
        None = BodyText
    }
}
