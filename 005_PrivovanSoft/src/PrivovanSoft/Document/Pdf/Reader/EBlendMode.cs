/*
 * Two blend modes, Normal stored as 0 and Multiply as 1.
 */
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal enum EBlendMode
    {
        Normal = 0,
        Multiply = 1
    }
}
