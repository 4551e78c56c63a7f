namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// The shape stands in the line of text like a character of its size.
    /// </summary>
    internal sealed class InlineLayout : Layout
    {
        public InlineLayout(Size size)
            : base(size)
        {
        }
    }
}
