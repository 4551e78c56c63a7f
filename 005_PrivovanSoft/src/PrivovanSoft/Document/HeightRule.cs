namespace PrivovanSoft.Document
{
    /// <summary>
    /// How a row height is applied: grown to the contents, at least the given value, or exactly it.
    /// </summary>
    internal enum HeightRule
    {
        Auto,
        AtLeast,
        Exact
    }
}
