using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Where HtmlFlowingWriter splits the document into separate HTML parts; the flags combine.
    /// </summary>
    [Flags]
    internal enum HtmlSplitCriteria
    {
        None = 0,
        SectionBreak = 1,
        ColumnBreak = 2,
        PageBreak = 4,
        HeadingParagraph = 8
    }
}
