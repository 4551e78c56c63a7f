namespace PrivovanSoft.Document
{
    /// <summary>
    /// Control characters that the plain text of a range uses for breaks and tabs.
    /// </summary>
    internal static class ControlChar
    {
        public const string LineFeedStr = "\n";

        public const string TabulationStr = "\t";
    }
}
