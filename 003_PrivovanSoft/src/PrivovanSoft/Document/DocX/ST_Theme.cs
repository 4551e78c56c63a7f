namespace PrivovanSoft.Document.DocX
{
    internal enum ST_Theme
    {
        MajorEastAsia,
        MajorBidi,
        MajorAscii,
        MajorHAnsi,
        MinorEastAsia,
        MinorBidi,
        MinorAscii,
        MinorHAnsi
    }
}
