namespace PrivovanSoft.Document.DocX
{
    internal enum ST_ThemeColor
    {
        None,
        Dark1,
        Light1,
        Dark2,
        Light2,
        Accent1,
        Accent2,
        Accent3,
        Accent4,
        Accent5,
        Accent6,
        Hyperlink,
        FollowedHyperlink
    }
}
