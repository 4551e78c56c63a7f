namespace PrivovanSoft.Document
{
    internal enum SubSuperScript
    {
        Subscript,
        Superscript
    }
}
