namespace PrivovanSoft.Document
{
    /// <summary>
    /// Compression of East Asian punctuation and kana.
    /// </summary>
    internal enum CharacterSpacingControl
    {
        DoNotCompress,
        CompressPunctuation,
        CompressPunctuationAndJapaneseKana
    }
}
