namespace PrivovanSoft.Document
{
    /// <summary>
    /// Map from glyph index to character code of a font (DocumentFont.GetGlyphToCharMap); the
    /// base font maps nothing.
    /// </summary>
    internal sealed class IntHashtable
    {
    }
}
