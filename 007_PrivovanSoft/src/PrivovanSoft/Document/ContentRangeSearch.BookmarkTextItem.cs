namespace PrivovanSoft.Document
{
    internal sealed partial class ContentRangeSearch
    {
        private sealed partial class BookmarkTextItem
        {
            /// <summary>
            /// The position offset characters into this part's text: inside its run, counted from
            /// where the part starts in the run; past the end of any other element.
            /// </summary>
            public ContentPosition GetPosition(int offset)
            {
                if (offset == 0)
                    return this.Position;
                Run run = this.Position.Parent as Run;
                if (run != null)
                {
                    int start = this.Position.Type == ContentPositionType.Inside ? this.Position.Offset : 0;
                    return new ContentPosition(run, start + offset);
                }
                return new ContentPosition(this.Position.Parent, ContentPositionType.After);
            }
        }
    }
}
