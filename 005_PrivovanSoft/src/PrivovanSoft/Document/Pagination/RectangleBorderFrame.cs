namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Frame of a border rectangle drawn around content; it carries no content, so searches for
    /// content positions pass over it. This paginator draws paragraph and cell borders inside
    /// their own frames and creates no such frame.
    /// </summary>
    internal abstract class RectangleBorderFrame : FrameBase
    {
        protected RectangleBorderFrame(FramesContainer parent)
            : base(parent)
        {
        }
    }
}
